/*
 * Drives the splash, the start screen and navigation through the player, and asserts on live
 * components. Centred finds the carousel slot in the middle by position, so swipes and clicks can
 * target it whatever its index; VRTests uses it too. Several tests end by checking
 * Host.Exceptions, so a flow that throws still fails.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Through the player: the splash panorama, the start screen, navigation.</summary>
public class StartScreenTests : PlayerTest
{
	static string Label(string name) { return Player.Find(name).GetComponent<UILabel>().text; }

	// The carousel slot in the middle of the screen, as the player names it.
	internal static string Centred()
	{
		Transform view = Live<CStartScene>().m_ScrollView.transform;
		for (int i = 0; i < view.childCount; i++)
			if (Mathf.Abs(view.GetChild(i).localPosition.x + view.localPosition.x) < 1)
				return "itemPrefab(Clone)#" + i;
		return null;
	}

	[Fact]
	public void TheSplashIntroShowsTheMenusThenStartOpensTheStartScreen()
	{
		Launch();
		Do("call FirstScene.GoIn");
		WaitFor("SplashScene");
		CSplashScene splash = Live<CSplashScene>();
		Assert.Equal("Museum Courtyard", splash.m_Title.text);
		Assert.False(splash.m_2DObjects.activeSelf);
		Until(() => splash.m_2DObjects.activeSelf);
		// The title fades in once the menus show: alpha 0 at first, then 1 after 1.1 s.
		Assert.Equal(0, splash.m_Title.alpha);
		Do("wait 1.1");
		Assert.Equal(1, splash.m_Title.alpha);
		Assert.Equal(0, splash.cameraGroup.transform.localPosition.y, 2);   // the camera sank to the ground

		float yaw = splash.cameraGroup.transform.eulerAngles.y;
		Do("drag CSplashScene 50 0");
		// A 50-unit drag turned the camera group by −10 degrees of yaw.
		Assert.Equal(yaw - 10, splash.cameraGroup.transform.eulerAngles.y, 1);

		Until(() => JsonDataRead.Instance.bLoadVRData);
		Do("call CSplashScene.OnStart");
		WaitFor("StartScene");
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void BackShowsTheExitPromptAndASecondBackWithinHalfASecondQuits()
	{
		Launch();
		Do("call FirstScene.GoIn");
		WaitFor("SplashScene");
		UITexture prompt = Live<CSplashScene>().m_MsgBox;
		Do("key escape");
		// The first escape shows the prompt, which has faded out by 2.5 s. A second escape 0.6 s
		// later does not quit, but one within ten frames of it does.
		Assert.Equal(1, prompt.alpha);
		Do("wait 2.5");
		Assert.Equal(0, prompt.alpha);   // faded out a second later
		Do("key escape", "wait 0.6", "key escape");
		Assert.False(Host.QuitRequested);
		Do("frames 10", "key escape");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TheStartScreenListsTheFeaturedEntriesAndOpensTheirPages()
	{
		ToStartScreen();
		Assert.Equal("Jade Room", Label("verticalItemPrefab(Clone)/m_ItemTitle#1"));
		Do("call CStartScene.OnMenuBtnClick");
		Assert.NotNull(Player.Find("menuPanel"));

		// Both OpenMap calls check Bluetooth, yet only one tip is added under uiRoot.
		Assert.Contains("UMessgeIntface.isBlueToothOpen()", Do("call CStartScene.OpenMap", "call CStartScene.OpenMap"));
		Assert.Single(Live<CStartScene>().uiRoot.transform.Cast<Transform>());   // one tip while Bluetooth is off

		Do("click verticalItemPrefab(Clone)#1");
		WaitFor("InfoScene");
		Assert.Equal("Jade Room", Live<CVRInfoScene>().m_Title.text);
		Do("key escape");
		WaitFor("StartScene");
		Do("send CStartScene GoPOIScene 101");
		Assert.Equal("POIScene", Host.SceneName);
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void TheCarouselWrapsBothWaysMovesTheRedDotAndAdvancesByItself()
	{
		ToStartScreen();
		CStartScene start = Live<CStartScene>();
		Until(() => Player.Find(Centred()).GetComponent<CMuseum>().m_bLoaded);
		Transform red = Player.Find("redPointPrefab(Clone)").transform;
		// The red dot follows the centred item: it sits at 175 on the first item and at 250 after
		// wrapping back to the last, whose ID is 3. The three white dots sit 25 apart from 200.
		Assert.Equal(175, red.localPosition.x);

		Do("swipe " + Centred() + " 100");   // back from the first wraps to the last
		Assert.Equal("AR bronze mirror", start.m_MuseumLabel.text);
		Assert.Equal(3, Player.Find(Centred()).GetComponent<CMuseum>().m_nID);
		Assert.Equal(250, red.localPosition.x);
		Do("swipe " + Centred() + " -100");
		Do("swipe " + Centred() + " -10");   // a tap-sized move only centres
		Assert.Equal("Bronze Hall", start.m_MuseumLabel.text);
		Assert.Equal(175, red.localPosition.x);
		for (int i = 0; i < 3; i++)
			Assert.Equal(200 + 25 * i, Player.Find("whitePointPrefab(Clone)#" + i).transform.localPosition.x);

		// Left alone for 4.1 s, the carousel advances by one item, to ID 1.
		Do("wait 4.1");
		Assert.Equal("Garden Court panorama", start.m_MuseumLabel.text);
		Assert.Equal(1, Player.Find(Centred()).GetComponent<CMuseum>().m_nID);
	}

	[Fact]
	public void ATapOnTheCarouselActsByTheItemsType()
	{
		ToStartScreen();
		Do("click " + Centred());   // 1: the featured entry's info page
		WaitFor("InfoScene");
		Assert.Equal("Bronze Hall", Live<CVRInfoScene>().m_Title.text);
		Do("key escape");
		WaitFor("StartScene");
		Do("swipe " + Centred() + " -100");
		Do("swipe " + Centred() + " -100");
		Assert.Contains("OpenURL: " + baseUrl + "uploads/web/site.html", Do("click " + Centred()));   // 3: web address
		JsonDataRead.Instance.startItems[2].sContent = "https://museum.example/";
		Assert.Contains("OpenURL: https://museum.example/", Do("click " + Centred()));   // a secure one as it is
		Do("swipe " + Centred() + " -100");
		Do("click " + Centred());   // 4: AR buy page
		WaitFor("ARBuyScene");
		// The AR buy page opens with curARID set to 0 for this item.
		Assert.Equal(0, JsonDataRead.Instance.curARID);
	}

	[Fact]
	public void NavigationFadesRefusesTapsMeanwhileAndBackPopsTheStack()
	{
		ToStartScreen();
		Do("call CStartScene.GoVRMenuScene");
		// While the fade to VRMenu is still running, a second navigation call is refused.
		Assert.Contains("refused", Do("call CStartScene.GoVRMenuScene"));
		WaitFor("VRMenu");
		Until(() => Player.Find("itemPrefab(Clone)/m_Texture").GetComponent<UITexture>().mainTexture);
		Do("click itemPrefab(Clone)");
		WaitFor("InfoScene");
		ArrayList stack = CSceneManager.Instance.m_SceneList;
		// The stack holds the scenes below InfoScene in the order visited, and escapes walk back
		// through them. GoStartScene leaves this same ArrayList empty, so the list is cleared in
		// place rather than replaced.
		Assert.Equal(new object[] { "StartScene", "VRMenu" }, stack.ToArray());

		Do("call CVRInfoScene.OnVRLook");   // VRScene comes at once, without a fade
		Assert.Equal("VRScene", Host.SceneName);
		Do("wait 3", "key escape");
		WaitFor("InfoScene");
		Do("key escape");
		WaitFor("VRMenu");
		Do("call CVRMenu.GoStartScene");
		WaitFor("StartScene");
		Assert.Empty(stack);
		Assert.Equal(0, Host.Exceptions);
	}
}
