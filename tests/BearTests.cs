// The bear: start, moves, deaths, super mode, rope and hints, driven through the level of
// example/Level.cs with axes and the contacts the collision system would report.
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own level through Begin and then drives it with EngineHost axes, contacts
/// and triggers. Begin replaces level, bear and body each time, so the helpers below only work
/// after it has run.
/// </summary>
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
		// The start tests pass 0 seconds here so their asserts see the state straight after
		// activation.
		level.Run(seconds);
	}

	/// <summary>
	/// The axis drops back to 0 after the run, so a later Run or Step sees it released and the
	/// press counts as a single tap.
	/// </summary>
	void Press(string axis, float seconds) {
		EngineHost.SetAxis(axis, 1);
		level.Run(seconds);
		EngineHost.SetAxis(axis, 0);
	}

	/// <summary>
	/// Gives the first box collider, in the order FindObjectsOfType yields them, whose object name
	/// starts with the prefix, or null when none does.
	/// </summary>
	GameObject Collider(string name) {
		foreach (BoxCollider2D box in Object.FindObjectsOfType(typeof(BoxCollider2D))) {
			if (box.name.StartsWith(name)) {
				return box.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Made after Begin, so it is activated here by hand. Tests use it as a hook target for the
	/// rope or, once renamed and tagged, as a projectile.
	/// </summary>
	static GameObject Wall(int layer) {
		GameObject wall = Level.Make("wall" + layer, new Vector3(40, 205, 0), typeof(BoxCollider2D));
		wall.layer = layer;
		wall.SetActive(true);
		return wall;
	}

	// Start
	[Fact]
	public void StartOutsideTheIntroHasTheTuningEveryPowerAndInput() {
		Begin(false, 0);
		// The drag value is checked again after SaiyanOff, which must restore exactly this figure.
		Assert.Equal(new[] { 0.165341f, 5.292333f, 19.77157f }, new[] { body.mass, body.drag, body.gravityScale });
		Assert.Equal(level.Bear.transform.position + new Vector3(0, 0, -5), level.Camera.transform.position);
		Assert.True(bear.inputallowed && bear.gotwhip && bear.gotboots && bear.gotflame && bear.gotlightning);
		Assert.Equal(30, Application.targetFrameRate);
	}

	[Fact]
	public void IntroFreezesAtTheStartOrResumesAboveTheHighestLitAltar() {
		// After a full second of intro the bear is still at its start point, kinematic, and has
		// neither input nor whip.
		Begin(true, 1);
		Assert.Equal(new Vector3(32.46762f, 201.8415f, 0), level.Bear.transform.position);
		Assert.True(body.isKinematic);
		Assert.False(bear.inputallowed || bear.gotwhip);

		// Altars have indices 1, 3 and 4, and prefs light 1 and 3. The highest lit is index 3,
		// which is the altar made at i = 1, at (10, 110), so the bear resumes 0.3 above it at (10,
		// 110.3).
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
		// The power and whip objects go in as extras so that resuming can remove them. After one
		// step both compare equal to null.
		Begin(true, 0, shrines, power, whip);
		Assert.Equal(new Vector3(10, 110.3f, 0), level.Bear.transform.position);
		Assert.True(bear.inputallowed && bear.gotwhip && bear.gotboots && bear.gotflame && bear.gotlightning);
		Claire claire = level.Claire.GetComponent<Claire>();
		Assert.Equal(new[] { 8, 2 }, new[] { claire.textsequence, claire.state });
		Assert.Equal(new Vector3(-5.102015f, 200.6951f, 0), level.Claire.transform.position);
		level.Step();
		Assert.True(power == null && whip == null);
	}

	// Moves
	[Fact]
	public void BearWalksWithFootstepsAndBreadcrumbsAndJumps() {
		Begin();
		EngineHost.SetAxis("Horizontal", 1);
		level.Run(0.6f);
		// After 0.6 s with Horizontal held, the bear must be past x = 31, faster than 5 to the
		// right, and facing right.
		Assert.True(level.Bear.transform.position.x > 31 && body.velocity.x > 5 && bear.rightface);
		Assert.Contains(level.Bear.GetComponent<SpriteRenderer>().sprite, bear.walking);
		Assert.NotEmpty(level.Bear.audio.played);
		// Exactly four breadcrumbs, named in order Zbread0 to Zbread3.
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
		// In round 0, A is let go after two frames, and in round 1 it is held for all 20 frames.
		// The held jump must peak more than 0.5 higher.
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

		// A second press made soon after the first, before the apex, gives no air jump (nothing
		// emitted). After 0.2 s more, a third press emits 5 lightning particles and lifts the bear
		// again.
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
		// Lightning is taken away so that the upward speed checked after the wall contact cannot
		// come from an air jump.
		bear.gotlightning = false;
		EngineHost.SetAxis("Horizontal", 1);
		Press("A", 0.05f);
		GameObject wall = Collider("CV");
		// The normal (-1, 0) points back at the bear, which is running right into the wall, and
		// the contact point is the bear's own position.
		EngineHost.Collide(level.Bear, wall, "Enter", new Vector2(-1, 0), level.Bear.transform.position);
		Assert.True(bear.ice.particleSystem.enableEmission);
		Assert.NotEmpty(bear.ice.audio.played);
		level.Run(0.3f);
		Assert.True(body.velocity.y > 15 && body.velocity.x > 0);
		EngineHost.SetAxis("Horizontal", 0);
		// With Horizontal released, a jump off the held wall must send the bear away from it, to
		// the left, while still rising.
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
		// The dive turns the bear to face left, plays its sound once, and drives it down-left at
		// more than 15 and 40 units.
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
		// A watered jump must exceed 45 upward, against more than 20 for the dry jump in the
		// walking test.
		Assert.True(body.velocity.y > 45);
		level.Run(1);
		bear.invert = true;
		// With invert set, pushing Horizontal to +1 must move the bear left and turn it to face
		// left.
		Press("Horizontal", 0.3f);
		Assert.True(body.velocity.x < -5 && !bear.rightface);
	}

	// Deaths
	bool Shown() {
		// Reads RudeBear's non-public displaytext field by reflection, to time when the death text
		// appears.
		return (bool)typeof(RudeBear).GetField("displaytext", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bear);
	}

	[Fact]
	public void SpikesKillTheBearWhoTipsOver() {
		Begin();
		EngineHost.Trigger(level.Bear, Collider("SU"), "Enter");
		// Spikes slow time to 0.75 at the moment of death.
		Assert.Equal(0.75f, Time.timeScale);
		Assert.True(bear.deadsies && !bear.inputallowed && bear.blood.particleSystem.enableEmission);
		level.Run(0.3f);
		// The death text is still hidden 0.3 s after death and shown by 0.7 s.
		Assert.False(Shown());
		level.Run(0.4f);
		Assert.True(Shown() && bear.blood.particleSystem.emitted > 0);
		// The body has tipped over, so its Z angle lies between 20 and 90 degrees.
		Assert.InRange(level.Bear.transform.eulerAngles.z, 20, 90);
	}

	[Fact]
	public void TheFirstDeathAloneCountsAndASquishNarrows() {
		for (int fried = 1; fried >= 0; fried--) {
			GameObject[] crushers = new GameObject[2];
			for (int i = 0; i < 2; i++) {
				crushers[i] = Level.Make("Crusher", Vector3.zero, typeof(BoxCollider2D), typeof(WallCrusher));
				crushers[i].GetComponent<WallCrusher>().goright = i == 1;
			}
			GameObject laser = Level.Make("Laser", new Vector3(33, 79.5f * Snap.scale + 0.1f, 0), typeof(Rigidbody2D), typeof(SpinningDeathLaser));
			laser.rigidbody2D.isKinematic = true;
			Level.Child(laser, "1", new Vector3(-1, 0, 0), typeof(LineRenderer));
			// In the fried round the laser is among the extras and has already killed the bear
			// within 0.4 s. In the other round crushers[1] is passed a second time, so no laser
			// exists.
			Begin(false, 0.4f, crushers[0], crushers[1], fried == 1 ? laser : crushers[1]);
			Assert.Equal(fried == 1, bear.deadsies);
			for (int i = 0; i < 2; i++) {
				// The crushers press from both sides, with normals (1, 0) and (-1, 0).
				EngineHost.Collide(level.Bear, crushers[i], "Stay", new Vector2(1 - 2 * i, 0), Vector2.zero);
			}
			EngineHost.Trigger(level.Bear, Collider("SU"), "Enter");
			// Only a first death slows time. An already dead bear keeps a time scale above 0.9,
			// while a fresh spike death gives 0.75, above 0.7.
			Assert.True(bear.deadsies && Time.timeScale > (fried == 1 ? 0.9f : 0.7f));
			level.Run(0.2f);
			// Squished while alive, the bear narrows (scale x changes). Already fried, it keeps
			// scale 1.
			Assert.Equal(fried == 1, level.Bear.transform.localScale.x == 1);
			for (int i = 0; i < 2; i++) {
				EngineHost.Collide(level.Bear, crushers[i], "Exit", Vector2.zero, Vector2.zero);
			}
			EngineHost.Reset();
		}
	}

	// Super mode
	[Fact]
	public void SuperModeStartsAtTheApexAndEndsThroughSetup() {
		Begin();
		bear.superinputallowed = true;
		Press("A", 0.05f);
		float before = body.velocity.y;
		// At most 50 steps are taken. The variable before holds the vertical speed one step ahead
		// of super mode, so the assert below shows that switching on gave a lift.
		for (int step = 0; step < 50 && !bear.super.renderer.enabled; step++) {
			before = body.velocity.y;
			level.Step();
		}
		Assert.True(body.velocity.y > before);
		level.Run(0.4f);
		Camerapan pan = level.Camera.GetComponent<Camerapan>();
		// In super mode, drag is 3, light1 particles live 0.5 s, and the camera's mod is 2.
		Assert.Equal(new[] { 3f, 0.5f, 2f }, new[] { body.drag, bear.light1.particleSystem.startLifetime, pan.mod });
		// Lifted once, the bear comes down again.
		Assert.True(!bear.inputallowed && bear.light2.particleSystem.enableEmission && body.velocity.y <= 0);
		Assert.True(bear.super.renderer.enabled && !level.Bear.renderer.enabled);
		bear.SaiyanOff();
		Assert.True(bear.inputallowed && !bear.super.renderer.enabled && level.Bear.renderer.enabled);
		// SaiyanOff must undo every one of these, including the start tuning's drag.
		Assert.True(pan.mod == 1 && !bear.light1.particleSystem.enableEmission && body.drag == 5.292333f);
	}

	[Fact]
	public void InSuperModeAProjectileCostsOneOfFiveHitPoints() {
		Begin();
		bear.superinputallowed = true;
		Press("A", 0.05f);
		level.Run(0.4f);
		GameObject shot = Wall(0);
		shot.name = "Projectile";
		shot.tag = "Death";
		// Before each of the five hits the bear is still alive, and it dies only after the fifth.
		for (int hit = 1; hit <= 5; hit++) {
			Assert.False(bear.deadsies);
			EngineHost.Collide(level.Bear, shot, "Enter", Vector2.up, Vector2.zero);
			level.Step();
		}
		Assert.True(bear.deadsies);
		// When super mode ends through death, light1's lifetime is down to 0 (checked to three
		// decimals).
		Assert.Equal(0, bear.light1.particleSystem.startLifetime, 3);
	}

	// Rope
	[Fact]
	public void RopeFiresTowardTheMouseGrowsHooksAndReelsIn() {
		Begin();
		Rope rope = level.Rope.GetComponent<Rope>();
		Input.mousePosition = new Vector3(1280, 720, 0);
		Press("fire", 0.03f);
		GameObject head = rope.ropes[0];
		Vector3 way = (head.transform.position - bear.Hotspot.transform.position).normalized;
		Assert.True(bear.ropestate == 2 && way.x > 0.8f && way.y > 0.4f);
		// The head's Z angle must match the firing direction in degrees, compared to whole
		// degrees.
		Assert.Equal(Mathf.Atan2(way.y, way.x) * Mathf.Rad2Deg, head.transform.rotation.eulerAngles.z, 0);
		GameObject blade = head.transform.GetChild(0).GetComponent<Sword>().spriteything;
		Assert.True(blade.renderer.enabled && blade.audio.isPlaying);
		level.Run(0.1f);
		EngineHost.Trigger(bear.Hotspot, head, "Enter");
		for (int i = 0; i < 30; i++) {
			// Each Exit of the hotspot from the last piece is given the chance to add one more
			// piece. Thirty calls are more than the rope will take.
			EngineHost.Trigger(bear.Hotspot, rope.ropes[rope.ropes.Count - 1], "Exit");
		}
		// One piece short of maxcount (26) the rope stops, the bear sprung to its tail.
		Assert.Equal(25, rope.ropes.Count);
		// Each piece hangs on a hinge from the one before it: piece 10 on piece 9.
		Assert.Equal(rope.ropes[9].rigidbody2D, rope.ropes[10].GetComponent<HingeJoint2D>().connectedBody);
		SpringJoint2D spring = level.Bear.GetComponent<SpringJoint2D>();
		Assert.True(spring.enabled && spring.connectedBody == rope.ropes[24].rigidbody2D);
		Vector3[] line = level.Rope.GetComponent<LineRenderer>().positions;
		Assert.Equal(rope.ropes[3].transform.position, line[6]);
		// The line takes two points per piece plus the hotspot, so 25 pieces give 51 points. Piece
		// i sits at index 2i, for example piece 3 at index 6, and index 50 is the hotspot.
		Assert.True(line.Length == 51 && line[50] == bear.Hotspot.transform.position);
		// A wall on layer 0 hooks the head, which turns kinematic.
		EngineHost.Collide(head, Wall(0), "Enter", Vector2.right * -1, head.transform.position);
		head.rigidbody2D.velocity = Vector2.zero;
		Assert.True(head.rigidbody2D.isKinematic);
		Press("reel", 0.03f);
		// Reeling a hooked rope moves to state 3.
		Assert.Equal(3, bear.ropestate);
		// The spring pulls the bear in; the stand-in simulates no joints.
		level.Bear.transform.position = head.transform.position - Vector3.up;
		level.Step();
		// Once the bear is within a unit of the head, the reel ends: state 1 and the spring off.
		Assert.True(bear.ropestate == 1 && !spring.enabled);
	}

	[Fact]
	public void RopeLetsGoOnFireOrJumpAndHooksOnlyOutsideLayers11To14() {
		Begin();
		Rope rope = level.Rope.GetComponent<Rope>();
		Press("fire", 0.03f);
		GameObject head = rope.ropes[0];
		// Contacts with walls on layers 11, 13 and 14 must not hook, so reeling leaves the rope in
		// state 2 with a head that is not kinematic.
		foreach (int layer in new[] { 11, 13, 14 }) {
			EngineHost.Collide(head, Wall(layer), "Enter", Vector2.right * -1, Vector2.zero);
		}
		Press("reel", 0.03f);
		Assert.True(bear.ropestate == 2 && !head.rigidbody2D.isKinematic);
		Press("fire", 0.03f);
		// Firing while the rope is out lets go, which is state 1.
		Assert.Equal(1, bear.ropestate);
		level.Step();
		Press("fire", 0.03f);
		// Firing again launches a new rope: the old head is destroyed and only one piece exists.
		Assert.True(bear.ropestate == 2 && head == null && rope.ropes.Count == 1);
		Press("A", 0.03f);
		// A jump also lets go of the rope.
		Assert.Equal(1, bear.ropestate);
	}

	[Fact]
	public void BladeHitsABaddyAndWithWTheOneUnderABigEye() {
		// With preference W set before the level wakes, the rope uses its Winrar material.
		PlayerPrefs.SetInt("W", 1);
		GameObject egg = Level.Make("Egg", Vector3.zero, typeof(SpriteRenderer), typeof(EasterEgg));
		egg.GetComponent<EasterEgg>().conditions = new GameObject[0];
		GameObject eye = Level.Make("Eye", Vector3.zero, typeof(BoxCollider2D), typeof(BigEye));
		GameObject[] baddies = { Level.Make("Baddy", Vector3.zero, typeof(BoxCollider2D), typeof(Baddy)), Level.Child(eye, "Baddy", Vector3.zero, typeof(Baddy)) };
		foreach (GameObject baddy in baddies) {
			baddy.GetComponent<Baddy>().maxhp = 1;
			// One hit point and an explosion prefab let one blade contact destroy a baddy.
			baddy.GetComponent<Baddy>().explosion = EngineHost.Prefab(new GameObject("Boom"));
		}
		Begin(false, 0.4f, egg, eye, baddies[0]);
		Rope rope = level.Rope.GetComponent<Rope>();
		Assert.Same(rope.Winrar, level.Rope.renderer.sharedMaterial);
		Press("fire", 0.03f);
		GameObject sword = rope.ropes[0].transform.GetChild(0).gameObject;
		EngineHost.Trigger(sword, baddies[0], "Enter");
		EngineHost.Trigger(sword, eye, "Enter");
		level.Step();
		// The baddy hit directly dies, and so does the one made as the eye's child, which the
		// blade only reached through the eye.
		Assert.True(baddies[0] == null && baddies[1] == null);
	}

	// Hints
	[Fact]
	public void HintsAreTypedAndChainAsTheStepsSay() {
		Begin();
		TextMesh text = bear.rudetext.GetComponent<TextMesh>();
		bear.textsequence = 0;
		level.Run(0.3f);
		Assert.InRange(text.text.Length, 5, 15);
		// xUnit's StartsWith takes the expected start first, so this checks that the typed text is
		// a prefix of the full line.
		Assert.StartsWith(text.text, "It smells of death in here!");
		level.Run(2.4f);
		Assert.Equal(3, bear.textsequence);
		level.Run(3);
		// After three more seconds the chain has moved on: the full later line stands typed, the
		// step is 4, and the text is hidden.
		Assert.Equal("I can burn corpses away! Just aim and click!", text.text);
		Assert.True(bear.textsequence == 4 && !bear.rudetext.renderer.enabled);
	}

	[Fact]
	public void Steps18And27RunOnceAnd15FreesAHeldFairy() {
		GameObject crypt = Level.Make("Crypt", Vector3.zero, typeof(Firsttrigger));
		Firsttrigger first = crypt.GetComponent<Firsttrigger>();
		first.Crypttext = Level.Child(crypt, "Text", Vector3.zero, typeof(TextMesh), typeof(Renderer));
		Begin(false, 0.4f, crypt);
		// On the first visit, step 18 goes to 19 and step 27 goes to 28, with the text shown.
		// Visiting either again sends the step to 24 with the text hidden.
		int[] steps = { 18, 27, 18, 27 }, next = { 19, 28, 24, 24 };
		for (int i = 0; i < 4; i++) {
			bear.textsequence = steps[i];
			level.Run(0.1f);
			Assert.Equal(next[i], bear.textsequence);
			Assert.Equal(i < 2, bear.rudetext.renderer.enabled);
		}
		Fairy fairy = level.Fairy.GetComponent<Fairy>();
		fairy.start = true;
		bear.textsequence = 15;
		level.Step();
		// Step 15 clears the fairy's start flag, sets the crypt trigger's sequence to 12, and
		// moves the bear's step to 16.
		Assert.True(!fairy.start && first.textsequence == 12 && bear.textsequence == 16);
	}
}
