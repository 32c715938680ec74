// Health, damage, enemies and the wizard beside the bear.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

// The level of example/Level.cs with what a test puts beside the bear.
public abstract class SceneTest : EngineTest {
	protected readonly Level level;
	/// <summary>
	/// The bear's start position, from which every offset given to Put is measured.
	/// </summary>
	protected readonly Vector3 at;
	/// <summary>
	/// Objects made by Put, activated together by Play.
	/// </summary>
	readonly List<GameObject> made = new List<GameObject>();
	/// <summary>
	/// An empty prefab named boom, set as each Enemy's explosion, so explosions can be counted as
	/// boom(Clone).
	/// </summary>
	readonly GameObject boom = Prefab(new GameObject("boom"));

	protected SceneTest() {
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		level = new Level();
		at = Bear.transform.position;
		// Every scene gets an EasterEgg nine units above the bear with an empty conditions array.
		Put<EasterEgg>(0, 9, typeof(SpriteRenderer)).conditions = new GameObject[0];
	}

	/// <summary>
	/// Makes an object named after T at the offset from the bear, with the given component types.
	/// It records the object for Play and adds T last.
	/// </summary>
	protected T Put<T>(float x, float y, params Type[] types) where T : Component {
		GameObject go = Level.Make(typeof(T).Name, at + new Vector3(x, y, 0), types);
		made.Add(go);
		return go.AddComponent<T>();
	}

	protected T Body<T>(float x, float y, params Type[] types) where T : Component {
		T body = Put<T>(x, y, types);
		// Gravity is turned off so the body stays at its offset unless something moves it.
		body.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
		return body;
	}

	/// <summary>
	/// Activates every object recorded so far in one call and then runs a step.
	/// </summary>
	protected void Play() {
		level.Activate(made.ToArray());
		Step();
	}

	protected GameObject Bear { get { return level.Bear; } }

	protected void Step() {
		level.Step();
	}

	protected void Run(float seconds) {
		level.Run(seconds);
	}

	/// <summary>
	/// Matches exact names across every GameObject found. Unity names copies with a (Clone) suffix,
	/// which the tests count on.
	/// </summary>
	protected static GameObject[] Found(string name) {
		return Array.FindAll((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), go => go.name == name);
	}

	/// <summary>
	/// With the defaults, the baddy has 1 hp and doesntcount is false.
	/// </summary>
	protected Baddy Enemy(GameObject go, bool doesntcount = false, int hp = 1) {
		Baddy baddy = go.AddComponent<Baddy>();
		baddy.maxhp = hp;
		baddy.doesntcount = doesntcount;
		baddy.explosion = boom;
		return baddy;
	}

	/// <summary>
	/// A Missile with a Rigidbody2D at the bear's position, made an enemy with the default
	/// settings.
	/// </summary>
	protected GameObject Missile() {
		return Enemy(Put<Missile>(0, 0, typeof(Rigidbody2D)).gameObject).gameObject;
	}
}

public class HazardTests : SceneTest {
	bool Dead { get { return Bear.GetComponent<RudeBear>().deadsies; } }

	/// <summary>
	/// Spots are 1-hp enemies with doesntcount set, made as children at the parent's origin.
	/// </summary>
	Baddy Spot(GameObject parent) {
		return Enemy(Level.Child(parent, "spot", Vector3.zero), true);
	}

	static GameObject Axe(GameObject wizard) {
		GameObject axe = Level.Child(wizard, "axe", Vector3.zero, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(WizardAxe));
		// Axes start kinematic and as triggers; the rope test expects both flags to be cleared at
		// the wizard's fifth death.
		axe.rigidbody2D.isKinematic = axe.collider2D.isTrigger = true;
		return axe;
	}

	/// <summary>
	/// Builds a rope wizard six left of and four above the bear. It is an enemy with doesntcount
	/// set, a rope and an axe on each side, one child used as both sprite and particles, and three
	/// sprites.
	/// </summary>
	WizardRopes Wizard() {
		WizardRopes wizard = Put<WizardRopes>(-6, 4);
		GameObject go = wizard.gameObject;
		Enemy(go, true);
		wizard.leftrope = Level.Child(go, "left", -Vector3.right, typeof(LineRenderer));
		wizard.rightrope = Level.Child(go, "right", Vector3.right, typeof(LineRenderer));
		wizard.leftaxe = Axe(go);
		wizard.rightaxe = Axe(go);
		wizard.particles = wizard.sprite = Level.Child(go, "sprite", Vector3.zero, typeof(SpriteRenderer));
		wizard.sprites = Level.Sprites("wizard", 3);
		return wizard;
	}

