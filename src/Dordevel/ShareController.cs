/*
 * Builds Android ACTION_SEND intents through Unity's Java bridge and starts each inside a chooser
 * titled Share. Text goes out as text/plain. An image share first saves the texture through
 * SFun.SaveTextureToFile, then attaches that PNG from persistentDataPath as EXTRA_STREAM with type
 * image/png.
 */
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Opens Android's share sheet from the current activity.
    /// </summary>
    public class ShareController : MonoBehaviour
    {
        private const string fileName = "share";

        public void Share(string text)
        {
            StartChooser(NewIntent("text/plain", text));
        }

        public void ShareWithTexture(string text, Texture2D texture)
        {
            SFun.SaveTextureToFile(texture, fileName);

            // This path must match where SaveTextureToFile writes, fileName plus .png in
            // persistentDataPath, or the shared stream points at no file.
            AndroidJavaObject file = new AndroidJavaObject("java.io.File", Application.persistentDataPath + "/" + fileName + ".png");
            AndroidJavaObject uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("fromFile", file);

            AndroidJavaObject intent = NewIntent("image/png", text);
            intent.Call<AndroidJavaObject>("putExtra", new AndroidJavaClass("android.content.Intent").GetStatic<string>("EXTRA_STREAM"), uri);
            StartChooser(intent);
        }

        private AndroidJavaObject NewIntent(string type, string text)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
            // Intent's setters return the intent itself, hence Call with an AndroidJavaObject
            // result.
            intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intent.Call<AndroidJavaObject>("setType", type);
            intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
            return intent;
        }

        private void StartChooser(AndroidJavaObject intent)
        {
            AndroidJavaObject chooser = new AndroidJavaClass("android.content.Intent").CallStatic<AndroidJavaObject>("createChooser", intent, "Share");
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("startActivity", chooser);
        }
    }
}
