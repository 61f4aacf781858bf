using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine: no objects, time 0, nothing saved, and the server's player at the seed.</summary>
public abstract class GameTest : IDisposable
{
	/// <summary>The server stand-in of this test process, on a free loopback port that API.Connector points at.</summary>
	protected static readonly GameServer.GameServer Server = StartServer();

	private static GameServer.GameServer StartServer()
	{
		// Port 0 lets the OS choose a free port. It is released at once so the server can bind it.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		API.Connector.ServerUrl = "http://127.0.0.1:" + port + "/";
		return GameServer.GameServer.Start(API.Connector.ServerUrl);
	}

	protected GameTest()
	{
		// The host keeps its assembly list across tests, so the game assembly is added only once.
		if (!Host.Assemblies.Contains(typeof(CmpBaseScene).Assembly)) Host.Assemblies.Add(typeof(CmpBaseScene).Assembly);
		// The host is reset before the scene data and the server state, so every test starts from
		// the seed.
		Host.Reset();
		Program.SetSceneData();
		Server.ResetState();
	}

	/// <summary>Loads a scene as the Player does and runs its first second.</summary>
	protected static T LoadScene<T>(string scene, Action<T> sceneData = null) where T : MonoBehaviour
	{
		// Registered before the load so the scene sees its data while loading.
		if (sceneData != null) Host.SceneData[scene] = s => sceneData((T)s);
		Host.LoadSceneNow(scene);
		return (T)Host.SceneScript;
	}

	/// <summary>Runs _act with the server unreachable: from the start, or from the answer to the endpoint _after on. Then it is back.</summary>
	protected static T WithServerDown<T>(string _after, Func<T> _act)
	{
		string url = API.Connector.ServerUrl;
		Action<string> output = Debug.Output;
		if (_after == null) API.Connector.ServerUrl = url + "down/";
		// Output is wrapped, not replaced: lines still reach the previous sink. The first API log
		// line for _after cuts the server off for every later call.
		Debug.Output = line => { output(line); if (line.StartsWith("[Log] API " + _after + " ")) API.Connector.ServerUrl = url + "down/"; };
		try
		{
			return _act();
		}
		finally
		{
			// Restored even if _act throws, so the server is never left down for the next test.
			Debug.Output = output;
			API.Connector.ServerUrl = url;
		}
	}

	public virtual void Dispose()
	{
		Host.Reset();
	}
}
