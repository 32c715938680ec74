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
}
