/*
 * Walks the player through an exhibit entry's pages: the info page, the things menu, the exhibit
 * page, the 3D model, the event page and the gallery. Commands go through Do, and WaitFor or Until
 * wait on scene names and conditions. The helpers chain: ToInfo goes to the start screen and opens
 * an entry, Info opens one from the start screen, and Exhibit goes from an open info page through
 * the things menu to a single item. Tests that point server content at missing files restore it in
 * finally blocks, and several end by checking that Host.Exceptions is zero.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>Through the player: the info page, 3D items, exhibit page, 3D model, events, gallery.</summary>
public class ExhibitTests : PlayerTest
{
	/// <summary>
	/// The default entry 0 is the first vertical item on the start screen.
	/// </summary>
	CVRInfoScene ToInfo(int entry = 0)
	{
		ToStartScreen();
		return Info(entry);
	}

	/// <summary>
	/// Expects the start screen to be showing already, and returns the live CVRInfoScene.
	/// </summary>
	CVRInfoScene Info(int entry)
	{
		Do("click verticalItemPrefab(Clone)#" + entry);
		WaitFor("InfoScene");
		Until(() => JsonDataRead.Instance.imageShowData != null);   // the gallery list (the button waits for it)
		return Live<CVRInfoScene>();
	}

	CVR3DScene ToExhibit(int item)
	{
		ToInfo();
		return Exhibit(item);
	}

	/// <summary>
	/// Expects the info page to be showing. The item prefab is waited for before the click because
	/// the menu fills its list after the scene has loaded.
	/// </summary>
	CVR3DScene Exhibit(int item)
	{
		Do("call CVRInfoScene.OnThings");
		WaitFor("VR3DMenu");
		Until(() => Player.Find("itemPrefab(Clone)#" + item) != null);
		Do("click itemPrefab(Clone)#" + item);
		WaitFor("VR3DScene");
		return Live<CVR3DScene>();
	}

	/// <summary>The page's narration plays the sound, and the page's OnSound mutes it.</summary>
	AudioSource NarratesThenMutes(Component page, string sound)
	{
		// The narration is the AudioSource on the page's own object, and only the end of the clip
		// name is compared.
		AudioSource narration = page.GetComponent<AudioSource>();
		Until(() => narration.isPlaying);
		Assert.EndsWith(sound, narration.clip.name);
		Do("call " + page.GetType().Name + ".OnSound");
		Assert.True(narration.mute);
		return narration;
	}

	[Fact]
	public void TheInfoPageShowsTheEntryAndLeavingCountsAView()
	{
		CVRInfoScene info = ToInfo();
		Assert.Equal("Ritual bronzes of the Shang and Zhou dynasties.", info.description.text);
		// OnSound toggles the mute: the helper has already muted the narration, so this second
		// call unmutes it.
		AudioSource narration = NarratesThenMutes(info, "snd/hall.mp3");
		Do("call CVRInfoScene.OnSound");
		Assert.False(narration.mute);
		Assert.Equal("Night at the bronzes", Player.Find("eventPrefab(Clone)/m_Title#1").GetComponent<UILabel>().text);
		Assert.True(info.imageBtn.activeSelf);

		// The red dot marks the current description slide. At -30 it is on the first of three
		// positions, and each swipe moves it by 30. Swiping back from the first slide wraps to the
		// last one, at 30.
		Transform red = Player.Find("redPointPrefab(Clone)").transform;
		Assert.Equal(-30, red.localPosition.x);
		Do("swipe VRInfoItemPrefab(Clone) -100");
		Assert.Equal(0, red.localPosition.x);
		Do("swipe VRInfoItemPrefab(Clone) 100", "swipe VRInfoItemPrefab(Clone) 100");   // back past the first to the last
		Assert.Equal(30, red.localPosition.x);

		// The view count is read before leaving the page. Until is used because the server count
		// may only rise after the scene has changed.
		int views = server.ViewCount("1");
		Do("call CVRInfoScene.GoStartScene");
		WaitFor("StartScene");
		Until(() => server.ViewCount("1") == views + 1);
	}

	[Fact]
	public void TheSignVideoIsSavedOnceThenTheButtonPlaysAndStopsIt()
	{
		CVRInfoScene info = ToInfo();
		AudioSource narration = info.GetComponent<AudioSource>();
		Until(() => narration.isPlaying);
		Do("call CVRInfoScene.OnFingerBtn");
		Assert.True(info.confirmPanel.activeInHierarchy);
		Do("call CVRInfoScene.ClickDownload");
		// The video is saved under its own file name in persistentDataPath. The wait covers both
		// the file appearing and the player reaching PLAYING.
		string saved = Path.Combine(Application.persistentDataPath, "sign_hall.mp4");
		Until(() => File.Exists(saved) && info.videoCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING);
		// Two frames pass so the check can show the narration is not playing alongside the video.
		Do("frames 2");
		Assert.False(narration.isPlaying);
		Do("call CVRInfoScene.OnVideoClick");   // the playing video pauses at the first tap
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, info.videoCtrl.GetCurrentState());

		// Cancel, then the finger button, closes the video panel and hides the player. The next
		// press shows the player again while the video panel stays hidden.
		Do("call CVRInfoScene.ClickCancel", "call CVRInfoScene.OnFingerBtn");
		Assert.False(info.videoPanel.activeSelf);
		Assert.False(info.videoCtrl.gameObject.activeSelf);
		Do("call CVRInfoScene.OnFingerBtn", "frames 2");
		Assert.True(info.videoCtrl.gameObject.activeSelf);
		Assert.False(info.videoPanel.activeSelf);
		Assert.False(narration.isPlaying);   // the narration waits while the sign video shows
	}

	[Fact]
	public void ASignVideoTheServerLacksClosesThePanelAndPlaysNothing()
	{
		// Entry 0's sign video is pointed at a file the server lacks. The finally restores the
		// real path.
		server.Content["vr"][0]["signFilePath"] = "video/none.mp4";
		try
		{
			CVRInfoScene info = ToInfo();
			Do("call CVRInfoScene.OnFingerBtn", "call CVRInfoScene.ClickDownload");
			Until(() => !info.videoPanel.activeSelf);
			// The extra half second confirms the player stays hidden after the panel has closed.
			Do("wait 0.5");
			Assert.False(info.videoCtrl.gameObject.activeSelf);
		}
		finally
		{
			server.Content["vr"][0]["signFilePath"] = "video/sign_hall.mp4";
		}
	}

	[Fact]
	public void DescriptionsSlideAndButtonsFollowTheAssets()
	{
		CVRInfoScene info = ToInfo(1);   // Jade Room: no sign video, no gallery
		Assert.False(info.fingerBtn.activeSelf);
		Assert.False(info.imageBtn.activeSelf);
		// OnClickShowHide slides the description panel over about a second, hence the 1.1 wait.
		// The panel moves between -408 and -508, and the button's y scale flips between -1 and 1.
		Do("call CVRInfoScene.OnClickShowHide", "wait 1.1");
		Assert.Equal(-508, info.descriptionPanel.transform.localPosition.y);
		Assert.Equal(1, info.showHideBtn.localScale.y);
		Do("call CVRInfoScene.OnClickShowHide", "wait 1.1");
		Assert.Equal(-408, info.descriptionPanel.transform.localPosition.y);
		Assert.Equal(-1, info.showHideBtn.localScale.y);

		Do("key escape");
		WaitFor("StartScene");
		Info(0);
		CVR3DScene page = Exhibit(1);   // Bronze mirror: no sound, no cube
		Assert.False(page.m_SoundOn.gameObject.activeSelf);
		Assert.Null(page.GetComponent<AudioSource>().clip);
		Assert.Equal(125, page.m_3DButton.transform.localPosition.y);
		Assert.False(page.m_VRButton.gameObject.activeSelf);
		// Detail raises the text panel to 200. A background click drops it to -30 and shows the up
		// triangle again.
		Do("call CVR3DScene.Detail", "wait 0.5");
		Assert.Equal(200, page.m_TextPanel.transform.localPosition.y);
		Do("call CVR3DScene.OnBackgroundClick", "wait 0.5");
		Assert.Equal(-30, page.m_TextPanel.transform.localPosition.y);
		Assert.True(page.m_TirangleUp.gameObject.activeSelf);
	}

	[Fact]
	public void TheThingsMenuShowsTheItemsInTwoColumns()
	{
		ToInfo();
		Do("call CVRInfoScene.OnThings");
		WaitFor("VR3DMenu");
		// Waiting until both items have textures ensures the layout is settled before any
		// positions are read.
		Until(() => Object.FindObjectsOfType<CVR3DItem>().Count(i => i.m_Texture.mainTexture) == 2);
		Transform mirror = Player.Find("itemPrefab(Clone)#1").transform;
		// The items sit in two columns at x -155 and 155: item 0 on the left and item 1 on the
		// right, both in the row at y 438.
		Assert.Equal(new Vector3(155, 438, 0), mirror.localPosition);
		Assert.Equal(new Vector3(-155, 438, 0), Player.Find("itemPrefab(Clone)#0").transform.localPosition);
		Assert.Equal("Bronze mirror", mirror.GetComponent<CVR3DItem>().m_ItemLabel.text);
		Do("click itemPrefab(Clone)#1");
		WaitFor("VR3DScene");
		Assert.Equal("Bronze mirror", Live<CVR3DScene>().m_TopTitle.text);
		Do("call CVR3DScene.GoVR3DMenu");
		WaitFor("VR3DMenu");
		Do("call CVR3DMenu.GoPrevScene");
		WaitFor("InfoScene");
	}

	[Fact]
	public void TheExhibitPageShowsTheItemAndItsCubeInTheViewer()
	{
		ToInfo();
		Do("call CVRInfoScene.OnVRLook", "wait 3", "call CVRScene.GoVR3DMenu");   // from the panorama
		WaitFor("VR3DMenu");
		Until(() => Player.Find("itemPrefab(Clone)") != null);
		Do("click itemPrefab(Clone)");
		WaitFor("VR3DScene");
		CVR3DScene page = Live<CVR3DScene>();
		Assert.Equal("A three-legged ritual cauldron.", page.m_Intro.text);
		Until(() => page.m_Background.mainTexture);
		NarratesThenMutes(page, "snd/ding.mp3");

		Do("call CVR3DScene.GoVRScene");
		WaitFor("VRScene");
		CVRScene vr = Live<CVRScene>();
		// All six cube faces must be set before the face string built by VRTests.Faces is
		// compared.
		Until(() => vr.m_Cubemap.FacesSet.Count() == 6);
		Assert.Equal("MCBYRG", VRTests.Faces(vr.m_Cubemap));
		Assert.Equal("Ding cauldron", vr.m_Title.text);
		Assert.Null(Player.Find("VRImagePrefab(Clone)"));

		// Escape walks back through the recorded scenes in order: the exhibit page, the things
		// menu, then the panorama the menu was opened from.
		foreach (string back in new[] { "VR3DScene", "VR3DMenu", "VRScene" })
		{
			Do("key escape");
			WaitFor(back);
		}
		Until(() => Live<CVRScene>().m_ImageLabel.text == "Hall gate");   // the panorama again, not the cube
		Assert.Equal("Bronze Hall", Live<CVRScene>().m_Title.text);
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void TheModelTurnsZoomsAndItsBundleIsUnloadedOnBack()
	{
		ToExhibit(0);
		Do("call CVR3DScene.Go3DScene");
		WaitFor("3DScene");
		CVR3DLook look = Live<CVR3DLook>();
		// The model counts as loaded once its lid part appears under m_3DItem.
		Until(() => Player.Find("m_3DItem/ding(Clone)/lid") != null);
		Assert.Equal(2, look.m_Obj.transform.localScale.x);
		// A drag of 10 to the right turns the model to about 355 degrees, and a pinch from 100 to
		// 140 sets the field of view to 40. A wider pinch, to 300, gives 20.
		Do("drag m_3DItem 10 0", "pinch 100 140");
		Assert.Equal(355, look.m_3DItem.localEulerAngles.y, 1);
		Assert.Equal(40, look.m_Camera.fieldOfView, 1);
		Do("pinch 100 300");
		Assert.Equal(20, look.m_Camera.fieldOfView);

		// The bundle reference is kept before leaving, so a null mainAsset afterwards shows that
		// going back unloaded it.
		AssetBundle bundle = look.m_WWW.assetBundle;
		Do("call CVR3DLook.GoVR3DScene");
		WaitFor("VR3DScene");
		Assert.Null(bundle.mainAsset);
	}

	[Fact]
	public void AModelWhoseBundleIsMissingLeavesThePageWithItsTitleAndBackWorks()
	{
		// Item 1's bundle path is pointed at a missing file, and the finally puts the real path
		// back.
		JsonObject mirror = server.Content["vr"][0]["items3d"][1].AsObject();
		mirror["androidFilePath"] = "bundles/none.u3d";
		try
		{
			ToExhibit(1);
			Do("call CVR3DScene.Go3DScene");
			WaitFor("3DScene");
			CVR3DLook look = Live<CVR3DLook>();
			// The waiting bar hides once the failed load ends. The title remains and no model
			// object is created.
			Until(() => !look.m_WaitingBar.activeSelf);
			Assert.Equal("Bronze mirror", look.m_Title.text);
			Assert.Null(look.m_Obj);
			Assert.Equal(0, Host.Exceptions);
			Do("call CVR3DLook.GoVR3DScene");
			WaitFor("VR3DScene");
		}
		finally
		{
			mirror["androidFilePath"] = "bundles/mirror.u3d";
		}
	}

	[Fact]
	public void TheEventPageStacksThePicturesByTheirHeights()
	{
		ToInfo();
		Do("click eventPrefab(Clone)");
		WaitFor("EventScene");
		CEventScene page = Live<CEventScene>();
		Assert.Equal("Bronze casting talk", page.m_Title.text);
		Until(() => page.m_Items.All(i => i.m_Texture.mainTexture));
		Assert.Equal(new[] { 528f, 333f }, page.m_Items.Select(i => i.transform.localPosition.y));   // 125 and 75 high
		Assert.Equal("Moulds on show.", page.m_Items[1].GetComponentInChildren<UILabel>().text);
		// m_Blank sits below the last event picture.
		Assert.Equal(238, page.m_Blank.transform.localPosition.y);
		Do("call CEventScene.GoPrevScene");
		WaitFor("InfoScene");
	}

	[Fact]
	public void TheGalleryShowsTheChosenPictureAndZooms()
	{
		ToInfo();
		Do("call CVRInfoScene.ClickImageShow");
		WaitFor("ImageShowScene");
		ImageShowScene gallery = Live<ImageShowScene>();
		Until(() => gallery.curImage.gameObject.activeSelf && Object.FindObjectsOfType<ImageShowItem>().All(i => i.m_Image.mainTexture));
		Assert.Equal(3, gallery.grid.transform.childCount);
		// The first picture shows 640 wide, with its height following its aspect ratio.
		Assert.Equal((640, 480), (gallery.curImage.width, gallery.curImage.height));
		Do("click imageShowPrefab(Clone)#1");
		Until(() => gallery.title.text == "Ding, side" && gallery.curImage.gameObject.activeSelf);
		// This picture is taller, so at the same 640 width it is 853 high.
		Assert.Equal((640, 853), (gallery.curImage.width, gallery.curImage.height));
		Do("pinch 100 200");
		Assert.Equal(1.5f, gallery.curImage.transform.localScale.x, 2);
		Do("call ImageShowScene.OnClickBack");
		WaitFor("InfoScene");
	}

	[Fact]
	public void AGalleryPictureTallerThanTheViewFitsItsHeightAndTheZoomStaysBetweenOneAndTwo()
	{
		JsonArray pictures = server.Content["vr"][0]["gallery"].AsArray();
		// A 64x96 picture is added as the fourth gallery entry and removed again in the finally.
		pictures.Add(new JsonObject { ["Id"] = 4, ["pictureName"] = "Tall", ["littlePicture"] = "img/w64h96.png", ["bigPicture"] = "img/w64h96.png" });
		try
		{
			ToInfo();
			Do("call CVRInfoScene.ClickImageShow");
			WaitFor("ImageShowScene");
			ImageShowScene gallery = Live<ImageShowScene>();
			Do("click imageShowPrefab(Clone)#3");
			Until(() => gallery.title.text == "Tall" && gallery.curImage.gameObject.activeSelf);
			// At 640 wide the picture would be 960 high, which is too tall for the view. It is
			// fitted to a height of 860 instead, and its width becomes 64/96 of 860, which is 573.
			Assert.Equal((573, 860), (gallery.curImage.width, gallery.curImage.height));
			// The zoom stays between 1 and 2 whether the pinch opens or closes.
			Do("pinch 100 600");
			Assert.Equal(2, gallery.curImage.transform.localScale.x);
			Do("pinch 600 100");
			Assert.Equal(1, gallery.curImage.transform.localScale.x);
		}
		finally
		{
			pictures.RemoveAt(3);
		}
	}
}
