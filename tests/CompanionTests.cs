// The fairy, Claire and the intro, driven through the level of example/Level.cs.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

/// <summary>The level with the extras given, woken and run a frame; the online handler stays off
/// (no server here).</summary>
public abstract class CompanionTest : EngineTest {
	/// <summary>
	/// Set by Wake, so every test calls Wake before it reads these fields.
	/// </summary>
	protected Level level;
	protected RudeBear bear;
	protected Fairy fairy;
	protected Claire claire;

	/// <summary>
	/// Builds the level with or without the intro and activates it together with the extras. It
	/// runs one step and only then picks out the bear, fairy and Claire components, so extras made
	/// before Wake are live in the same scene.
	/// </summary>
	protected void Wake(bool intro, params GameObject[] extras) {
		level = new Level(intro);
		level.Activate(extras);
		// One physics step a frame, so that a frame's moves can be read step by step.
		Application.targetFrameRate = 50;
		level.Step();
		bear = level.Bear.GetComponent<RudeBear>();
		fairy = level.Fairy.GetComponent<Fairy>();
		claire = level.Claire.GetComponent<Claire>();
	}

	/// <summary>
	/// Steps the level until the condition holds, for at most 2000 steps. The closing assert makes
	/// a condition that never comes true fail the test instead of hanging it.
	/// </summary>
	protected void RunUntil(System.Func<bool> done) {
		for (int i = 0; i < 2000 && !done(); i++) level.Step();
		Assert.True(done());
	}
}

