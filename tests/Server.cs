using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>Tests that need the content server stand-in: one server for the whole run, a fresh device folder a test.</summary>
public abstract class ServerTest : EngineTest
{
	protected static readonly ContentServer.Server server = new ContentServer.Server(ContentServer.Server.DefaultContentDir);
	protected static readonly string baseUrl = server.Start(0);

	protected ServerTest()
	{
		JsonDataRead.BasePath = baseUrl;
		Host.DeviceFolder = Path.Combine(Path.GetTempPath(), "museum-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>Runs frames until the condition holds (network replies take real time).</summary>
	protected static void Until(Func<bool> condition, double seconds = 20)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			if (watch.Elapsed.TotalSeconds > seconds)
				throw new TimeoutException("condition not reached");
			Host.Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>Runs a coroutine of the app on JsonDataRead until it ends.</summary>
	protected static void Run(IEnumerator routine)
	{
		bool done = false;
		JsonDataRead.Instance.StartCoroutine(Then(routine, () => done = true));
		Until(() => done);
	}

	static IEnumerator Then(IEnumerator routine, Action after)
	{
		yield return JsonDataRead.Instance.StartCoroutine(routine);
		after();
	}
}
