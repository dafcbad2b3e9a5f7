using System;
using UnityEngine;
using Xunit;

/// <summary>Tests that drive the app through the player, as a user does, against the content server stand-in.</summary>
public abstract class PlayerTest : ServerTest
{
	protected Player player;

	protected void Launch()
	{
		player = new Player(baseUrl, Host.DeviceFolder, "test-device");
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	protected string Do(params string[] commands)
	{
		string printed = "";
		foreach (string command in commands)
			printed += player.Run(command);
		return printed;
	}

	/// <summary>Runs frames until the scene is loaded and its fade-in has ended.</summary>
	protected void WaitFor(string scene)
	{
		Until(() => Host.SceneName == scene);
		Until(() => !CameraFade.IsInstance() || !CameraFade.Instance.IsFade() || Host.SceneName == "VRScene");
		Host.Frames(2);
	}

	/// <summary>From a first launch to the start screen: intro pages, version check and loads, splash.</summary>
	protected void ToStartScreen()
	{
		Launch();
		FromIntroToStartScreen();
	}

	protected void FromIntroToStartScreen()
	{
		Do("call FirstScene.GoIn");
		Until(() => Host.SceneName == "SplashScene");
		Until(() => JsonDataRead.Instance.bLoadVRData);
		WaitFor("SplashScene");
		Do("call CSplashScene.OnStart");
		WaitFor("StartScene");
	}

	protected static T Live<T>() where T : Component
	{
		return (T)Player.Live(typeof(T).Name);
	}
}
