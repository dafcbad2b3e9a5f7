using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine: no objects, no time, no pending loads.</summary>
public abstract class EngineTest
{
	protected readonly List<string> built = new List<string>();

	protected EngineTest()
	{
		Host.Reset();
		Host.SceneBuilder = name => built.Add(name);
	}
}
