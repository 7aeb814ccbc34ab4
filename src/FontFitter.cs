/*
 * Sizes the attached Text's font to its RectTransform height, truncated to an int: Update does
 * this once layout gives a nonzero height, and SetSize does it whenever called.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontFitter : MonoBehaviour {

    int height;

	void Update () {
		if(height == 0)
        {
            height = (int)GetComponent<RectTransform>().rect.height;

            if(height > 0)
            {
                GetComponent<Text>().fontSize = height;
            }

        }

    }

    public void SetSize()
    {
        height = (int)GetComponent<RectTransform>().rect.height;

        if (height > 0)
        {
            GetComponent<Text>().fontSize = height;
        }
    }


}
