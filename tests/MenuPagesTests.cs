/*
 * Opens the pages reachable from the start menu through the player and checks their layout,
 * loading, platform calls and navigation back. Open goes to the start screen, calls a CStartScene
 * button method and waits for the target scene. Text, At and Shown read a label's text, a local
 * position and the active components from the live scene. Tests that change the shared server
 * content restore it in finally blocks, and player output is searched for the bridge calls a page
 * makes, such as speech, QR capture and Bluetooth checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>The start menu's pages through the player: 3D models, Q&amp;A, feedback, QR/POI, route, offline download, AR library.</summary>
public class MenuPagesTests : PlayerTest
{
	void Open(string button, string scene)
	{
		ToStartScreen();
		Do("call CStartScene." + button);
		WaitFor(scene);
	}

	static string Text(string name) { return Player.Find(name).GetComponent<UILabel>().text; }
	static Vector3 At(string name) { return Player.Find(name).transform.localPosition; }
	/// <summary>
	/// Only components on active objects are returned, so hidden items are left out of every count
	/// that uses this.
	/// </summary>
	static T[] Shown<T>() where T : Component { return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray(); }

	[Fact]
	public void ModelsListInTwoColumnsAndAChoiceShowsTheModel()
	{
		Open("Go3DModelScene", "ModelShowMenu");
		Until(() => Shown<ModelImageItem>().Count(i => i.m_Image.mainTexture) == 3);
		// The second model starts the right-hand column, at x 300 in the first row.
		Assert.Equal(new Vector3(300, 0, 0), At("modelImagePrefab(Clone)#1"));
		Assert.Equal(new Vector3(0, -230, 0), At("modelImagePrefab(Clone)#2"));   // below the 150-high vase

		Do("click modelImagePrefab(Clone)#1");
		WaitFor("ModelShowScene");
		Until(() => Player.Find("modelCamera/wwwModel/clapper") != null);   // bell_02.u3d's asset "bell"
		Assert.Equal("Chime bell", Text("title"));
		Transform model = Player.Find("wwwModel").transform;
		// A drag of 30 to the right turns the model to about 330 degrees, and a pinch from 100 to
		// 400 scales it to 2. OnArrowFinish then flips the arrow's y scale to -1.
		Do("drag modelCamera 30 0", "pinch 100 400", "call ModelShowScene.OnArrowFinish");
		Assert.Equal(330, model.localEulerAngles.y, 1);
		Assert.Equal(2, model.localScale.x);
		Assert.Equal(-1, Live<ModelShowScene>().arrow.localScale.y);

		// The output length is marked before leaving, so only messages from the return trip are
		// searched.
		int mark = player.Output.Length;
		Do("key escape");
		WaitFor("ModelShowMenu");
		Until(() => Shown<ModelImageItem>().Count(i => i.m_Image.mainTexture) == 3);
		Assert.Contains("SUCCESS CACHE LOAD OF file://", player.Output.Substring(mark));   // pictures are reused from the cache
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void AModelThatFailsToDownloadHidesTheWaitingBarAndBackWorks()
	{
		JsonNode bell = server.Content["antiques"][1];
		// The bell's bundle URL is pointed at a file the server lacks.
		bell["android3d"] = "{base}uploads/bundles/none_02.u3d";
		try
		{
			Open("Go3DModelScene", "ModelShowMenu");
			Until(() => Player.Find("modelImagePrefab(Clone)#1") != null);
			Do("click modelImagePrefab(Clone)#1");
			WaitFor("ModelShowScene");
			// The waiting bar must hide after the failed download, and the title still shows.
			Until(() => !Live<ModelShowScene>().waitingBar.activeSelf);
			Assert.Equal("Chime bell", Text("title"));
			Do("key escape");
			WaitFor("ModelShowMenu");
		}
		finally
		{
			bell["android3d"] = "{base}uploads/bundles/bell_02.u3d";
		}
	}

	[Fact]
	public void ColumnsStackByTheirOwnHeightsAndRelativePathsLoad()
	{
		JsonArray antiques = server.Content["antiques"].AsArray();
		// A fourth antique whose android3d path is relative, unlike the base-prefixed URLs of the
		// others, and it must still load.
		antiques.Add(new JsonObject { ["id"] = 4, ["name"] = "Bronze vase", ["image"] = "img/w320h240.png", ["ios3d"] = "", ["android3d"] = "bundles/vase_ar.u3d", ["description"] = "" });
		try
		{
			Open("Go3DModelScene", "ModelShowMenu");
			Until(() => Shown<ModelImageItem>().Count(i => i.m_Image.mainTexture) == 4);
			Assert.Equal(new Vector3(300, -180, 0), At("modelImagePrefab(Clone)#3"));   // below the 100-high bell, 75 high itself
			Do("click modelImagePrefab(Clone)#3");
			WaitFor("ModelShowScene");
			Until(() => Player.Find("wwwModel/left_handle") != null);   // vase_ar.u3d's asset "vase"
		}
		finally
		{
			antiques.RemoveAt(3);
		}
	}

	[Fact]
	public void QuestionsSearchAndASpokenAnswer()
	{
		Open("GoAIScene", "AIScene");
		Until(() => Player.Find("question3") != null);
		// Searching for "bronze" leaves only question 2.
		Do("type input bronze", "call AIScene.ClickSearch");
		Until(() => Player.Find("question1") == null && Player.Find("question2") != null);
		Assert.Equal(Vector3.zero, At("question2"));   // first row
		Do("type input zebra", "call AIScene.ClickSearch");   // finds nothing
		Until(() => Player.Find("question2") == null);
		// An empty search brings every question back.
		Do("type input", "call AIScene.ClickSearch");
		Until(() => Player.Find("question3") != null);

		// Calls OnClickQuestion on the AIQuestion attached to the object named question3.
		Do("call question3:AIQuestion.OnClickQuestion");
		WaitFor("AIAnswerScene");
		Assert.Equal("Can I take photos?", Text("question"));
		Assert.Equal("Yes, without flash.", Text("answer"));
		// The answer is spoken through an Android bridge call that shows up in the player output,
		// and leaving the page logs the matching stop call.
		Assert.Contains("android: com.lorlaren.zhdlhyl.UMessgeIntface.speak(Yes, without flash.)", player.Output);
		Assert.Contains("UMessgeIntface.stop()", Do("call AIAnswerScene.ClickBack"));
		WaitFor("AIScene");
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void FeedbackIsSentAndEmptyTextWarned()
	{
		Open("OnClickFeedback", "FeedbackScene");
		// Feedback already on the server is counted first, so the later check looks only at what
		// this test sent.
		int sent = server.Feedback.Count;
		// Sending with no text shows a warning dialog instead of posting anything.
		Do("call FeedbackScene.OnClickOk");
		Assert.Equal("不能提交空内容！", Text("dialogLabel"));
		Do("call FeedbackScene.OnClickCloseDialog", "type feedback More benches please", "call FeedbackScene.OnClickOk");
		Until(() => Player.Find("dialog") != null);
		Assert.Equal("感谢您的反馈！", Text("dialogLabel"));
		Assert.Equal(new[] { "More benches please" }, server.Feedback.Skip(sent));
		Do("call FeedbackScene.OnClickBack");
		WaitFor("StartScene");
	}

	[Fact]
	public void ACodeTypedOrScannedOpensThePOIPageAndCloseReturns()
	{
		Open("GoQRScene", "QRScene");
		// Code 999 is unknown, so an error message appears.
		Do("type poiInput 999", "call QRScene.OnOKBtnClick");
		Until(() => Player.Find("errorMessage") != null);
		Assert.Contains("android: com.lorlaren.zhdlhyl.UMessgeIntface.IntentCapture(currentActivity)", Do("call QRScene.OnQRClick"));
		// A scanned code reaches the QR scene as a QRCallBack message.
		Do("send QRScene QRCallBack 102");
		Until(() => Player.Find("buttons") != null);
		Assert.Equal("Jade disc", Text("title"));
		Assert.Null(Player.Find("vrBtn"));   // no VR content
		Do("call CPOIScene.OnCloseClick", "frames 1");
		Assert.Equal("QRScene", Host.SceneName);   // the earlier result neither shows the error nor jumps back
		Assert.Null(Player.Find("errorMessage"));

		// A valid typed code moves on to the POI page.
		Do("type poiInput 101", "call QRScene.OnOKBtnClick");
		Until(() => Host.SceneName == "POIScene" && Player.Find("buttons") != null);
		Assert.Equal("Ding cauldron", Text("title"));
		Do("call CPOIScene.OnCloseClick", "call QRScene.OnBackClick");
		WaitFor("StartScene");
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void POIPageNarratesChangesLanguageOpensVRAndReturnsToTheMap()
	{
		ToStartScreen();
		// GoPOIScene on the start scene opens the POI page for the given code.
		Do("send CStartScene GoPOIScene 101");
		Until(() => Player.Find("buttons") != null);
		AudioSource audio = Live<CPOIScene>().audio;
		Assert.Equal("青铜鼎，商代晚期。", Text("poiText(Clone)"));
		Assert.Equal(new Vector3(0, -20, 0), At("poiImg(Clone)"));   // below the 20-high first text
		Assert.True(audio.isPlaying);
		// The sound button stops the narration and swaps its own sprite.
		Do("call CPOIScene.OnSoundClick");
		Assert.False(audio.isPlaying);
		Assert.Equal("sound@2x", Player.Find("soundBtn").GetComponent<UISprite>().spriteName);

		// OnVRClick switches to the panorama straight away, and escape comes back to the POI page.
		Do("call CPOIScene.OnVRClick");
		Assert.Equal("VRScene", Host.SceneName);
		Until(() => Text("m_ImageLabel") == "Ding gallery");   // the sub-picture
		Do("key escape");
		WaitFor("POIScene");
		Do("call CPOIScene.OnCloseClick");
		Until(() => Player.Find("Tip(Clone)") != null);   // the map asked for Bluetooth, which is off
		Assert.Contains("UMessgeIntface.isBlueToothOpen()", player.Output);
		// The tip fades out: at 2.5 seconds its alpha is partway, and by 3.5 seconds the tip is
		// gone.
		Do("wait 2.5");
		Assert.InRange(Player.Find("Tip(Clone)").GetComponent<UIPanel>().alpha, 0.1f, 0.9f);
		Do("wait 1");
		Assert.Null(Player.Find("Tip(Clone)"));

		Do("send CStartScene GoPOIScene 102");   // another POI shows its own content
		Until(() => Player.Find("buttons") != null);
		Assert.Equal("Jade disc", Text("title"));
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void EachLanguageHasItsTextAndNarration()
	{
		Launch();
		// The POI id is set directly on the scene manager and the page loaded, skipping the start
		// menu.
		CSceneManager.Instance.poiId = "101";
		Do("load POIScene");
		AudioSource audio = Live<CPOIScene>().audio;
		// Each tuple holds the language name shown in the picker, the key used in the narration
		// file name, and the expected first text.
		var languages = new[] { ("中文", "cn", "青铜鼎，商代晚期。"), ("English", "en", "Bronze ding, late Shang."), ("日本語", "jp", "青銅の鼎、商代後期。"),
			("བོད་ཡིག", "zang", "[zang] Bronze ding"), ("ئۇيغۇر تىلى", "wei", "[wei] Bronze ding"), ("青少年版", "young", "这是一只很大的青铜鼎！") };
		foreach (var (language, key, text) in languages)
		{
			// The page opens in Chinese, so that language is checked without a change.
			if (key != "cn")
				Do("call CPOIScene.OnLanguageChange " + language);
			Until(() => audio.isPlaying && audio.clip.name.EndsWith("101_" + key + ".mp3") && Text("poiText(Clone)") == text);
		}
	}

	[Fact]
	public void ALanguageChosenWhileThePageBuildsAndMutedSoundHold()
	{
		Launch();
		CSceneManager.Instance.poiId = "101";
		Do("load POIScene");
		Until(() => Player.Find("poiText(Clone)") != null);   // the first build waits on its picture
		// The language changes while the first build is still running. Afterwards exactly the two
		// English texts and one picture must exist, with nothing left over from the first build.
		Do("call CPOIScene.OnLanguageChange English");
		Until(() => Player.Find("buttons") != null);
		Do("wait 0.5");
		Assert.Equal(new[] { "Bronze ding, late Shang.", "It is 80 cm tall." }, Object.FindObjectsOfType<UILabel>().Where(l => l.name == "poiText(Clone)").Select(l => l.text));
		Assert.Single(Object.FindObjectsOfType<UITexture>().Where(t => t.name == "poiImg(Clone)"));

		AudioSource audio = Live<CPOIScene>().audio;
		// The sound is muted and then the language changed. The new clip loads but must stay
		// silent.
		Do("call CPOIScene.OnSoundClick", "call CPOIScene.OnLanguageChange 日本語");
		Until(() => audio.clip.name.EndsWith("101_jp.mp3") && audio.clip.isReadyToPlay);
		Do("frames 2");
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void RouteMapWrapsBothWaysAndZoomsBetweenOneAndTwo()
	{
		Open("GoRouteScene", "RouteScene");
		UISprite map = Live<RouteScene>().curImage;
		// The maps wrap: going back from the first map gives hyl4, and two steps forward from
		// there give hyl2.
		Do("call RouteScene.OnClickLast");
		Assert.Equal("hyl4", map.spriteName);
		Do("call RouteScene.OnClickNext", "call RouteScene.OnClickNext");
		Assert.Equal("hyl2", map.spriteName);
		// A pinch from 100 to 200 gives a scale of 1.5. Wider pinches stop at 2, and closing
		// pinches stop at 1.
		Do("pinch 100 200");
		Assert.Equal(1.5f, map.transform.localScale.x, 3);
		Do("pinch 100 900");
		Assert.Equal(2, map.transform.localScale.x);
		Do("pinch 900 100");
		Assert.Equal(1, map.transform.localScale.x);
		Do("call RouteScene.OnClickBack");
		WaitFor("StartScene");
	}

	[Fact]
	public void OfflineDownloadSavesTheLanguagesPicturesAndNarration()
	{
		Open("GoDownLoadScene", "DataDownLoadScene");
		DataDownLoadScene scene = Live<DataDownLoadScene>();
		// English is chosen before downloading, and each progress label is recorded until the
		// complete panel shows.
		Do("select popList English", "call DataDownLoadScene.OnClickDownLoad");
		var shown = new List<string>();
		Until(() => { shown.Add(scene.progressLabel.text); return scene.complatePanel.activeSelf; });
		Assert.Equal("100 %", shown.Last());
		// Every non-empty label must be a percentage from 0 to 100.
		Assert.All(shown.Where(s => s != ""), s => Assert.InRange(int.Parse(s.Split(' ')[0]), 0, 100));
		Assert.Equal(1, scene.progressBar.value);
		Do("call DataDownLoadScene.OnClickComplate");
		Assert.True(scene.selectUI.activeSelf);
		// Each saved file matches the server's bytes and sits in persistentDataPath under its bare
		// file name. Chinese narration is not fetched for an English download.
		foreach (string file in new[] { "poi/101_en.mp3", "poi/102_en.mp3", "img/w64h80.png", "img/w64h64.png" })
			Assert.Equal(File.ReadAllBytes(Path.Combine(ContentServer.Server.DefaultContentDir, "uploads", file)),
				File.ReadAllBytes(Path.Combine(Application.persistentDataPath, Path.GetFileName(file))));
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "101_cn.mp3")));

		Do("call DataDownLoadScene.OnClickDownLoad");   // again: the progress starts over; cancel stops it
		Until(() => scene.progressLabel.text != "100 %");
		Do("call DataDownLoadScene.OnClickCancel", "wait 1");
		Assert.True(scene.selectUI.activeSelf);
		Assert.False(scene.complatePanel.activeSelf || scene.downloadingUI.activeSelf);

		JsonNode mp3 = server.Content["pois"][1]["mp3"];
		mp3["jp"] = "{base}uploads/poi/none.mp3";   // the server lacks the last file: no complete, nothing written
		try
		{
			// Japanese is chosen, with its last file missing on the server.
			Do("select popList 日本語", "call DataDownLoadScene.OnClickDownLoad");
			Until(() => !scene.downloadingUI.activeSelf);
			Do("frames 2");
			Assert.True(scene.selectUI.activeSelf);
			Assert.False(scene.complatePanel.activeSelf);
			Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "none.mp3")));
		}
		finally
		{
			mp3["jp"] = "{base}uploads/poi/102_jp.mp3";
		}
		Do("call DataDownLoadScene.OnClickBack");
		WaitFor("StartScene");
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void ARMenuLibraryAndBuyPage()
	{
		Open("GoARMenuScene", "ARMenu");
		// GoLibrary opens an outside address, so the library scene is loaded directly afterwards.
		Assert.Contains("OpenURL: http://shop.example", Do("call CARMenu.GoLibrary"));
		Do("load ARLibrary");
		Until(() => Shown<CARItem>().Count(i => i.m_Texture.mainTexture) == 3);
		Assert.Equal("AR jade disc", Shown<CARItem>().Single(i => i.m_nID == 1).m_ItemLabel.text);
		Assert.Contains("OpenURL: " + baseUrl + "uploads/web/shop.html", Do("call CARLibrary.GoSite"));

		Do("click itemPrefab(Clone)#0");
		WaitFor("ARBuyScene");
		Until(() => Shown<CARBuyItem>().Count(i => i.m_Texture.mainTexture) == 2);
		Assert.Equal("AR bronze mirror", Text("m_Title"));
		Assert.Equal("Scan it to see the mirror.", Shown<CARBuyItem>().Single(i => i.m_nID == 1).GetComponentInChildren<UILabel>().text);
		Assert.Equal(new Vector3(0, 333, 0), At("ARBuyItemPrefab(Clone)#1"));   // below the 125-high first picture and its label
		Assert.Equal(new Vector3(0, 238, 0), At("m_Blank"));
		// The buy page's site link is the shop page with the item's anchor added.
		Assert.Contains("OpenURL: " + baseUrl + "uploads/web/shop.html#mirror", Do("call CARBuyScene.GoSite"));
		Do("call CARBuyScene.GoARLibrary");
		WaitFor("ARLibrary");
		Assert.Equal(0, Host.Exceptions);
		Do("call CARLibrary.GoARMenu");
		WaitFor("StartScene");
		Do("call CStartScene.GoARMenuScene");
		WaitFor("ARMenu");
		// StartAR switches to the AR scene with no wait.
		Do("call CARMenu.StartAR");
		Assert.Equal("ARScene", Host.SceneName);
	}

	[Fact]
	public void TheLibraryLoadsPicturesThreeAtATime()
	{
		Launch();
		Run(JsonDataRead.Instance.LoadARData());
		JsonDataRead data = JsonDataRead.Instance;
		// The three AR entries are repeated to make seven, more than the library's batch of three.
		data.arData = Enumerable.Range(0, 7).Select(i => data.arData[i % 3]).ToArray();
		Do("load ARLibrary");
		CARLibrary library = Live<CARLibrary>();
		Until(() => library.curDownloadCount > 0);
		// Pictures load three at a time: the counter first reads 3, and only three labels are
		// filled.
		Assert.Equal(3, library.curDownloadCount);
		Assert.Equal(3, Shown<CARItem>().Count(i => !string.IsNullOrEmpty(i.m_ItemLabel.text)));
		Until(() => Shown<CARItem>().Count(i => i.m_Texture.mainTexture) == 7);
		Assert.Equal(7, library.curDownloadCount);
		CARItem last = Shown<CARItem>().Single(i => i.m_nID == 6);
		// Item 6 sits 360 below item 0, at x -200.
		Assert.Equal(At("itemPrefab(Clone)#0").y - 360, last.transform.localPosition.y);
		Assert.Equal(-200, last.transform.localPosition.x);
	}
}
