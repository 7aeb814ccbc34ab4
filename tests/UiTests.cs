/*
 * Tests of the game's UI helpers, each on a small hand-built hierarchy. Sizes come from the stub's
 * RectTransform anchors against a 1080 by 1920 screen, and textures are checked pixel by pixel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BigGustave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : SceneTest
{
	/// <summary>
	/// A square sprite, size pixels wide, with its corner at x,y in the texture.
	/// </summary>
	private static Sprite Cut(Texture2D texture, float x, float y, float size)
	{
		return Sprite.Create(texture, new Rect(x, y, size, size), new Vector2(0.5f, 0.5f));
	}

	[Fact]
	public void FontFitterTakesTheRectHeightOnceAboveZero()
	{
		var parent = new GameObject();
		var go = Child(parent);
		var text = go.AddComponent<Text>();
		var fitter = go.AddComponent<FontFitter>();
		Frames(1);
		// Both anchors at 0.5 give a zero-height rect, so the font size stays at the default 14.
		Assert.Equal(14, text.fontSize);

		Anchor(parent, 0.5f);
		Anchor(go, 0.125f);
		Frames(1);
		// Parent 0.5 × 1920 = 960 and child 0.125 × 960 = 120, which becomes the font size; 0.25
		// gives 240 without waiting for a frame.
		Assert.Equal(120, text.fontSize);
		Anchor(go, 0.25f);
		fitter.SetSize();
		Assert.Equal(240, text.fontSize);
	}

	[Theory]
	[InlineData("ru-RU", "ru")]
	[InlineData("en-US", "en")]
	public void RussianSystemLanguageTakesRussianAssets(string culture, string language)
	{
		var previous = CultureInfo.CurrentUICulture;
		// Application.systemLanguage reads this culture: ru-RU's neutral parent is named Russian,
		// and en-US's is named English.
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		var image = new GameObject().AddComponent<Image>();
		var own = image.sprite = Cut(new Texture2D(1, 1), 0, 0, 1);
		var localizer = image.gameObject.AddComponent<ImageLocalizer>();
		localizer.russian = Cut(new Texture2D(1, 1), 0, 0, 1);
		Frames(1);
		Assert.Equal(language, SFun.systemLangShort());
		CultureInfo.CurrentUICulture = previous;
		Assert.Same(language == "ru" ? localizer.russian : own, image.sprite);
	}

	[Fact]
	public void RepeatImageLaysCopiesAlongZOneSpriteApart()
	{
		var road = new GameObject();
		// Turning 90° about x lays the sprite's height along z: 100 px at 100 per unit is one
		// unit, so the copies sit at z 0 to 999.
		road.transform.rotation = Quaternion.Euler(90, 0, 0);
		var sprite = road.AddComponent<SpriteRenderer>();
		sprite.sprite = Cut(new Texture2D(100, 100), 0, 0, 100);
		road.AddComponent<RepeatImage>();

		Assert.False(sprite.enabled);
		var copies = road.transform.GetComponentsInChildren<SpriteRenderer>(true).Where(r => r != sprite);
		Assert.Equal(Enumerable.Range(0, 1000), copies.Select(c => (int)Math.Round(c.transform.position.z)).OrderBy(z => z));
	}

	[Fact]
	public void GOStackHandsOutInactiveCopiesAndGrows()
	{
		var parent = new GameObject();
		var stack = new GOStack(parent, new GameObject(), 1);
		// Copies come out inactive. A copy that has been activated is not handed out again, and
		// Reset deactivates every copy and starts again from the first.
		var first = stack.Get();
		Assert.False(first.activeSelf);
		first.SetActive(true);
		var second = stack.Get();
		Assert.NotSame(first, second);
		Assert.Same(parent.transform, second.transform.parent);

		stack.Reset();
		Assert.False(first.activeSelf || second.activeSelf);
		Assert.Same(first, stack.Get());
	}

	[Fact]
	public void SFunWalksTheHierarchy()
	{
		var root = new GameObject();
		var a = Child(root);
		var b = Child(root);
		var deep = Child(a, "deep");
		deep.SetActive(false);

		Assert.Same(deep, SFun.getChildGameObject(root, "deep"));
		Assert.Null(SFun.getChildGameObject(root, "none"));
		Assert.Same(root, SFun.getParentGameObject(deep, 1));
		// Moves b one place earlier, so a goes from index 0 to 1.
		SFun.moveInHierarchy(-1, b);
		Assert.Equal(1, a.transform.GetSiblingIndex());
	}

	[Fact]
	public void SFunMeasuresFromAnchorsAndTheScreen()
	{
		var parent = new GameObject();
		var child = Child(parent);
		Anchor(parent, 0.25f, 0.5f);
		Anchor(child, 0.5f, 0.5f);

		// 540 = 0.5 × 1080 and 480 = 0.25 × 1920; the child's anchors halve each.
		Assert.Equal(new Vector2(540, 480), SFun.getSizeGameObject(parent));
		Assert.Equal(new Vector2(270, 240), SFun.getSizeGameObjectChild(parent, child));
	}

	[Fact]
	public void SFunConvertsTexturesAndColors()
	{
		var atlas = new Texture2D(4, 4);
		// Pixel i has red i/16. Rows run from the bottom, so the 2 by 2 block at 2,1 is pixels 6,
		// 7, 10 and 11.
		atlas.SetPixels(Enumerable.Range(0, 16).Select(i => new Color(i / 16f, 0, 0, 1)).ToArray());
		Assert.Equal(atlas.GetPixels(2, 1, 2, 2), SFun.textureFromSprite(Cut(atlas, 2, 1, 2)).GetPixels(0, 0, 2, 2));
		Assert.Same(atlas, SFun.textureFromSprite(Cut(atlas, 0, 0, 4)));

		// The last pair, 40, is alpha 64. ColorToHex writes only six digits, and six digits alone
		// give alpha 255.
		Color color = SFun.HexToColor("FF800040");
		Assert.Equal(64, ((Color32)color).a);
		Assert.Equal("FF8000", SFun.ColorToHex(color));
		Assert.Equal(255, ((Color32)SFun.HexToColor("FF8000")).a);
	}

	[Fact]
	public void CheckInternetConnectionReportsNoNetwork()
	{
		bool? connected = null;
		new GameObject().AddComponent<Text>().StartCoroutine(SFun.checkInternetConnection(result => connected = result));
		// Waits up to 15 s of real time for the WWW check; the stub's HTTP client gives up after
		// 10 s.
		for (var until = DateTime.Now.AddSeconds(15); connected == null && DateTime.Now < until; )
		{
			Frames(1);
		}
		Assert.False(connected);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.LinuxPlayer)]
	public void SaveTextureToFileWritesItsPixelsAsPng(RuntimePlatform platform)
	{
		Application.platform = platform;
		var texture = new Texture2D(1, 2);
		texture.SetPixels(new[] { new Color(1, 0, 0, 1), new Color(0, 0, 1, 0.5f) });
		SFun.SaveTextureToFile(texture, "saved");

		var path = platform == RuntimePlatform.Android ? Application.persistentDataPath + "/saved.png" : "saved.png";
		var png = Png.Open(File.ReadAllBytes(path));
		File.Delete(path);
		// Pixel 0, the bottom row, is stored last in the PNG; alpha 0.5 becomes 128.
		Assert.Equal(new Pixel(0, 0, 255, 128, false), png.GetPixel(0, 0));
		Assert.Equal(new Pixel(255, 0, 0, 255, false), png.GetPixel(0, 1));
	}
}
