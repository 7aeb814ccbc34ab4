using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordevel;

#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class Share : MonoBehaviour {

    [SerializeField]
    private ShareController shareController;

    private IEnumerator ShareAndroidText(string text)
    {
        yield return new WaitForEndOfFrame();

        shareController.Share(text);
    }

    private IEnumerator SaveAndShare(string text, Texture2D texture, string filename)
    {
        yield return new WaitForEndOfFrame();
        
        shareController.ShareWithTexture(text, texture);
    }

    public void OnShareSimpleText(string text)
    {
        if (Application.isEditor)
        {
            Debug.Log("Share with image");
        }
        else
        {
            StartCoroutine(ShareAndroidText(text));
        }
    }

    public void OnShareTextWithImage(string text, Texture2D texture, string filename)
    {
        if (Application.isEditor)
        {
            Debug.Log("Share with image");
        }
        else
        {
            StartCoroutine(SaveAndShare(text, texture, filename));
        }
    }

}