public class CompanionTests : CompanionTest {
	[Fact]
	public void FairyHoversBehindTheBearAndFacesHim() {
		Wake(false);
		// Two seconds let the fairy settle before ninety steps are sampled. Along x it must stay
		// about two units to the bear's left at every sample.
		level.Run(2);
		float low = 9, high = -9;
		HashSet<Sprite> wings = new HashSet<Sprite>();
		for (int i = 0; i < 90; i++) {
			level.Step();
			Vector3 offset = fairy.transform.position - bear.transform.position;
			Assert.InRange(offset.x, -2.3f, -1.7f);
			low = Mathf.Min(low, offset.y);
			high = Mathf.Max(high, offset.y);
			wings.Add(fairy.spriterender.GetComponent<SpriteRenderer>().sprite);
		}
		// 1.5 above the bear, bobbing by about 1.5.
		Assert.InRange(low + high, 2.5f, 3.5f);
		Assert.InRange(high - low, 2.5f, 3.2f);
		// More than one sprite seen over the samples means the wings animate, and every
		// right-facing frame must be among them.
		Assert.True(wings.Count > 1);
		Assert.Subset(new HashSet<Sprite>(fairy.rightones), wings);
		Assert.Equal(0f, fairy.spriterender.transform.eulerAngles.y, 3);
		// A short push left turns the bear, and two seconds later the fairy's sprite is turned 180
		// degrees about y to face him.
		SetAxis("Horizontal", -1);
		level.Run(0.3f);
		SetAxis("Horizontal", 0);
		level.Run(2);
		Assert.Equal(180f, fairy.spriterender.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void FairyHeadsForTheNewestBreadcrumbInSightElsePassesWalls() {
		// Three units wide, the wall blocks the way from the start point to the crumbs at 40 but
		// not to the crumb at 34.
		BoxCollider2D wall = Level.Make("Wall", new Vector3(37.5f, 203, 0), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
		wall.size = new Vector2(3, 1);
		Wake(false, wall.gameObject);
		// Crumbs at 30, then 34, then 40 (the newest) as the bear is moved on.
		foreach (float x in new float[] { 34, 40 }) {
			level.Run(0.3f);
			bear.transform.position = new Vector3(x, bear.transform.position.y, 0);
		}
		level.Run(0.3f);
		// One step from (35, 205), where the wall hides the follow point (38, 200.75) and the crumbs at 40.
		Vector3 from = new Vector3(35, 205, 0);
		// Resets both the shown and the effective position before every step, so each call
		// measures one step from (35, 205) alone.
		System.Func<Vector3> heading = () => {
			fairy.transform.position = fairy.effectiveposition = from;
			level.Step();
			return fairy.effectiveposition;
		};
		Vector3 crumb = bear.Breadcrumbs.FindLast(c => c.transform.position.x == 34).transform.position;
		// The fairy moves a tenth of the way toward its target per step. With the crumb at 34 in
		// sight, that gives from + (crumb − from) × 0.1, and collisions between layers 0 and 10
		// stay on.
		Assert.Equal(from + (crumb - from) * 0.1f, heading());
		Assert.False(Physics2D.GetIgnoreLayerCollision(0, 10));
		// Widened to 30, the wall hides the crumb at 34 too. The fairy then heads for the follow
		// point, which has z 0.1, and collisions between layers 0 and 10 are switched off.
		wall.size = new Vector2(30, 1);
		Assert.Equal(from + (new Vector3(38, 200.75f, 0.1f) - from) * 0.1f, heading());
		Assert.True(Physics2D.GetIgnoreLayerCollision(0, 10));
	}

	[Fact]
	public void FairyIsSteeredAndItsLaserBurnsCorpses() {
		Wake(false);
		// The corpse is spawned five units right of the fairy with gravity off, so it stays in
		// line with a beam aimed right.
		GameObject corpse = Object.Instantiate(level.Camera.GetComponent<OnlineHandler>().BearCorpse, fairy.transform.position + new Vector3(5, 0, 0), Quaternion.identity) as GameObject;
		corpse.rigidbody2D.gravityScale = 0;
		// While it is steered, the fairy gets a fully bouncy material and moves with the
		// horizontal axis.
		SetAxis("Fairy", 1);
		SetAxis("Horizontal", 1);
		level.Step();
		Assert.Equal(1f, fairy.collider2D.sharedMaterial.bounciness);
		Assert.True(fairy.rigidbody2D.velocity.x > 0);
		LineRenderer laser = fairy.Hotspot.GetComponent<LineRenderer>();
		// A Lasery of −1 points the beam 30 units straight up from its start point.
		SetAxis("Lasery", -1);
		level.Step();
		Assert.Equal(laser.positions[0] + new Vector3(0, 30, 0), laser.positions[1]);
		SetAxis("Lasery", 0);
		SetAxis("Laserx", 1);
		// Each burning step scales the corpse by 0.92, and its mass follows the cube of that
		// factor: 0.92 × 0.92 × 0.92 ≈ 0.7787 after one step.
		level.Step();
		Assert.Equal(0.92f, corpse.transform.localScale.z, 4);
		Assert.Equal(0.92f * 0.92f * 0.92f, corpse.rigidbody2D.mass, 4);
		// Burning continues until the corpse is destroyed, by which time it has been scaled down
		// to 0.28.
		RunUntil(() => corpse == null);
		Assert.Equal(0.28f, corpse.transform.localScale.z, 4);
	}

	[Fact]
	public void ClaireTalksAndLeadsTheBearWhileAGuardPatrols() {
		// A second Claire at x = 100 with gravity off and runleftright set serves as a guard that
		// walks back and forth.
		GameObject guard = Level.Make("Guard", new Vector3(100, 0, 0), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Claire));
		Claire patrol = guard.GetComponent<Claire>();
		patrol.walkingleft = patrol.walkingright = Level.Sprites("guard", 2);
		patrol.runleftright = true;
		patrol.distance = 3;
		guard.rigidbody2D.gravityScale = 0;
		Wake(true, guard);
		RunUntil(() => claire.textsequence == 1);
		Assert.False(level.Fader.guiTexture.enabled);
		Assert.True(bear.readytogo);
		Assert.Equal(1, claire.state);
		RunUntil(() => claire.textsequence == 2);
		Assert.True(claire.text.renderer.enabled);
		RunUntil(() => claire.textsequence == 4);
		Assert.Equal(29.08f, claire.transform.position.x, 0.01f);
		RunUntil(() => claire.textsequence == 6);
		Assert.True(bear.inputallowed);
		Assert.False(bear.rigidbody2D.isKinematic);
		Assert.Equal(bear.transform.position.x - 2, claire.transform.position.x, 0.01f);
		RunUntil(() => claire.textsequence == 9);
		Assert.Equal(2, claire.state);
		Assert.False(claire.text.renderer.enabled);
		RunUntil(() => Mathf.Abs(claire.transform.position.x + 5.38f) < 0.01f);
		// The guard must get more than two units to each side of where it started.
		RunUntil(() => guard.transform.position.x < 98);
		RunUntil(() => guard.transform.position.x > 102);
		// Go is expected to show the fader for a single step only.
		Fade.fade.Go();
		Assert.True(level.Fader.guiTexture.enabled);
		level.Step();
		Assert.False(level.Fader.guiTexture.enabled);
	}

	[Fact]
	public void TriggerEventsMoveClaireOnOnceAndForHerOnly() {
		GameObject first = Level.Make("Event", Vector3.zero, typeof(BoxCollider2D), typeof(TriggerEvent));
		GameObject second = Level.Make("Event", Vector3.zero, typeof(BoxCollider2D), typeof(TriggerEvent));
		second.GetComponent<TriggerEvent>().id = 1;
		Wake(false, first, second);
		// When the bear enters, the first event leaves sequence 9 alone; when Claire enters, it
		// moves her on to 12. Fired again at 34 it does nothing, while the event with id 1 takes
		// 34 to 37.
		claire.textsequence = 9;
		EngineHost.Trigger(first, level.Bear, "Enter");
		level.Step();
		Assert.Equal(9, claire.textsequence);
		EngineHost.Trigger(first, level.Claire, "Enter");
		level.Step();
		Assert.Equal(12, claire.textsequence);
		claire.textsequence = 34;
		EngineHost.Trigger(first, level.Claire, "Enter");
		level.Step();
		Assert.Equal(34, claire.textsequence);
		EngineHost.Trigger(second, level.Claire, "Enter");
		level.Step();
		Assert.Equal(37, claire.textsequence);
	}

	[Fact]
	public void CryptLinesRunForTheBearAndFreeTheFairy() {
		GameObject crypt = Level.Make("Crypt", Vector3.zero, typeof(BoxCollider2D), typeof(Firsttrigger));
		Firsttrigger trigger = crypt.GetComponent<Firsttrigger>();
		TextMesh text = Level.Child(crypt, "Text", Vector3.zero, typeof(TextMesh), typeof(Renderer)).GetComponent<TextMesh>();
		trigger.Crypttext = text.gameObject;
		Wake(false, crypt);
		fairy.start = true;
		EngineHost.Trigger(crypt, level.Claire, "Enter");
		level.Step();
		Assert.Equal(-1, trigger.textsequence);
		EngineHost.Trigger(crypt, level.Bear, "Enter");
		RunUntil(() => trigger.textsequence == 2);
		Assert.Equal("Ah, Rude Bear, you're up!", text.text);
		RunUntil(() => trigger.textsequence == 12);
		Assert.Equal("Let's be the first!", text.text);
		level.Step();
		Assert.False(fairy.start);
		Assert.False(text.renderer.enabled);
	}

	[Fact]
	public void LiftGoesDownWithBearAndClaireOnItOrAfterAltar1() {
		GameObject cage = Level.Make("Cage", Vector3.zero, typeof(Rigidbody2D));
		cage.rigidbody2D.isKinematic = true;
		GameObject lift = Level.Child(cage, "Lift", Vector3.zero, typeof(BoxCollider2D), typeof(Lift));
		// Copied before Wake, so the copy and its lift are not activated with the level. The copy
		// is only switched on after altar 1 is saved.
		GameObject later = Object.Instantiate(cage) as GameObject;
		Wake(false, cage);
		// Each touch reports a collision of the given phase between the toucher and the lift, with
		// normal up and contact at the origin.
		System.Action<GameObject, string> touch = (who, phase) => Collide(who, lift, phase, Vector2.up, Vector2.zero);
		// Bear on and then off, followed by Claire alone, leaves the cage still. With both
		// touching, the cage descends at 4 per second, about 4 units in one second.
		touch(level.Bear, "Enter");
		touch(level.Bear, "Exit");
		touch(level.Claire, "Enter");
		level.Step();
		Assert.Equal(Vector3.zero, cage.transform.position);
		touch(level.Bear, "Enter");
		level.Run(1);
		Assert.Equal(new Vector2(0, -4), cage.rigidbody2D.velocity);
		Assert.Equal(-4f, cage.transform.position.y, 1);
		// A lift woken once altar 1 is lit goes down by itself.
		PlayerPrefs.SetInt("1", 1);
		later.SetActive(true);
		level.Step();
		Assert.Equal(new Vector2(0, -4), later.rigidbody2D.velocity);
	}
}
