/*
 * Calls public members of the app's scripts directly instead of through the player. Each test
 * builds only the objects it needs, fills their fields before Unity's start-up callbacks run, then
 * steps frames through Host and checks the result. Loads from the shared content server go through
 * baseUrl and are awaited with Until, because replies take real time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ProgressBar;
using ProgressBar.Utils;
using UnityEngine;
using VR_AR;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Public calls that no script makes, each through its own code.</summary>
public class PublicCallsTests : ServerTest
{
	/// <summary>
	/// Counts Init calls, so a test can tell an instance the helper made from one it was only
	/// handed.
	/// </summary>
	public class Kept : MonoSingleton<Kept>
	{
		public int inits;
		public override void Init() { inits++; }
	}

	public class SceneKept : MonoSingletonScene<SceneKept> { }

	/// <summary>
	/// The object stays inactive while the component is added and set up. Awake and OnEnable
	/// therefore first run on SetActive(true), and by then they see the fields that set filled in.
	/// </summary>
	static T Make<T>(string name, Action<T> set) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void CloneStartDataCopiesOnlyAFinishedLoad()
	{
		JsonDataRead data = JsonDataRead.Instance;
		data.curStartItems = new START_INFO[] { new START_INFO { sTitle = "Hall" } };
		data.curVRHighItems = new VR_INFO[2];
		// While bLoadFinished is false the call copies nothing, so startItems stays null. Once the
		// flag is true, it copies into new arrays and resets the flag.
		data.cloneStartData();
		Assert.Null(data.startItems);
		data.bLoadFinished = true;
		data.cloneStartData();
		Assert.Equal("Hall", data.startItems[0].sTitle);
		Assert.NotSame(data.curStartItems, data.startItems);
		Assert.Equal(2, data.vrHighItems.Length);
		Assert.False(data.bLoadFinished);
	}

	[Fact]
	public void RadialBarMovesTowardItsValueClampsAndCompletesOnce()
	{
		int completed = 0;
		OnCompleteEvent onComplete = new OnCompleteEvent();
		onComplete.AddListener(() => completed++);
		// With ProgressSpeed 1 the fill moves about one whole bar a second: roughly half at 0.5 s
		// and full by 1.1 s.
		ProgressRadialBehaviour bar = Make<ProgressRadialBehaviour>("bar", b =>
		{
			b.gameObject.AddComponent<UITexture>();
			b.ProgressSpeed = 1;
			b.TriggerOnComplete = true;
			typeof(ProgressRadialBehaviour).GetField("OnCompleteMethods", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(b, onComplete);   // inspector wiring
		});
		UITexture fill = bar.GetComponent<UITexture>();
		Host.Frame();
		// 150 is above the range and is stored as 100. OnComplete fires only after the fill
		// reaches 1, a few frames later, and only once.
		bar.Value = 150;
		Assert.Equal(100, bar.Value);
		Host.Wait(0.5f);
		Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
		Assert.Equal(0, completed);
		Host.Wait(0.6f);
		Assert.Equal(1, fill.fillAmount);
		Host.Frames(3);
		Assert.Equal(1, completed);

		// Decrements clamp at zero: 100 − 30 = 70, then 70 − 90 becomes 0. Increments keep the
		// fraction: 25 + 10.4 fills to 0.354 even though Value reads 35.
		bar.DecrementValue(30);
		bar.DecrementValue(90);
		Assert.Equal(0, bar.Value);
		bar.IncrementValue(25);
		bar.IncrementValue(10.4f);
		Assert.Equal(35, bar.Value);
		Host.Wait(1.2f);
		Assert.Equal(0.354f, fill.fillAmount, 3);
		// SetFillerSize writes the fill directly and does not fire OnComplete again.
		bar.SetFillerSize(0.8f);
		Assert.Equal(0.8f, fill.fillAmount);
		Assert.Equal(1, completed);
	}

	[Fact]
	public void ProgressValueWorksInPercentAndFillerKeepsMinThenMax()
	{
		ProgressValue value = new ProgressValue(30, 120);
		// 30 of 120 normalises to 0.25. After Set(29.9) the percent is 29.9 / 120 × 100 = 24.917,
		// which the integer forms cut to 24 and 29.
		Assert.Equal(0.25f, value.Normalized);
		value.Set(29.9f);
		Assert.Equal(24.917f, value.PercentAsFloat, 3);
		Assert.Equal(24, value.PercentAsInt);
		Assert.Equal(29, value.AsInt);
		FillerProperty filler = new FillerProperty(10, 200);
		Assert.Equal((10f, 200f), (filler.MinWidth, filler.MaxWidth));
	}

	[Fact]
	public void PlayModelShowsTheBundlesMainAssetAndStopRemovesIt()
	{
		PlayModel play = new GameObject("anchor", typeof(PlayModel)).GetComponent<PlayModel>();
		// The bundle is fetched from the server, so the test waits for wwwModel to appear under
		// the anchor. Removal by StopPlay shows only after the next frame.
		play.StartPlay(baseUrl + "uploads/bundles/vase_01.u3d", "vase", 1);
		Until(() => GameObject.Find("wwwModel") != null);
		Transform model = GameObject.Find("wwwModel").transform;
		Assert.Same(play.transform, model.parent);
		Assert.NotNull(model.Find("lid"));
		play.StopPlay();
		Host.Frame();
		Assert.Null(GameObject.Find("wwwModel"));
	}

	[Fact]
	public void AndroidPluginCallsReachTheActivity()
	{
		List<string> log = new List<string>();
		// Host.Log is restored in finally, so a failed assertion cannot leave later tests logging
		// into this list.
		Action<string> before = Host.Log;
		Host.Log = log.Add;
		try
		{
			AndroidPluginManager plugin = AndroidPluginManager.GetInstance();
			Assert.Same(plugin, AndroidPluginManager.GetInstance());
			plugin.CallAndroid_Show();
			plugin.CallAndroid_Hide();
			plugin.CallAndroid_Video("film.mp4");
			plugin.CallAndroid_Internet("http://127.0.0.1/");
		}
		finally
		{
			Host.Log = before;
		}
		// Substring(25) cuts off the "android: currentActivity." prefix, which is 25 characters
		// long.
		Assert.Equal(new[] { "ShowStatusBar(True)", "ShowStatusBar(False)", "PlayVideo(film.mp4)", "PlayInternet(http://127.0.0.1/)" },
			log.FindAll(l => l.StartsWith("android: currentActivity.")).ConvertAll(l => l.Substring(25)));
	}

	[Fact]
	public void UIViewportFitsTheCameraBetweenTheMarkers()
	{
		// Orthographic size 568 makes the view 1136 units high. The markers span 320 by 568 units
		// around the centre, which the expected rect gives as half of each screen dimension
		// starting at 0.25. The expected size of 1 is half of fullSize.
		Camera source = Make<Camera>("ui", c => { c.orthographic = true; c.orthographicSize = 568; });   // one unit a pixel
		UIViewport viewport = Make<UIViewport>("viewport", v =>
		{
			v.sourceCamera = source;
			v.topLeft = new GameObject("tl").transform;
			v.topLeft.position = new Vector3(-160, 284, 1);
			v.bottomRight = new GameObject("br").transform;
			v.bottomRight.position = new Vector3(160, -284, 1);
			v.fullSize = 2;
		});
		Host.Frame();
		Camera camera = viewport.GetComponent<Camera>();
		Assert.Equal(new[] { 0.25f, 0.25f, 0.5f, 0.5f }, new[] { camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height }, new Near());
		Assert.Equal(1, camera.orthographicSize, 3);
	}

	/// <summary>
	/// Treats floats within 0.001 as equal. GetHashCode returns one value for every float, so
	/// floats that compare equal always share a hash.
	/// </summary>
	class Near : IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-3; }
		public int GetHashCode(float f) { return 0; }
	}

	[Fact]
	public void TouchObjectPinchZoomsTheCameraBetween70And120()
	{
		TouchObject touch = Make<TouchObject>("eye", t =>
		{
			t.gameObject.AddComponent<TouchController>();
			t.camera = t.gameObject.AddComponent<Camera>();
		});
		// Spreading the fingers ends at the 70 bound and closing them ends at 120. A small spread
		// starting from 120 lands at 100.
		Pinch(100, 300);
		Assert.Equal(70, touch.camera.fieldOfView);
		Pinch(300, 100);
		Assert.Equal(120, touch.camera.fieldOfView);
		Pinch(200, 220);
		Assert.Equal(100, touch.camera.fieldOfView, 3);
	}

	/// <summary>
	/// Moves two touches symmetrically about (320, 568) over six frames: one Began, then five
	/// Moved. For 100 to 300, the distance steps 100, 140, 180, 220, 260, 300.
	/// </summary>
	static void Pinch(float from, float to)
	{
		for (int i = 0; i <= 5; i++)
		{
			float d = from + (to - from) * i / 5;
			TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
			Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(320 - d / 2, 568), phase = phase },
				new Touch { fingerId = 1, position = new Vector2(320 + d / 2, 568), phase = phase });
			Host.Frame();
		}
	}

	[Fact]
	public void AClickOpensTheSampleWebViewOnTheNetworkManagersAddress()
	{
		GameObject prefabs = new GameObject("prefabs");
		// Inside the inactive parent the page template stays dormant. FindObjectsOfType also skips
		// it, so a single match means the second click added no page or view.
		prefabs.SetActive(false);
		SampleWebView page = new GameObject("page", typeof(SampleWebView)).GetComponent<SampleWebView>();
		page.transform.SetParent(prefabs.transform);
		string url = baseUrl + "uploads/web/site.html";
		new GameObject("NetworkManager(Clone)", typeof(WebSite)).GetComponent<WebSite>().curWebSiteUrl = url;
		Make<NewBehaviourScript>("clicker", n => n.webViewOrg1 = page);

		Host.SetMouse(Vector3.zero, true);
		Host.Frame();
		Until(() => Object.FindObjectOfType<WebViewObject>()?.Url != null);
		WebViewObject view = Object.FindObjectOfType<WebViewObject>();
		Assert.Equal(url, view.Url);
		Assert.True(view.Visible);
		Assert.Equal(85, view.MarginTop);
		Host.SetMouse(Vector3.zero, true);   // a second click keeps the one view
		Host.Frames(3);
		Assert.Single(Object.FindObjectsOfType<SampleWebView>());
		Assert.Single(Object.FindObjectsOfType<WebViewObject>());
	}

	[Fact]
	public void SingletonHelpersSetClearAndAccess()
	{
		Kept placed = new GameObject("placed", typeof(Kept)).GetComponent<Kept>();
		// SetInstance adopts an object without calling Init. AccessInstance on a cleared helper
		// makes a new instance and inits it once, and destroying the adopted object later leaves
		// that instance in place.
		Kept.SetInstance(placed);
		Assert.Same(placed, Kept.Instance);
		Assert.Equal(0, placed.inits);
		Kept.ClearInstance();
		Assert.False(Kept.IsInstance());
		Kept.AccessInstance();
		Kept made = Kept.Instance;
		Assert.NotSame(placed, made);
		Assert.Equal(1, made.inits);
		Object.Destroy(placed.gameObject);
		Host.Frame();
		Assert.Same(made, Kept.Instance);
		Assert.Same(Kept.CreateInstance().GetComponent<Kept>(), Kept.Instance);

		SceneKept.AccessInstance();
		Assert.True(SceneKept.IsInstance());
		Assert.Equal("1.0.0", VersionManager.Instance.GetCurVersion());
	}
}