	[Fact]
	public void HealthTurnsRedRegainsAndFadesToLevelOneAtNone() {
		Play();
		// Halving health from 400 is expected to set the health volume near 0.29 and the overlay
		// alpha near 24.5 of 255. Five seconds bring hp back to the full 400.
		HP.ReducePercent(50);
		Step();
		Assert.InRange(level.Health.audio.volume, 0.28f, 0.3f);
		Assert.InRange(level.Health.guiTexture.color.a * 255, 23.5f, 25.5f);
		Run(5);
		Assert.Equal(400, HP.hp);
		// With no health left, no level is requested after half a second, but level 1 is requested
		// by a second and a half.
		HP.ReduceHP(400);
		Run(0.5f);
		Assert.Null(Application.requestedLevel);
		Run(1);
		Assert.Equal("1", Application.requestedLevel);
	}

	[Fact]
	public void DamageTakesItsShareOfHealth() {
		GameObject cube = Put<RudeCube>(5, 0, typeof(ParticleCollision)).gameObject, target = Enemy(Put<BoxCollider2D>(3, 3).gameObject).gameObject, missile = Missile(), other = Missile();
		WizardRopes wizard = Wizard();
		Heliskull heli = Body<Heliskull>(10, 0);
		Play();
		// The expected losses come in order: 400 to 360 from the cube, 360 to 280 from the axe,
		// 280 to 80 across the two missile collisions, and 80 to 72 from the Heliskull.
		ParticleHit(Bear, cube);
		Assert.True(HP.hp == 360 && log.Contains("Log: Hit"));
		EngineHost.Trigger(wizard.leftaxe, Bear, "Stay");
		Assert.Equal(280, HP.hp);
		Collide(missile, Bear, "Enter", Vector2.right, at);
		Collide(other, target, "Enter", Vector2.up, at);
		Assert.Equal(80, HP.hp);
		Collide(heli.gameObject, Bear, "Stay", Vector2.right, at);
		Assert.Equal(72, HP.hp);
		// Half a second later, both missiles and the target are gone, leaving three booms, and the
		// Heliskull moves left faster than 1.
		Run(0.5f);
		Assert.True(missile == null && other == null && target == null && Found("boom(Clone)").Length == 3 && heli.rigidbody2D.velocity.x < -1);
	}

	// From the right, the beam passes the bear's Hotspot, which lies inside the bear's box.
	[Theory]
	// From the left, the first step's beam still points away, so one hit fewer.
	[InlineData(-2, 380)]
	[InlineData(2, 370)]
	public void LaserskullBeamBurnsAndDriftsAtTheBear(float side, int least) {
		Laserskull skull = Body<Laserskull>(side, 1, typeof(SpriteRenderer), typeof(LineRenderer));
		skull.sprites = Level.Sprites("skull", 2);
		Play();
		Step();
		// One step of beam costs between 4 hp and 400 − least hp. After two seconds the skull has
		// drifted to within half a unit of the bear's x.
		Assert.InRange(HP.hp, least, 396);
		Run(2);
		Assert.InRange(skull.transform.position.x, at.x - 0.5f, at.x + 0.5f);
		// A beam that meets nothing logs no error.
		skull.transform.position += Vector3.up * 1000;
		Run(0.1f);
		Assert.DoesNotContain(log, line => line.StartsWith("Error"));
	}

	[Fact]
	public void SpinningDeathLaserFriesTheBear() {
		SpinningDeathLaser laser = Put<SpinningDeathLaser>(-0.3f, 6, typeof(Rigidbody2D));
		laser.rigidbody2D.isKinematic = true;
		// Child 0 sits at the laser's centre and child 1, with the line, one unit below it. The
		// step inside Play is expected to kill the bear already.
		Level.Child(laser.gameObject, "0", Vector3.zero);
		Level.Child(laser.gameObject, "1", -Vector3.up, typeof(LineRenderer));
		Play();
		Assert.True(Dead);
	}

	[Fact]
	public void WallCrushersCloseInAndSquishTheBear() {
		WallCrusher left = Body<WallCrusher>(-3, 0), right = Body<WallCrusher>(3, 0);
		left.goright = true;
		// Moving at 2 for half a second, the right crusher closes from 3 to about 2 units from the
		// bear.
		left.speed = right.speed = 2;
		Play();
		left.SendMessage("ActivateTrigger");
		right.SendMessage("ActivateTrigger");
		Run(0.5f);
		Assert.InRange(right.transform.position.x - at.x, 1.9f, 2.1f);
		// One crusher alone does not kill, but pressed from both sides the bear dies.
		Collide(right.gameObject, Bear, "Stay", Vector2.right, at);
		Assert.False(Dead);
		Collide(left.gameObject, Bear, "Stay", -Vector2.right, at);
		Assert.True(Dead);
	}

