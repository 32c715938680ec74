// Vlambeer.Sleep: time stands still for the frames asked and then runs at its old scale.
using UnityEngine;
using Xunit;

public class SleepTests : EngineTest {
	[Fact]
	public void SleepRestoresTheOldTimeScaleAndIgnoresCallsWhileFrozen() {
		Level.Make("vlambeer", Vector3.zero, typeof(Vlambeer)).SetActive(true);
		EngineHost.Run(0.1f);
		Time.timeScale = 0.5f;
		Vlambeer.Sleep(2);
		Vlambeer.Sleep(5);
		EngineHost.Frame();
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Frame();
		Assert.Equal(0.5f, Time.timeScale);
	}
}
