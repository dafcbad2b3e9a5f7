/*
 * Checks the two singleton bases. MonoSingleton creates one instance on first access, inits it
 * once, names its object after the nested type and keeps it across a scene load until
 * DestroyInstance. MonoSingletonScene adopts an object already in the scene, then is replaced with
 * a freshly initialised one after a load.
 */
using UnityEngine;
using Xunit;

public class SingletonTests : EngineTest
{
	public class Counted : MonoSingleton<Counted>
	{
		public int inits;
		public override void Init() { inits++; }
	}

	public class SceneCounted : MonoSingletonScene<SceneCounted>
	{
		public int inits;
		public override void Init() { inits++; }
	}

	[Fact]
	public void MonoSingletonMakesOneKeptInstanceAndInitsItOnce()
	{
		Counted first = Counted.Instance;
		Assert.Same(first, Counted.Instance);
		Assert.Equal(1, first.inits);
		// The plus sign is how a nested type's full name reads.
		Assert.Equal("_Singleton_SingletonTests+Counted", first.gameObject.name);

		Host.LoadScene("Next");
		Assert.Same(first, Counted.Instance);

		Counted.DestroyInstance();
		Assert.False(Counted.IsInstance());
		Assert.NotSame(first, Counted.Instance);
	}

	[Fact]
	public void MonoSingletonSceneFindsTheSceneObjectFirstAndGoesWithTheScene()
	{
		SceneCounted placed = new GameObject("placed", typeof(SceneCounted)).GetComponent<SceneCounted>();
		Assert.Same(placed, SceneCounted.Instance);
		Assert.Same(placed, SceneCounted.Instance);
		Assert.Equal(1, placed.inits);

		Host.LoadScene("Next");
		SceneCounted made = SceneCounted.Instance;
		Assert.NotSame(placed, made);
		Assert.Equal("_SingletonScene_SingletonTests+SceneCounted", made.gameObject.name);
		Assert.Equal(1, made.inits);
	}
}
