using UnityEngine;
using UnityEngine.UI;

public class ImageLocalizer : MonoBehaviour {

    [SerializeField]
    public Sprite russian;

    // Use this for initialization
    void Start () {

        // Only Russian swaps the sprite; every other language keeps the one set in the editor.
        if (Application.systemLanguage.ToString() == "Russian") {
            GetComponent<Image>().sprite = russian;
        }
    }
	
	// Update is called once per frame
	void Update () {

    }
}
