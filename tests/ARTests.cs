/*
 * Drives the player from the start screen into the AR scene and simulates cloud recognition of
 * each kind of target (asset-bundle model, picture, video, model view, web address), then checks
 * the shown scene text, the object tree and the downloader's state. The downloader is reached by
 * reflection, through its curDownLoadState field and IsLoading property, so the tests need not
 * know its type. Several tests edit the test server's scan entries to make a download fail or to
 * change an address, and they put the values back in finally blocks. Most steps go through Do
 * commands and then poll with Until or WaitFor before asserting.
 */
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Vuforia;
using Xunit;

public class ARTests : PlayerTest
{
	// Start screen -> AR menu -> start AR.
	void ToAR()
	{
		ToStartScreen();
		Do("call CStartScene.GoARMenuScene");
		WaitFor("ARMenu");
		Do("call CARMenu.StartAR");
		WaitFor("ARScene");
	}

	static Component Loader => Player.Live("downLoader");
	/// <summary>
	/// The field's value as text, which the tests compare with "Idle" and "Progressing".
	/// </summary>
	static string State => Loader.GetType().GetField("curDownLoadState").GetValue(Loader).ToString();
	static bool Loading => (bool)Loader.GetType().GetProperty("IsLoading").GetValue(Loader);
	/// <summary>
	/// Inside this class this name hides UnityEngine.Screen; here it is the player's text view of
	/// the scene.
	/// </summary>
	string Screen => player.Show();

