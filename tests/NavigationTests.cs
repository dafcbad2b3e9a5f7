/*
 * Tests CSceneManager's scene history and fades directly against the engine host, without the
 * player. Manager gives each test an empty m_SceneList on the shared singleton. The timings show
 * that a fade runs for about a second before the new scene is built and again before input
 * returns, and that VRScene is loaded without a fade.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class NavigationTests : EngineTest
{
	CSceneManager Manager()
	{
		CSceneManager manager = CSceneManager.Instance;
		manager.m_SceneList = new ArrayList();
		return manager;
	}

	[Fact]
	public void LoadSceneRecordsTheSceneFadesOutLoadsThenFadesIn()
	{
		CSceneManager manager = Manager();
		manager.LoadScene("VRMenu", "InfoScene");
		// LoadScene pushes the scene being left, not the one it goes to.
		Assert.Equal(new object[] { "VRMenu" }, manager.m_SceneList.ToArray());
		Assert.True(CameraFade.Instance.IsFade());
		Assert.False(CameraFade.Instance.IsEnableInput());

		Host.Wait(0.5f);
		Assert.Empty(built);
		Host.Wait(0.6f);
		Assert.Equal(new[] { "InfoScene" }, built);
		Assert.True(CameraFade.Instance.IsFade());

		Host.Wait(1.6f);
		Assert.False(CameraFade.Instance.IsFade());
		Assert.True(CameraFade.Instance.IsEnableInput());
	}

	[Fact]
	public void GoPrevScenePopsTheLastScene()
	{
		CSceneManager manager = Manager();
		manager.m_SceneList.Add("StartScene");
		manager.m_SceneList.Add("VRMenu");
		manager.GoPrevScene();
		Host.Wait(1.1f);
		Assert.Equal(new[] { "VRMenu" }, built);
		Assert.Equal(new object[] { "StartScene" }, manager.m_SceneList.ToArray());
	}

	[Fact]
	public void GoPrevSceneStopsAtWaitSceneAndDoesNothingOnAnEmptyStack()
	{
		CSceneManager manager = Manager();
		// Neither call does anything, with an empty stack or with WaitScene on top. No fade is
		// created at all.
		manager.GoPrevScene();
		manager.m_SceneList.Add("WaitScene");
		manager.GoPrevScene();
		Host.Wait(1.1f);
		Assert.Empty(built);
		Assert.Single(manager.m_SceneList);
		Assert.False(CameraFade.IsInstance());
	}

	[Fact]
	public void VRSceneLoadsWithoutFading()
	{
		CSceneManager manager = Manager();
		manager.LoadScene("InfoScene", "VRScene");
		// A single frame is enough for VRScene to be built.
		Host.Frame();
		Assert.Equal(new[] { "VRScene" }, built);
		Assert.False(CameraFade.Instance.IsFade());
	}
}
