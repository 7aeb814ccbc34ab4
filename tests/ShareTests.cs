using System.IO;
using System.Linq;
using Dordevel;
using UnityEngine;
using Xunit;

public class ShareTests : SceneTest
{
	/// <summary>
	/// The ShareController goes in through the serialized shareController field, set before Awake.
	/// </summary>
	private static Share NewShare()
	{
		var go = new GameObject();
		return Engine.AddComponent<Share>(go, ("shareController", go.AddComponent<ShareController>()));
	}

	private static void AssertSentThroughChooser(string type, string text)
	{
		Assert.Contains("android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", AndroidJavaObject.calls);
		Assert.Contains("android.content.Intent.setType(" + type + ")", AndroidJavaObject.calls);
		Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, " + text + ")", AndroidJavaObject.calls);
		// Starting the chooser must be the last recorded call, after the intent has been filled.
		Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser(android.content.Intent, Share))", AndroidJavaObject.calls.Last());
	}

	[Fact]
	public void SimpleTextStartsATextIntentAtTheEndOfTheFrame()
	{
		NewShare().OnShareSimpleText("hello");
		// Nothing is sent during the call itself; sending waits for the end of the frame.
		Assert.Empty(AndroidJavaObject.calls);
		Frames(1);
		AssertSentThroughChooser("text/plain", "hello");
	}

	[Fact]
	public void TextWithImageSavesThePngAndStreamsIt()
	{
		Application.platform = RuntimePlatform.Android;
		var path = Application.persistentDataPath + "/share.png";
		// Removed first so that File.Exists below proves this share wrote the file.
		File.Delete(path);
		NewShare().OnShareTextWithImage("hello", new Texture2D(2, 2), "shot");
		Frames(1);

		Assert.True(File.Exists(path));
		Assert.Contains("new java.io.File(" + path + ")", AndroidJavaObject.calls);
		Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.fromFile(java.io.File))", AndroidJavaObject.calls);
		AssertSentThroughChooser("image/png", "hello");
	}

	[Fact]
	public void InTheEditorNothingIsShared()
	{
		// In the editor, neither kind of share makes any Java call.
		Application.isEditor = true;
		NewShare().OnShareSimpleText("hello");
		NewShare().OnShareTextWithImage("hello", new Texture2D(2, 2), "shot");
		Frames(1);
		Assert.Empty(AndroidJavaObject.calls);
	}
}
