/*
 * Drives the VR menu and the panorama viewer through the player. Helpers reach the menu or a
 * loaded panorama from a fresh launch. Loaded waits for all six cubemap faces and the end of the
 * fade, and Faces turns each face into a letter so whole cubemaps compare as strings. Tests that
 * change the shared server content put it back in finally.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Through the player: the VR menu with its locks, the panorama viewer.</summary>
public class VRTests : PlayerTest
{
	const string Next = "gyro 0 0.3007 -0.9537 0", Before = "gyro 0 0.4617 -0.887 0", Ahead = "gyro 0 0 1 0";

	// The colour of each face, +X -X +Y -Y +Z -Z: Red Green Blue Yellow Magenta Cyan.
	internal static string Faces(Cubemap cube)
	{
		string s = "";
		for (int f = 0; f < 6; f++)
		{
			Color p = cube.GetPixels((CubemapFace)f)[0];
			s += "KRGYBMCW"[(p.r > .25f ? 1 : 0) + (p.g > .25f ? 2 : 0) + (p.b > .25f ? 4 : 0)];
		}
		return s;
	}

	// The first picture is in and its fade is over.
	static CVRScene Loaded()
	{
		Until(() => Host.SceneName == "VRScene");
		CVRScene vr = Live<CVRScene>();
		Until(() => vr.m_Cubemap.FacesSet.Count() == 6 && !CameraFade.Instance.IsFade());
		return vr;
	}

	CVRScene ToPanorama()
	{
		ToStartScreen();
		Do("click verticalItemPrefab(Clone)");
		WaitFor("InfoScene");
		Do("call CVRInfoScene.OnVRLook");
		return Loaded();
	}

	CVRItem[] ToMenu(int count)
	{
		ToStartScreen();
		Do("call CStartScene.GoVRMenuScene");
		WaitFor("VRMenu");
		// Items are found by their #i index, and the method waits until every thumbnail has
		// arrived so that lock and layout checks see finished items.
		CVRItem[] items = Enumerable.Range(0, count).Select(i => Player.Find("itemPrefab(Clone)#" + i).GetComponent<CVRItem>()).ToArray();
		Until(() => items.All(i => i.m_Texture.mainTexture));
		return items;
	}

	static bool Locked(CVRItem item) { return item.m_LockTexture.gameObject.activeSelf; }

	[Fact]
	public void ALockedEntryStaysUnpaidUntilThePaySuccessMessage()
	{
		try
		{
			CVRItem[] items = ToMenu(2);
			Assert.Equal("Jade Room", items[1].m_ItemLabel.text);
			Assert.False(Locked(items[0]));
			// Tapping a locked item makes the payment call and stays on VRMenu with the item still
			// locked. OnPaySuccess unlocks it at once, the server records the payment for this
			// device, and the rebuilt menu's new item is also unlocked.
			Assert.Contains("PayDemoActivity.Call(currentActivity, 2, Jade Room tour, 6)", Do("click itemPrefab(Clone)#1", "wait 1"));
			Assert.Equal("VRMenu", Host.SceneName);
			Assert.True(Locked(items[1]));

			Do("send CVRMenu OnPaySuccess 2");
			Assert.False(Locked(items[1]));
			Until(() => server.Payments("test-device").Contains("2"));
			Do("call CVRMenu.GoStartScene");
			WaitFor("StartScene");
			Do("call CStartScene.GoVRMenuScene");
			WaitFor("VRMenu");
			Until(() => Player.Find("itemPrefab(Clone)#1") != null);
			Assert.False(Locked(Player.Find("itemPrefab(Clone)#1").GetComponent<CVRItem>()));
			Do("click itemPrefab(Clone)#1");
			WaitFor("InfoScene");
			Assert.Equal("Jade Room", Live<CVRInfoScene>().m_Title.text);
		}
		finally
		{
			// Payments are cleared so that later tests start unpaid.
			server.Content["payments"].AsArray().Clear();
		}
	}

	[Fact]
	public void TheMenuFetchesTwoPicturesAtATimeStacksByHeightAndUnlocksByProductId()
	{
		JsonNode content = server.Content;
		content["featured"]["vr"] = new JsonArray(1, 2, 3);
		content["vr"][2]["paid"] = 3.0;
		try
		{
			CVRItem[] items = ToMenu(3);
			string log = player.Output;
			// The second "item ID: 2" line marks where the third item starts. Exactly two marker
			// lines before that point mean no more than two pictures were loading at once.
			int third = log.IndexOf("item ID: 2", log.IndexOf("item ID: 2") + 1);   // SetTexture of the third starts
			Assert.Equal(2, Regex.Matches(log.Substring(0, third), "设置后高度").Count);
			Assert.Equal(new Vector3(300, 0, 0), items[1].transform.localPosition);
			// The third item goes under the first, in column 0, not under the second at x 300.
			Assert.Equal(new Vector3(0, -159, 0), items[2].transform.localPosition);   // under the 75-high first

			// The restore list names only vr_garden_court, which unlocks item 2 and leaves item 1
			// locked. A cancelIAP result changes nothing, while vr_jade_room unlocks item 1 and is
			// saved under BuyItemID1.
			Do("send CVRMenu GetRestoreProductIDList r:vr_garden_court:");
			Assert.False(Locked(items[2]));
			Assert.True(Locked(items[1]));
			Do("click itemPrefab(Clone)#1", "send CVRMenu ResultBuyItem cancelIAP");
			Assert.True(Locked(items[1]));
			Do("send CVRMenu ResultBuyItem vr_jade_room");
			Assert.False(Locked(items[1]));
			Assert.Equal("vr_jade_room", PlayerPrefs.GetString("BuyItemID1"));
		}
		finally
		{
			content["featured"]["vr"] = new JsonArray(1, 2);
			content["vr"][2]["paid"] = 0;
		}
	}

	[Fact]
	public void ThePanoramaShowsThePictureWithItsSoundsAndAThumbnailChangesIt()
	{
		CVRScene vr = ToPanorama();
		Assert.Equal("Bronze Hall", vr.m_Title.text);
		Assert.Equal("Hall gate", vr.m_ImageLabel.text);
		Assert.Equal("100 %", vr.m_ProgressLabel.text);
		AudioSource[] sounds = vr.GetComponents<AudioSource>();
		// Index 0 plays the scene's background sound and index 1 plays the picture's own sound.
		Until(() => sounds[0].isPlaying && sounds[1].isPlaying);
		Assert.EndsWith("snd/hall_bg.mp3", sounds[0].clip.name);
		Assert.EndsWith("snd/pic_gate.mp3", sounds[1].clip.name);

		Do("click VRImagePrefab(Clone)#1");
		Until(() => vr.m_ImageLabel.text == "Ding gallery");
		Assert.Null(sounds[1].clip);
		Assert.Equal(0.5f, vr.m_Cubemap.GetPixels(CubemapFace.PositiveZ)[0].r, 2);   // cube/b's darker red

		Do("wait 3", "call CVRScene.ImageExplore");
		Assert.True(vr.m_ImageView.gameObject.activeSelf);
		Assert.Equal(200, vr.m_ImageLabel.transform.localPosition.y);
		Do("call CVRScene.OnClickYanjing", "orient landscape");   // the headset view closes the gallery
		Assert.False(vr.m_ImageView.gameObject.activeSelf);
		Assert.Equal(0, vr.m_ImageLabel.transform.localPosition.y);
		// In landscape both eye cameras run, with the left one on the bottom half of the screen.
		// Portrait turns the right one off again.
		Assert.True(vr.cameraRight.enabled);
		Assert.Equal(new Rect(0, 0, 1, 0.5f), vr.cameraLeft.rect);
		Assert.True(vr.m_NextSymbol.activeSelf);
		Do("orient portrait");
		Assert.False(vr.cameraRight.enabled);
		Do("call CVRScene.GoBeforeScene");
		WaitFor("InfoScene");
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void APictureWhoseFacesTheServerLacksStillLoadsAndTheButtonsWork()
	{
		JsonNode picture = server.Content["vr"][0]["images"][1];
		picture["faces"] = "cube/none/";
		// The faces path points where the server has nothing, so the second picture's faces fail
		// to load while its label and gallery still work.
		try
		{
			CVRScene vr = ToPanorama();
			Do("click VRImagePrefab(Clone)#1");
			Until(() => vr.m_ImageLabel.text == "Ding gallery");
			Do("wait 3", "call CVRScene.ImageExplore");
			Assert.True(vr.m_ImageView.gameObject.activeSelf);
		}
		finally
		{
			picture["faces"] = "cube/b/";
		}
	}

	[Fact]
	public void AGazeOfOverASecondOnNextOrBeforeChangesThePictureAndWraps()
	{
		CVRScene vr = ToPanorama();
		Do("call CVRScene.OnClickYanjing", "orient landscape");
		// Each 0.7 s look at Before is broken by a look ahead, so no single gaze passes a second.
		// Staying on Before for one more second (1.7 s in all) steps back and wraps to the last
		// picture.
		Do(Before, "wait 0.7", Ahead, "wait 0.5", Before, "wait 0.7");   // glances under a second
		Assert.Equal("Hall gate", vr.m_ImageLabel.text);
		Do("wait 1");
		Until(() => vr.m_ImageLabel.text == "Ding gallery");   // before the first is the last
		Do(Ahead);
		// The test waits for the fade to end and the next symbol to appear before gazing at it.
		Until(() => !CameraFade.Instance.IsFade() && vr.m_NextSymbol.activeSelf);
		Do(Next, "wait 1.5");
		Until(() => vr.m_ImageLabel.text == "Hall gate");   // after the last is the first
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void TheSplashAndThePanoramaPutTheSixPicturesOnTheirFaces()
	{
		Launch();
		Do("call FirstScene.GoIn");
		WaitFor("SplashScene");
		Assert.Equal("CMYBRG", Faces(Live<CSplashScene>().m_Cubemap));
		Until(() => JsonDataRead.Instance.bLoadVRData);
		Do("call CSplashScene.OnStart");
		WaitFor("StartScene");
		Do("swipe " + StartScreenTests.Centred() + " -100");
		Do("click " + StartScreenTests.Centred());   // Garden Court, from the carousel
		// The splash and Garden Court's panorama give the same face letters.
		Assert.Equal("CMYBRG", Faces(Loaded().m_Cubemap));
	}

	[Fact]
	public void APOISubPictureOpensThatPictureOnlyWhenThePOIPageOpensThePanorama()
	{
		ToStartScreen();
		Do("call CStartScene.GoQRScene");
		WaitFor("QRScene");
		Do("type poiInput 101", "call QRScene.OnOKBtnClick");
		Until(() => Player.Find("buttons/vrBtn") != null);
		Do("call CPOIScene.OnVRClick");
		CVRScene vr = Loaded();
		// Opened from the POI page, the panorama starts on that sub-picture, and one Next step
		// moves on from it. Opened later from the carousel, the same hall starts on Pond, so the
		// sub-picture does not carry over.
		Assert.Equal("Ding gallery", vr.m_ImageLabel.text);
		Do("call CVRScene.OnClickYanjing", "orient landscape", Next, "wait 1.5");
		Until(() => CameraFade.Instance.IsFade());   // one step, on from the sub-picture
		Assert.Equal("Hall gate", vr.m_ImageLabel.text);
		Do(Ahead, "orient portrait");
		Until(() => !CameraFade.Instance.IsFade());

		Do("key escape");
		WaitFor("POIScene");
		Do("key escape");   // leaves the POI page without its close button
		WaitFor("StartScene");
		Do("swipe " + StartScreenTests.Centred() + " -100");
		Do("click " + StartScreenTests.Centred());
		Assert.Equal("Pond", Loaded().m_ImageLabel.text);
		Assert.Equal(0, Host.Exceptions);
	}
}
