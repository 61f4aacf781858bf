using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine: no objects, time 0, nothing saved.</summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		if (!Host.Assemblies.Contains(typeof(CmpBaseScene).Assembly)) Host.Assemblies.Add(typeof(CmpBaseScene).Assembly);
		Host.Reset();
	}

	/// <summary>Loads a scene as the Player does and runs its first second.</summary>
	protected static T LoadScene<T>(string scene, Action<T> sceneData = null) where T : MonoBehaviour
	{
		if (sceneData != null) Host.SceneData[scene] = s => sceneData((T)s);
		Host.LoadSceneNow(scene);
		return (T)Host.SceneScript;
	}

	public virtual void Dispose()
	{
		Host.Reset();
	}
}
