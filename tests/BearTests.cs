// The bear (J4-J9): start, moves, deaths, super mode, rope and hints, driven through the level of
// example/Level.cs with axes and the contacts the collision system would report.
using System.Reflection;
using UnityEngine;
using Xunit;

public class BearTests : EngineTest {
	Level level;
	RudeBear bear;
	Rigidbody2D body;

	/// <summary>The level woken with extras before the bear, then run for the seconds given.</summary>
	void Begin(bool intro = false, float seconds = 0.4f, params GameObject[] extras) {
		level = new Level(intro);
		level.Activate(extras);
		bear = level.Bear.GetComponent<RudeBear>();
		body = level.Bear.rigidbody2D;
		level.Run(seconds);
	}

	void Press(string axis, float seconds) {
		EngineHost.SetAxis(axis, 1);
		level.Run(seconds);
		EngineHost.SetAxis(axis, 0);
	}

	GameObject Collider(string name) {
		foreach (BoxCollider2D box in Object.FindObjectsOfType(typeof(BoxCollider2D))) {
			if (box.name.StartsWith(name)) {
				return box.gameObject;
			}
		}
		return null;
	}

	static GameObject Wall(int layer) {
		GameObject wall = Level.Make("wall" + layer, new Vector3(40, 205, 0), typeof(BoxCollider2D));
		wall.layer = layer;
		wall.SetActive(true);
		return wall;
	}

	// J4
	[Fact]
	public void StartOutsideTheIntroHasTheTuningEveryPowerAndInput() {
		Begin(false, 0);
		Assert.Equal(new[] { 0.165341f, 5.292333f, 19.77157f }, new[] { body.mass, body.drag, body.gravityScale });
		Assert.Equal(level.Bear.transform.position + new Vector3(0, 0, -5), level.Camera.transform.position);
		Assert.True(bear.inputallowed && bear.gotwhip && bear.gotboots && bear.gotflame && bear.gotlightning);
		Assert.Equal(30, Application.targetFrameRate);
	}

	[Fact]
	public void IntroFreezesAtTheStartOrResumesAboveTheHighestLitAltar() {
		Begin(true, 1);
		Assert.Equal(new Vector3(32.46762f, 201.8415f, 0), level.Bear.transform.position);
		Assert.True(body.isKinematic);
		Assert.False(bear.inputallowed || bear.gotwhip);

		EngineHost.Reset();
		PlayerPrefs.SetInt("1", 1);
		PlayerPrefs.SetInt("3", 1);
		GameObject shrines = Level.Make("Shrines", Vector3.zero, typeof(SpriteRenderer));
		int[] indices = { 1, 3, 4 };
		for (int i = 0; i < 3; i++) {
			Level.Child(shrines, "Altar", new Vector3(10 * i, 100 + 10 * i, 0), typeof(Altar)).GetComponent<Altar>().index = indices[i];
		}
		GameObject power = Level.Make("power", Vector3.zero, typeof(BoxCollider2D), typeof(Powerup));
		GameObject whip = Level.Make("whip", Vector3.zero, typeof(LineRenderer), typeof(GermanWhip));
		Level.Child(whip, "axe", Vector3.zero, typeof(SpriteRenderer));
		Begin(true, 0, shrines, power, whip);
		Assert.Equal(new Vector3(10, 110.3f, 0), level.Bear.transform.position);
		Assert.True(bear.inputallowed && bear.gotwhip && bear.gotboots && bear.gotflame && bear.gotlightning);
		Claire claire = level.Claire.GetComponent<Claire>();
		Assert.Equal(new[] { 8, 2 }, new[] { claire.textsequence, claire.state });
		Assert.Equal(new Vector3(-5.102015f, 200.6951f, 0), level.Claire.transform.position);
		level.Step();
		Assert.True(power == null && whip == null);
	}

	// J5
	[Fact]
	public void BearWalksWithFootstepsAndBreadcrumbsAndJumps() {
		Begin();
		EngineHost.SetAxis("Horizontal", 1);
		level.Run(0.6f);
		Assert.True(level.Bear.transform.position.x > 31 && body.velocity.x > 5 && bear.rightface);
		Assert.Contains(level.Bear.GetComponent<SpriteRenderer>().sprite, bear.walking);
		Assert.NotEmpty(level.Bear.audio.played);
		Assert.Equal(4, bear.Breadcrumbs.Count);
		for (int i = 0; i < 4; i++) {
			Assert.Equal("Zbread" + i, bear.Breadcrumbs[i].name);
		}
		Press("A", 0.05f);
		Assert.True(body.velocity.y > 20);
	}

	[Fact]
	public void HeldJumpIsBoostedUpToTheApexWhereTheAirJumpOpens() {
		float[] peaks = new float[2];
		for (int held = 0; held < 2; held++) {
			Begin();
			for (int frame = 0; frame < 20; frame++) {
				EngineHost.SetAxis("A", held == 1 || frame < 2 ? 1 : 0);
				level.Step();
				peaks[held] = Mathf.Max(peaks[held], level.Bear.transform.position.y);
			}
			EngineHost.SetAxis("A", 0);
			EngineHost.Reset();
		}
		Assert.True(peaks[1] > peaks[0] + 0.5f, peaks[0] + " " + peaks[1]);

		Begin();
		Press("A", 0.05f);
		level.Step();
		Press("A", 0.05f);
		Assert.True(body.velocity.y > 0);
		Assert.Equal(0, bear.lightning.particleSystem.emitted);
		level.Run(0.2f);
		Press("A", 0.05f);
		Assert.Equal(5, bear.lightning.particleSystem.emitted);
		Assert.True(body.velocity.y > 20);
	}

	[Fact]
	public void BootsHoldAndClimbAWallThatAJumpLeaves() {
		Begin();
		bear.gotlightning = false;
		EngineHost.SetAxis("Horizontal", 1);
		Press("A", 0.05f);
		GameObject wall = Collider("CV");
		EngineHost.Collide(level.Bear, wall, "Enter", new Vector2(-1, 0), level.Bear.transform.position);
		Assert.True(bear.ice.particleSystem.enableEmission);
		Assert.NotEmpty(bear.ice.audio.played);
		level.Run(0.3f);
		Assert.True(body.velocity.y > 15 && body.velocity.x > 0);
		EngineHost.SetAxis("Horizontal", 0);
		Press("A", 0.05f);
		Assert.True(body.velocity.x < 0 && body.velocity.y > 10);
	}

	[Fact]
	public void DiveWithFlameLastsUntilAnyContact() {
		Begin();
		Press("A", 0.05f);
		level.Run(0.1f);
		EngineHost.SetAxis("Horizontal", -1);
		Press("dive", 0.03f);
		Assert.True(bear.fire.particleSystem.enableEmission && !bear.rightface);
		Assert.Single(bear.fire.audio.played);
		Assert.True(body.velocity.x < -15 && body.velocity.y < -40);
		level.Run(0.3f);
		Assert.False(bear.fire.particleSystem.enableEmission);
		Assert.True(body.velocity.y > -1);
	}

	[Fact]
	public void WaterJumpsTwiceAsHighAndInvertFlipsTheSteering() {
		Begin();
		bear.watered = true;
		Press("A", 0.05f);
		Assert.True(body.velocity.y > 45);
		level.Run(1);
		bear.invert = true;
		Press("Horizontal", 0.3f);
		Assert.True(body.velocity.x < -5 && !bear.rightface);
	}
}