	[Fact]
	public void ABundleTargetShowsItsModelWhichGoesToTheCameraWhenLost()
	{
		ToAR();
		Do("recognize vase AssetBundle");
		Until(() => Player.Find("UI_Root/m_btnUrl") != null);
		GameObject model = GameObject.Find("wwwModel");
		Assert.Equal("ImageTarget", model.transform.parent.name);
		Assert.Contains("m_AudioSrc playing " + baseUrl + "uploads/snd/vase.mp3", Screen);
		// A tap that reaches the model plays a one-shot sound whose address begins with vase_,
		// while a tap in the corner misses and logs a raycast failure.
		Assert.Contains("audio: one shot " + baseUrl + "uploads/snd/vase_", Do("tap 320 568"));
		Assert.Contains("Raycast fail!", Do("tap 10 10"));

		Do("lose", "drag modelCamera 30 0");
		// The model now sits under modelAnchor rather than ImageTarget, and the drag of 30 shows
		// as a y rotation of 330, that is -30 degrees.
		Assert.Contains("modelAnchor rot(90,0,0)\n      wwwModel rot(0,330,0)\n        left_handle\n        right_handle", Screen);
		Do("call downLoader.GotoWebSite");
		WaitFor("WebSiteScene");
		Until(() => Player.Find("WebViewObject") != null);
		Assert.Contains("web " + baseUrl + "uploads/web/site.html#vase (visible)", Screen);
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void ARepeatScanReusesTheModelUnlessAnotherTargetRemovedIt()
	{
		ToAR();
		Do("recognize vase AssetBundle");
		Until(() => GameObject.Find("wwwModel") != null);
		GameObject model = GameObject.Find("wwwModel");
		Do("lose", "recognize vase AssetBundle");
		// Waits for the model to be back on the target; Assert.Same then checks that the same
		// object was reused rather than loaded anew.
		Until(() => model.transform.parent.name == "ImageTarget");
		Assert.Same(model, GameObject.Find("wwwModel"));

		Do("recognize poster Image");
		Until(() => Player.Find("Plane") != null);
		// Unity's Object converts to false once destroyed, so this shows that another target's run
		// removed the vase model and the next vase scan must load it again.
		Assert.False(model);
		Do("recognize vase AssetBundle");
		Until(() => GameObject.Find("wwwModel") != null);
	}

	[Fact]
	public void AFailedBundleStopsTheSpinnerAndARescanShowsTheModelAndItsAddress()
	{
		JsonObject vase = server.Content["scan"]["vase"].AsObject();
		try
		{
			ToAR();
			vase["android3D"] = "bundles/none.u3d";   // not on the server
			Do("recognize vase AssetBundle");
			// Loading turning true and then false shows that a run started and that the failed
			// download ended it, which stops the spinner.
			Until(() => Loading);
			Until(() => !Loading);
			Assert.Equal(0, Host.Exceptions);
			// This file downloads, but parsing it as a bundle fails.
			vase["android3D"] = "img/w64h80.png";   // a file that is no bundle
			Do("lose", "recognize vase AssetBundle");
			Until(() => Loading);
			Until(() => !Loading);
			vase["android3D"] = "bundles/vase_ar.u3d";
			vase["soundLeft"] = "";   // no tap sounds
			vase["soundRight"] = "";
			Do("lose", "recognize vase AssetBundle");
			Until(() => Player.Find("UI_Root/m_btnUrl") != null);
			Assert.NotNull(GameObject.Find("wwwModel"));
		}
		finally
		{
			// Restores the scan entry whatever the test's outcome.
			vase["android3D"] = "bundles/vase_ar.u3d";
			vase["soundLeft"] = "snd/vase_left.mp3";
			vase["soundRight"] = "snd/vase_right.mp3";
		}
	}

	[Theory]
	[InlineData("vase AssetBundle")]
	[InlineData("poster Image")]
	public void FoundAgainWhileTheSpinnerShowsTheNewRunWaitsWithoutErrors(string target)
	{
		ToAR();
		Do("recognize " + target);
		Until(() => Loading);
		// Raising the tracker status straight to extended tracking finds the target again while
		// the first run is still loading.
		Object.FindObjectOfType<ImageTargetBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.EXTENDED_TRACKED);
		Host.Frames(3);
		Assert.Contains("waiting for idle", player.Output);
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void AModelShowTargetOpensTheModelView()
	{
		ToAR();
		Do("recognize bronze ModelShow");
		WaitFor("ARModelShowScene");
		Until(() => Player.Find("modelCamera/wwwModel/lid") != null);
		Do("drag modelCamera 30 0", "pinch 100 200");
		// The drag of 30 turns the model to y 330, and the pinch doubles its scale, which shows as
		// x2.
		Assert.Contains("wwwModel x2 rot(0,330,0)", Screen);
		Do("call ARModelShowScene.OnBackClick");
		WaitFor("ARScene");
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void AnImageTargetShowsThePictureUntilLost()
	{
		ToAR();
		Do("recognize poster Image");
		Until(() => Screen.Contains("playing " + baseUrl + "uploads/snd/poster.mp3"));
		Assert.Contains("Plane tex 64x80", Screen);
		Assert.NotNull(Player.Find("m_btnUrl"));

		Do("lose");
		// Losing the target removes the plane and stops the sound, and the downloader goes back to
		// Idle.
		Assert.DoesNotContain("Plane", Screen);
		Assert.DoesNotContain("playing", Screen);
		Assert.NotNull(Player.Find("closeRecoBtn"));
		Assert.Equal("Idle", State);

		JsonObject poster = server.Content["scan"]["poster"].AsObject();
		poster["imageFilePath"] = "{base}uploads/img/w64h80.png";   // a whole address
		try
		{
			Do("recognize poster Image");
			Until(() => Player.Find("Plane") != null);
		}
		finally
		{
			poster["imageFilePath"] = "img/w64h80.png";
		}
	}

	[Fact]
	public void AVideoTargetPlaysOnTheTargetUntilLost()
	{
		ToAR();
		Do("recognize film Video");
		Until(() => Screen.Contains("videoManagerOrg(Clone) rot(90,0,0) video PLAYING"));
		Assert.NotNull(Player.Find("ImageTarget/videoManagerOrg(Clone)"));
		Assert.Contains("video: playing " + baseUrl + "uploads/video/film.mp4", player.Output);
		Do("lose");
		Assert.Null(Player.Find("videoManagerOrg(Clone)"));
	}

	[Fact]
	public void AnyOtherTypeOpensItsAddressInWebSiteSceneUntilExit()
	{
		ToAR();
		// A page left without ExitScene leaves its web site behind; the next one replaces it.
		var old = Object.Instantiate((WebSite)Loader.GetType().GetField("webSiteOrg").GetValue(Loader));
		old.curWebSiteUrl = baseUrl + "uploads/web/shop.html";
		Object.DontDestroyOnLoad(old);

		string url = baseUrl + "uploads/web/site.html";
		Do("recognize site " + url);
		WaitFor("WebSiteScene");
		Until(() => Player.Find("WebViewObject") != null);
		Assert.Contains("WebViewObject web " + url + " (visible)", Screen);
		// Only one WebSite is left, so the old one made above was replaced by the new page's.
		Assert.Single(Object.FindObjectsOfType<WebSite>());

		Do("call ExitScene.Go2ARScene");
		WaitFor("ARScene");
		// Leaving through ExitScene removes the network manager clone and the web view.
		Assert.Null(GameObject.Find("NetworkManager(Clone)"));
		Assert.Null(Player.Find("WebViewObject"));
	}

	[Fact]
	public void TheARSceneFocusesCapturesAndEscapes()
	{
		// Setting normal focus first shows that entering the AR scene, and later resuming it,
		// switches to continuous autofocus by itself.
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
		ToAR();
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);
		Do("pause");
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
		Do("resume");
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);

		// A result without metadata is only logged.
		Assert.Contains("don`t have the Meta data", Do("recognize vase", "wait 1"));
		// A result with no metadata does not start tracking, so the target's status stays UNKNOWN.
		Assert.Equal(TrackableBehaviour.Status.UNKNOWN, Object.FindObjectOfType<ImageTargetBehaviour>().CurrentStatus);

		Do("call UIManager.CaptureBtnClicked");
		// The capture writes exactly one Enjoy*.jpg under screenshots/ScreenshotApp in the device
		// folder.
		Assert.Single(Directory.GetFiles(Path.Combine(Host.DeviceFolder, "screenshots", "ScreenshotApp"), "Enjoy*.jpg"));
		Do("call UIManager.EscapeBtnClicked");
		WaitFor("ARMenu");
	}

	[Fact]
	public void ARunStopsWhenItsTargetIsLostAndWaitsWhileAnotherRuns()
	{
		ToAR();
		// Lost in the same frame: the scan data is still on its way.
		CloudRecognition.Recognize("poster", "Image");
		CloudRecognition.Lose();
		// The cancelled run ends with a yield break; the ten frames after it give a late run time
		// to show the plane, which must not appear.
		Until(() => player.Output.Contains("yield break"));
		Host.Frames(10);
		Assert.Null(Player.Find("Plane"));
		Assert.Equal("Idle", State);

		Do("recognize poster Image");
		Until(() => Player.Find("Plane") != null);
		// The downloader stays Progressing while the picture is shown, and that is what makes the
		// second find below wait.
		Assert.Equal("Progressing", State);
		// Found again (tracked -> extended) while the run holds Progressing: the new run waits.
		Object.FindObjectOfType<ImageTargetBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.EXTENDED_TRACKED);
		Host.Frames(3);
		Assert.Contains("waiting for idle", player.Output);
	}
}
