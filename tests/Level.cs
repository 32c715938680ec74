// Shared test helper: a fresh engine, fresh preferences and small scene-building shortcuts.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable {
	protected EngineTest() {
		EngineHost.Reset();
		EngineHost.echo = false;
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
		// Web requests go to a closed loopback port unless a test starts the stand-in server.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
	}

	public void Dispose() {
		File.Delete(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"));
	}

	/// <summary>An inactive object with components of the given types, under parent if any.</summary>
	protected static GameObject Make(string name, Vector3 position, params Type[] components) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}
}
