using UnityEngine;
using Xunit;

public class SmokeTests : EngineTest {
	[Fact]
	public void Runs() {
		GameObject go = Make("v", Vector3.zero, typeof(Vlambeer));
		go.SetActive(true);
		EngineHost.Frame();
		Vlambeer.Sleep(3);
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Run(0.1f);
		Assert.Equal(1f, Time.timeScale);
	}
}