	[Fact]
	public void LimitPushesTheBearBackAndWindLiftsBodies() {
		Limit limit = Put<Limit>(0, 0, typeof(SpriteRenderer));
		Wind wind = Put<Wind>(8, 0, typeof(PolygonCollider2D));
		// A triangle with corners (−1, −1), (1, −1) and (0, 2) around the wind's position, which
		// covers the crate at the same spot.
		wind.GetComponent<PolygonCollider2D>().points = new Vector2[] { -Vector2.one, new Vector2(1, -1), new Vector2(0, 2) };
		BoxCollider2D crate = Body<BoxCollider2D>(8, 0);
		Play();
		EngineHost.Trigger(limit.gameObject, Bear, "Stay");
		// The limit sets the bear's velocity to a fifth of the way from the bear to (0, 200). For
		// example, at = (30, 1) would give (−6, 39.8).
		Assert.Equal(0.2f * (new Vector2(0, 200) - (Vector2)at), Bear.rigidbody2D.velocity);
		EngineHost.Trigger(wind.gameObject, crate.gameObject, "Stay");
		Step();
		Assert.Equal(20 * 14 * Time.fixedDeltaTime, crate.rigidbody2D.velocity.y, 3);
	}

	[Fact]
	public void DivingAuraExplodesBaddiesAndTheParentWithRentz() {
		GameObject aura = Level.Child(Bear, "aura", Vector3.zero, typeof(Aura)), plain = Put<BoxCollider2D>(1, 0).gameObject, holder = Put<BoxCollider2D>(-1, 0).gameObject;
		GameObject part = Level.Child(holder, "part", Vector3.zero, typeof(BoxCollider2D));
		Enemy(plain, false, 2);
		// The part child of holder is a rentz baddy, and its death is expected to take holder with
		// it.
		Enemy(part).rentz = true;
		Play();
		// Touched before the dive, the part child survives, and holder is still present at the
		// later check.
		EngineHost.Trigger(aura, part, "Enter");
		Step();
		SetAxis("A", 1);
		Step();
		SetAxis("dive", 1);
		Step();
		Vector3 camera = level.Camera.transform.position;
		// The plain baddy has 2 hp. The first diving touch leaves the camera still, and the
		// second, together with the part's touch, shakes it. One step later, the plain baddy and
		// holder are gone with two booms.
		EngineHost.Trigger(aura, plain, "Enter");
		Assert.True(holder != null && camera == level.Camera.transform.position);
		EngineHost.Trigger(aura, plain, "Enter");
		EngineHost.Trigger(aura, part, "Enter");
		Assert.NotEqual(camera, level.Camera.transform.position);
		Step();
		Assert.True(plain == null && holder == null && Found("boom(Clone)").Length == 2);
	}

	[Fact]
	public void WizardOrbFallsOnItsThirdDeathEachATenthSecondApart() {
		WizardTracks wizard = Put<WizardTracks>(0, 8, typeof(Rigidbody2D));
		GameObject body = wizard.gameObject, orb = Level.Child(body, "orb", Vector3.zero, typeof(WizardOrb)), inner = Level.Make("inner", at, typeof(Rigidbody2D), typeof(WizardInnerOrb));
		body.rigidbody2D.isKinematic = true;
		inner.GetComponent<WizardInnerOrb>().FinalForm = Prefab(new GameObject("final"));
		for (int i = 0; i < 6; i++) Spot(inner);
		orb.GetComponent<WizardOrb>().Innercore = Prefab(inner);
		Baddy[] spots = { Spot(orb), Spot(orb), Spot(orb) };
		Play();
		// The first spot is hit twice, 0.2 s apart. The second spot, hit in the same frame as the
		// second hit, is expected to survive, and it dies to a hit 0.2 s later.
		spots[0].Hit();
		Run(0.2f);
		spots[0].Hit();
		spots[1].Hit();
		Step();
		Assert.True(spots[0] == null && spots[1] != null);
		Run(0.2f);
		spots[1].Hit();
		// Meanwhile the wizard moves to 14–16 units left of the bear. The third spot's death
		// removes the orb and the tracks component and lets the body fall.
		Run(2.6f);
		Assert.InRange(body.transform.position.x - at.x, -16, -14);
		spots[2].Hit();
		Step();
		Assert.True(orb == null && wizard == null && !body.rigidbody2D.isKinematic);
		// The orb leaves a copy of the inner core. Hitting its first child every 0.2 s works
		// through all six spots, because each death leaves the next spot first. The core's end
		// then leaves one final(Clone).
		GameObject core = Found("inner(Clone)")[0];
		for (int i = 0; i < 6; i++) {
			Run(0.2f);
			core.transform.GetChild(0).GetComponent<Baddy>().Hit();
		}
		Step();
		Assert.True(core == null && Found("final(Clone)").Length == 1);
	}

