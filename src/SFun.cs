/*
 * Static, stateless helpers: hierarchy lookup and reordering, sprite and color conversion,
 * screen-size estimates from anchors, a language code, a connectivity probe and PNG saving. Each
 * works only on its arguments or on global Unity state such as Screen and Application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SFun
{
    public static GameObject getChildGameObject(GameObject fromGameObject, string withName)
    {
        // The search includes inactive children and the object itself; the first match in
        // GetComponentsInChildren order wins, and null means no match.
        Transform[] allChildren = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in allChildren)
        {
            if (child.gameObject.name == withName) return child.gameObject;
        }
        return null;
    }

    /// <summary>
    /// count is the number of extra steps above the direct parent: 0 returns the parent, 2 the
    /// great-grandparent, so the chain must have count+1 ancestors.
    /// </summary>
    public static GameObject getParentGameObject(GameObject fromGameObject, int count)
    {
        Transform allParent = fromGameObject.transform.parent;
        for(int i=0; i<count; i++)
        {
            allParent = allParent.transform.parent;
        }

        return allParent.gameObject;
    }

    public static Texture2D textureFromSprite(Sprite sprite)
    {
        // Only the width is compared: a sprite spanning the full texture width returns the shared
        // texture itself, otherwise its area is copied into a new texture.
        if (sprite.rect.width != sprite.texture.width)
        {
            Texture2D newText = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                        (int)sprite.textureRect.y,
                                                        (int)sprite.textureRect.width,
                                                        (int)sprite.textureRect.height);

            newText.SetPixels(newColors);
            newText.Apply();
            return newText;
        }
        else
            return sprite.texture;
    }

    public static String ColorToHex(Color32 color)
    {
        // Alpha is dropped: (255, 128, 0) gives "FF8000", with no leading "#".
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        // Expects six or eight hex digits with no "#": "FF800080" yields alpha 128, while "FF8000"
        // stays opaque at 255.
        byte a = hex.Length > 6 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;

        return new Color32(r, g, b, a);
    }

    public static IEnumerator checkInternetConnection(Action<bool> action)
    {
        // Must run as a coroutine; any request error, not only a missing network, reports false to
        // action.
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {

            action(false);
        }
        else
        {
            action(true);
        }
        www.Dispose();
    }

    public static void moveInHierarchy(int delta, GameObject go)
    {
        int currentIndex = go.transform.GetSiblingIndex();
        go.transform.SetSiblingIndex(currentIndex + delta);
    }

    public static Vector2 getSizeGameObject(GameObject go)
    {
        // Uses only the anchor span times the screen size, ignoring offsets and parents: anchors
        // 0.25 to 0.75 on a 1080-wide screen give 540.
        float width = Screen.width * (go.GetComponent<RectTransform>().anchorMax.x - go.GetComponent<RectTransform>().anchorMin.x);
        float height = Screen.height * (go.GetComponent<RectTransform>().anchorMax.y - go.GetComponent<RectTransform>().anchorMin.y);

        return new Vector2(width, height);
    }

    public static Vector2 getSizeGameObjectChild(GameObject goParent, GameObject goChild)
    {
        // Adds one parent level by also multiplying the parent's span: a child span of 0.5 inside
        // a parent span of 0.5 on 1080 gives 270.
        float width = Screen.width * (goChild.GetComponent<RectTransform>().anchorMax.x - goChild.GetComponent<RectTransform>().anchorMin.x)
                                    * (goParent.GetComponent<RectTransform>().anchorMax.x - goParent.GetComponent<RectTransform>().anchorMin.x);
        float height = Screen.height * (goChild.GetComponent<RectTransform>().anchorMax.y - goChild.GetComponent<RectTransform>().anchorMin.y)
                                        * (goParent.GetComponent<RectTransform>().anchorMax.y - goParent.GetComponent<RectTransform>().anchorMin.y);

        return new Vector2(width, height);
    }

    public static string systemLangShort()
    {
        if (Application.systemLanguage.ToString().Equals("Russian"))
        {
            return "ru";
        } else
        {
            return "en";
        }
    }

    public static void SaveTextureToFile(Texture2D texture, string fileName)
    {
        byte[] bytes = texture.EncodeToPNG();
        // Off Android the name is used as given, relative to the working directory unless
        // absolute; on Android the file goes under persistentDataPath. Both paths append ".png".
        if (Application.platform != RuntimePlatform.Android)
        {
            File.WriteAllBytes(fileName + ".png", bytes);
        } else
        {
            Debug.Log("Android save file. path = " + Application.persistentDataPath + "/" + fileName + ".png");
            File.WriteAllBytes(Application.persistentDataPath + "/" + fileName + ".png", bytes);
        }
    }
}
