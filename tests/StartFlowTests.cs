/*
 * Drives launches through the player: the intro pages, the marker file that sends a later launch
 * straight to WaitScene, and the update dialog raised when the server reports a newer version.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartFlowTests : PlayerTest
{
	[Fact]
	public void FirstLaunchShowsTheIntroThenReachesTheStartScreen()
	{
		Launch();
		Assert.Equal("FirstScene", Host.SceneName);
		Assert.Contains("redPoint @(-45,", player.Show());
		// Swiping the intro pages by −100 moves the red page dot from −45 to 0.
		Do("swipe pages0 -100");
		Assert.Contains("redPoint @(0,", player.Show());

		FromIntroToStartScreen();
		Assert.Contains("m_MuseumLabel @(0,200) \"Bronze Hall\"", player.Show());
		Assert.Equal(0, Host.Exceptions);
	}

	[Fact]
	public void ALaterLaunchSkipsTheIntro()
	{
		Launch();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "firstin")));
		Launch();
		Host.Frame();
		Assert.Equal("WaitScene", Host.SceneName);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ANewerVersionShowsTheDialog(bool forced)
	{
		// The server is shared by the whole run, so finally restores both versions before any
		// assertion can fail.
		server.Content["version"]["latest"] = "2.0.0";
		if (forced)
			server.Content["version"]["minimum"] = "2.0.0";
		try
		{
			Launch();
			Do("call FirstScene.GoIn");
			Until(() => Player.Find("downloadPanel") != null);
		}
		finally
		{
			server.Content["version"]["latest"] = "1.0.0";
			server.Content["version"]["minimum"] = "1.0.0";
		}
		Assert.Equal("A new version of the guide is available.", Player.Find("dialogTitle").GetComponent<UILabel>().text);
		CWaitScene wait = Live<CWaitScene>();
		// A forced update hides Cancel and moves Download to downloadPos.
		Assert.Equal(!forced, wait.cancelBtn.activeSelf);
		Assert.Equal(forced, wait.downloadBtn.transform.localPosition == wait.downloadPos.localPosition);
		Assert.Contains("OpenURL: " + baseUrl + "uploads/web/site.html#download", Do("call CWaitScene.OnBtnDownload"));

		if (!forced)
		{
			Do("call CWaitScene.OnBtnCancel");
			Assert.Null(Player.Find("downloadPanel"));
			Until(() => Host.SceneName == "SplashScene");
		}
	}
}