	[Fact]
	public void WizardRopesSwingTheAxesUntilTheFifthDeath() {
		WizardRopes wizard = Wizard();
		Play();
		Run(0.3f);
		// After 0.3 s, the end of the left rope's line is at the left axe.
		Assert.True(Vector2.Distance(wizard.leftrope.GetComponent<LineRenderer>().positions[1], wizard.leftaxe.transform.position) < 0.01f);
		for (int i = 0; i < 5; i++) {
			Run(0.2f);
			wizard.GetComponent<Baddy>().Hit();
		}
		// At the fifth death, the axes are released as plain bodies. The wizard is removed on the
		// next step with one boom, and level 0 is requested six seconds later.
		Assert.False(wizard.leftaxe.rigidbody2D.isKinematic || wizard.rightaxe.collider2D.isTrigger);
		Step();
		Assert.True(wizard == null && Found("boom(Clone)").Length == 1);
		Run(6);
		Assert.Equal("0", Application.requestedLevel);
	}

	// Each rope alone, the other moved far off, sweeps across the bear and hurts it.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EachWizardRopeHurtsTheBearItCrosses(bool left) {
		WizardRopes wizard = Wizard();
		(left ? wizard.rightrope : wizard.leftrope).transform.localPosition = Vector3.right * 1000;
		Play();
		// Runs for at most 180 steps and stops at the first loss of health.
		for (int step = 0; step < 180 && HP.hp == 400; step++) {
			Step();
		}
		Assert.True(HP.hp < 400);
	}

	[Fact]
	public void ShieldyFiresOneMissileAtATimeAndDethkubeFloats() {
		Shieldy shieldy = Body<Shieldy>(10, 0, typeof(SpriteRenderer));
		Dethkube kube = Put<Dethkube>(-10, 0);
		kube.Target = Bear;
		shieldy.sprites = Level.Sprites("shieldy", 2);
		shieldy.Missile = Prefab(Missile());
		Play();
		Run(5);
		// After five seconds, the kube floats within 1.2 of the point 3.5 above the bear, and the
		// shieldy moves left at 2.
		Assert.True(Vector2.Distance(kube.transform.position, at + 3.5f * Vector3.up) < 1.2f);
		Assert.Equal(-2, shieldy.rigidbody2D.velocity.x);
		// Exactly one missile is out. After it hits the bear, none is left 4.5 s later, and a new
		// one appears within the next second.
		Collide(Assert.Single(Found("Missile(Clone)")), Bear, "Enter", Vector2.right, at);
		Run(4.5f);
		Assert.Empty(Found("Missile(Clone)"));
		Run(1);
		Assert.Single(Found("Missile(Clone)"));
	}

	[Fact]
	public void ProjectilesGlideFallAndHomeAndGoOnAHit() {
		Projectile glider = Body<Projectile>(-5, 3), faller = Put<Projectile>(5, 3, typeof(Rigidbody2D)), homer = Body<Projectile>(-5, 6);
		glider.glider = glider.immune = faller.faller = faller.rightfacing = homer.homer = true;
		Play();
		Run(0.2f);
		// After 0.2 s, the glider is rising, the faller spins clockwise and the homer heads right.
		Assert.True(glider.rigidbody2D.velocity.y > 0.1f && faller.rigidbody2D.angularVelocity < -10 && homer.rigidbody2D.velocity.x > 0.5f);
		Collide(glider.gameObject, level.Floor, "Enter", Vector2.up, at);
		Collide(faller.gameObject, level.Floor, "Enter", Vector2.up, at);
		// A hit on the floor freezes time. After 0.1 s time runs again, the immune glider remains
		// and the faller is gone.
		Assert.Equal(0, Time.timeScale);
		Run(0.1f);
		Assert.True(glider != null && faller == null && Time.timeScale == 1);
	}

	[Fact]
	public void ProjectileTrapFiresAtTheBearInsideUntilItsButton() {
		ProjectileTrap trap = Put<ProjectileTrap>(0, 0, typeof(SpriteRenderer));
		Level.Child(trap.gameObject, "muzzle", Vector3.up);
		trap.projectile = Prefab(Level.Make("shot", at, typeof(Rigidbody2D)));
		trap.projectile.rigidbody2D.gravityScale = 0;
		Play();
		// No shots are fired until the bear has entered the trap.
		Run(2);
		Assert.Empty(Found("shot(Clone)"));
		EngineHost.Trigger(trap.gameObject, Bear, "Enter");
		Step();
		// The first shot appears at the muzzle, one unit above the trap, and a second shot follows
		// after two seconds. After ActivateButton, three more seconds add no further shots.
		Assert.Equal(at.y + 1, Assert.Single(Found("shot(Clone)")).transform.position.y, 3);
		Run(2);
		Assert.Equal(2, Found("shot(Clone)").Length);
		trap.SendMessage("ActivateButton");
		Run(3);
		Assert.Equal(2, Found("shot(Clone)").Length);
	}
}
