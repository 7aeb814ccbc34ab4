using System.Reflection;
using Dordevel;
using Dordevel.IDChecker;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is static state, as the engine is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as the game does: an empty scene, fresh statics, hosts that answer unpaid.
public abstract class SceneTest
{
	private const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

	protected SceneTest()
	{
		Engine.Reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.isEditor = false;
		Amplitude.Instance = new Amplitude();
		RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
		BannerView.last = null;
		StoreStandIn.Catalogue.Clear();
		StoreStandIn.Owned.Clear();
		StoreStandIn.ApprovePayment = false;
		StoreStandIn.Unavailable = false;
		AndroidJavaObject.calls.Clear();
		DordevelIDChecker.amplitudeID = "";
		DordevelTestDevices.AdmobTestDevices = null;
		// These private statics of game classes outlive a test, so reflection sets them back to
		// null.
		foreach (var field in new[] { typeof(NetworkSingleton).GetField("queue", Static), typeof(Purchaser).GetField("m_StoreController", Static),
			typeof(Purchaser).GetField("m_StoreExtensionProvider", Static) })
		{
			field.SetValue(null, null);
		}
	}

	/// <summary>
	/// With the default 0.1 s per frame, Frames(10) adds one second of Time.time.
	/// </summary>
	protected static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame(deltaTime);
		}
	}

	protected static GameObject Child(GameObject parent, string name = "child")
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	/// <summary>
	/// Anchors run from 0,0 to width,height, so the rect is that fraction of the parent's:
	/// Anchor(go, 0.5f) under the screen gives 1080 by 960.
	/// </summary>
	protected static void Anchor(GameObject go, float height, float width = 1)
	{
		((RectTransform)go.transform).anchorMin = new Vector2(0, 0);
		((RectTransform)go.transform).anchorMax = new Vector2(width, height);
	}
}
