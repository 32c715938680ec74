// Shared test base: a fresh engine and fresh preferences for each test.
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
}
