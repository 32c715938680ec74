// Altars, pickups, title screen, easter egg, crystals, music, effects.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of progress objects. Web requests go to a closed port, and PlayerPrefs set in one run are
/// read by the next run after EngineHost.Reset.
/// </summary>
public class ProgressTests : EngineTest, IDisposable {
	readonly string proxy = Environment.GetEnvironmentVariable("http_proxy");
	/// <summary>
	/// A single shared sprite, so tests can check a lit altar by reference.
	/// </summary>
	static readonly Sprite lit = new Sprite();

	// Web requests (online handler, title) go to a closed loopback port.
	public ProgressTests() { Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9"); }

	public new void Dispose() {
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		base.Dispose();
	}

	static Level Play(bool intro, params GameObject[] extras) {
		// The single Step after Activate lets the objects run their first fixed step before the
		// test checks them.
		Level level = new Level(intro);
		level.Activate(extras);
		level.Step();
		return level;
	}

	static GameObject Zone(string name, Vector3 position, params Type[] components) {
		GameObject go = Level.Make(name, position, components);
		// A trigger collider, so a bear's Enter reaches the object's trigger handling.
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		return go;
	}

	static GameObject[] Altars() {
		GameObject[] all = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// Shrines sit at x 10 and 20 with y 200. Each holds an Altar child with index 2 or 5.
			all[i] = Level.Make("Shrine", new Vector3(10 + 10 * i, 200, 0), typeof(SpriteRenderer));
			Altar altar = Level.Child(all[i], "Altar", Vector3.zero, typeof(BoxCollider2D), typeof(Altar)).GetComponent<Altar>();
			altar.index = 2 + 3 * i;
			altar.Lit = lit;
		}
		return all;
	}

	[Fact]
	public void AltarIsLitAndTheBearResumesAtTheHighest() {
		GameObject[] altars = Altars();
		Level level = Play(true, altars);
		EngineHost.Trigger(level.Bear, altars[1].transform.GetChild(0).gameObject, "Enter");
		// Lighting the altar with index 5 sets pref "5" to 1 and gives its shrine the lit sprite.
		Assert.True(PlayerPrefs.GetInt("5") == 1 && altars[1].GetComponent<SpriteRenderer>().sprite == lit);
		EngineHost.Reset();
		altars = Altars();
		level = new Level(true);
		level.Activate(altars);
		// Checked right after Activate, before any Step: the bear already stands on the shrine of
		// the highest lit altar (x 20), 0.3 above it.
		Assert.Equal(new Vector3(20, 200.3f, 0), level.Bear.transform.position);
		level.Step();
		// Only the shrine of altar 5 shows the lit sprite; altar 2's shrine stays without one.
		Assert.True(altars[0].GetComponent<SpriteRenderer>().sprite == null && altars[1].GetComponent<SpriteRenderer>().sprite == lit);
	}

	static GameObject[] Pickups() {
		GameObject[] all = new GameObject[5];
		for (int i = 0; i < 3; i++) {
			all[i] = Zone("Powerup", new Vector3(10 * i, 0, 0), typeof(Powerup));
			// Powerup kinds 0, 1 and 2 sit at x 0, 10 and 20.
			all[i].GetComponent<Powerup>().powerup = i;
			all[i].GetComponent<Powerup>().sound = new AudioClip();
		}
		all[3] = Zone("Whip", Vector3.zero, typeof(LineRenderer), typeof(GermanWhip));
		GermanWhip whip = all[3].GetComponent<GermanWhip>();
		whip.Germanwhip = new AudioClip();
		whip.Winrar = new Material();
		whip.axe = new Sprite();
		Level.Child(all[3], "Blade", new Vector3(0, 5, 0), typeof(SpriteRenderer));
		all[4] = Level.Make("Flip", Vector3.zero, typeof(GermanFlip));
		return all;
	}

	[Fact]
	public void PickupsGivePowersOnceAndPrefsGAndWChangeThem() {
		PlayerPrefs.SetInt("W", 1);
		GameObject[] pickups = Pickups();
		Level level = Play(true, pickups);
		GermanWhip whip = pickups[3].GetComponent<GermanWhip>();
		SpriteRenderer blade = pickups[3].transform.GetChild(0).GetComponent<SpriteRenderer>();
		Vector3[] arc = whip.GetComponent<LineRenderer>().positions;
		// With W set, the whip arc has 20 points and starts at (-5.4, 0, 0), while the blade stays
		// 5 above.
		Assert.True(arc.Length == 20 && arc[0] == new Vector3(-5.4f, 0, 0) && blade.transform.position == new Vector3(0, 5, 0));
		// W also swaps in the Winrar material, the axe sprite and a pink blade colour.
		Assert.True(whip.renderer.sharedMaterial == whip.Winrar && blade.sprite == whip.axe && blade.material.color == new Color32(255, 82, 193, 255));
		Assert.Equal(2f, whip.transform.rotation.eulerAngles.z, 3);
		RudeBear bear = RudeBear.Bear;
		Assert.False(bear.gotflame || bear.gotboots || bear.gotlightning || bear.gotwhip);
		for (int i = 0; i < 8; i++) {
			// i / 2 gives 0,0,1,1,2,2,3,3, so each pickup is entered twice. Four sounds in all
			// show each pickup acts once.
			EngineHost.Trigger(level.Bear, pickups[i / 2], "Enter");
		}
		Assert.True(bear.gotflame && bear.gotboots && bear.gotlightning && bear.gotwhip && level.Camera.audio.played.Count == 4);
		level.Step();
		Assert.True(pickups[0] != null);
		level.Run(0.1f);
		// Pickups vanish within 0.1 s but not on the first step. The flip object stays.
		Assert.True(pickups[0] == null && pickups[3] == null && pickups[4] != null);
		EngineHost.Reset();
		PlayerPrefs.SetInt("G", 1);
		pickups = Pickups();
		Play(false, pickups);
		// With G set, powerup 2 jumps to a fixed position, powerup 1 keeps x 10, and the whip and
		// flip are removed.
		Assert.Equal(new Vector3(34.67168f, 23.17896f, 1.044922f), pickups[2].transform.position);
		Assert.True(pickups[1].transform.position.x == 10 && pickups[3] == null && pickups[4] == null);
	}

	// The title screen of the start; at 60 fps frame 2 has the first fixed step.
	static Title Title() {
		Title title = new Title();
		title.Activate();
		// 2/60 s covers two frames at 60 fps.
		EngineHost.Run(2 / 60f);
		return title;
	}

	[Fact]
	public void TitleSizesTextCountsTheVisitAndShowsWhatWasWon() {
		Title title = Title();
		string id = PlayerPrefs.GetString("n");
		// The visit id stored in pref "n" has 10 digits, and the next visit keeps it.
		Assert.Matches("^[0-9]{10}$", id);
		// The font is 48 and there is no second text on a first visit with nothing won.
		Assert.True(title.Texts[0].guiText.fontSize == 48 && title.Texts[1] == null);
		EngineHost.Reset();
		PlayerPrefs.SetInt("W", 1);
		PlayerPrefs.SetInt("C", 1);
		title = Title();
		// With W and C set, the title reads "AND MY AXE" and shows the second text.
		Assert.True(PlayerPrefs.GetString("n") == id && title.Texts[0].guiText.text == "AND MY AXE" && title.Texts[1] != null);
	}

	static void Click(float x, float y) {
		EngineHost.Click(new Vector3(x, y, 0));
		EngineHost.Frame();
	}

	[Fact]
	public void TitleButtonsHitTheirInsetAndSetG() {
		Title();
		PlayerPrefs.SetInt("G", 1);
		PlayerPrefs.SetInt("8", 1);
		Click(319, 252);
		Click(640, 281);
		// The first two clicks request no level.
		Assert.Null(Application.requestedLevel);
		Click(321, 224);
		// The click at (321, 224) requests level "1" and resets the G and 8 prefs to 0.
		Assert.True(Application.requestedLevel == "1" && PlayerPrefs.GetInt("G") == 0 && PlayerPrefs.GetInt("8") == 0);
		Click(959, 172);
		// The click at (959, 172) turns G back on.
		Assert.Equal(1, PlayerPrefs.GetInt("G"));
	}

	static GameObject[] Egg(int count) {
		GameObject[] all = new GameObject[count + 1];
		all[0] = Level.Make("Egg", Vector3.zero, typeof(SpriteRenderer), typeof(EasterEgg));
		// all[0] is the egg, and all[1..count] are the baddies listed as its conditions.
		GameObject[] conditions = all[0].GetComponent<EasterEgg>().conditions = new GameObject[count];
		for (int i = 1; i <= count; i++) {
			all[i] = conditions[i - 1] = Level.Make("Baddy", new Vector3(i, 0, 0), typeof(Baddy));
			// maxhp 1 makes one Hit kill a baddy.
			all[i].GetComponent<Baddy>().maxhp = 1;
			all[i].GetComponent<Baddy>().explosion = EngineHost.Prefab(new GameObject("explosion"));
		}
		Play(false, all);
		return all;
	}

	[Fact]
	public void EasterEggFadesInWhenTheLastConditionDies() {
		GameObject[] egg = Egg(3);
		SpriteRenderer sprite = egg[0].GetComponent<SpriteRenderer>();
		for (int i = 1; i <= 3; i++) {
			// The egg stays fully transparent until the last condition dies.
			Assert.Equal(0f, sprite.color.a);
			egg[i].GetComponent<Baddy>().Hit();
			EngineHost.Run(0.1f);
		}
		// Just after the last death the fade has started but not finished.
		Assert.InRange(sprite.color.a, 0.01f, 0.98f);
		EngineHost.Run(2);
		Assert.Equal(1f, sprite.color.a);
	}

	[Fact]
	public void EasterEggMissesConditionsDyingInTheSameFrame() {
		GameObject[] egg = Egg(2);
		egg[1].GetComponent<Baddy>().Hit();
		egg[2].GetComponent<Baddy>().Hit();
		EngineHost.Run(2);
		// Both baddies die in the same frame, and the egg never fades in.
		Assert.True(egg[2] == null && egg[0].GetComponent<SpriteRenderer>().color.a == 0);
	}

	// Crystals 1 to 3 with holders (effect 0); Home: crystal i at holder i + 1.
	static Level Crystals(out GameObject[] all) {
		all = new GameObject[6];
		// Crystals take even indices and holders odd ones. Crystals sit at x 35 and y 201, 203,
		// 205; holders at y 199.25 and x 20, 18, 16. The ids run 1, 2, 3.
		for (int i = 0; i < 6; i += 2) {
			all[i] = Zone("Crystal", new Vector3(35, 201 + i, 0), typeof(Rigidbody2D), typeof(Crystal));
			all[i].rigidbody2D.gravityScale = 0;
			all[i + 1] = Zone("Holder", new Vector3(20 - i, 199.25f, 0), typeof(CrystalHolder));
			all[i].GetComponent<Crystal>().id = all[i + 1].GetComponent<CrystalHolder>().id = 1 + i / 2;
		}
		return Play(false, all);
	}

	static void Home(Level level, GameObject[] crystals, int i) {
		CrystalHolder holder = crystals[i + 1].GetComponent<CrystalHolder>();
		EngineHost.Trigger(level.Bear, holder.gameObject, "Enter");
		// Steps up to 60 frames, stopping early once the holder activates or time freezes for a
		// turn.
		for (int frame = 0; frame < 60 && Time.timeScale > 0 && !holder.activated; frame++) {
			level.Step();
		}
		Assert.True(holder.activated && Home(crystals, i));
	}

	static bool Home(GameObject[] crystals, int i) {
		// Home means the crystal is within 0.3 of the point 2.7 above its holder.
		return Vector3.Distance(crystals[i].transform.position, crystals[i + 1].transform.position + new Vector3(0, 2.7f, 0)) < 0.3f;
	}

	// Frames until time runs again: the turn's angle.
	static float Turn(Level level) {
		// do-while, so there is at least one step even if time already runs.
		do {
			level.Step();
		} while (Time.timeScale == 0);
		Quaternion turned = level.Camera.transform.rotation;
		// The camera, the bear and the fairy must end with the same rotation.
		Assert.True(turned.Equals(level.Bear.transform.rotation) && turned.Equals(level.Fairy.transform.rotation));
		return turned.eulerAngles.z;
	}

	[Fact]
	public void CrystalFollowsFlipsGoesHomeAndTurnsBackWhenTheLastHolderTakesOne() {
		GameObject[] crystals;
		Level level = Crystals(out crystals);
		// ActivateTrigger on holder 3 brings crystal 3 home without the bear.
		crystals[5].SendMessage("ActivateTrigger");
		EngineHost.Trigger(level.Bear, crystals[0], "Enter");
		EngineHost.Trigger(level.Bear, crystals[2], "Enter");
		level.Run(3);
		// After 3 s, the crystal the bear touched follows it at a distance of 1 to 4 units.
		Assert.InRange(Vector3.Distance(crystals[0].transform.position, level.Bear.transform.position), 1, 4);
		// A crystal that reaches home loses its Rigidbody2D.
		Assert.True(Home(crystals, 4) && crystals[4].rigidbody2D == null);
		EngineHost.SetAxis("X", 1);
		level.Step();
		// The X axis flips the world: time freezes, bear and fairy invert, and gravity points up.
		Assert.True(Time.timeScale == 0 && RudeBear.Bear.invert && Fairy.fairy.invert && Physics2D.gravity.y > 0);
		Assert.Equal(180f, Turn(level));
		Home(level, crystals, 0);
		// One crystal brought home leaves the world flipped; the second one, in the last holder,
		// flips it back.
		Assert.True(Time.timeScale == 1 && RudeBear.Bear.invert);
		Home(level, crystals, 2);
		Assert.False(RudeBear.Bear.invert || Fairy.fairy.invert || Physics2D.gravity.y > 0);
		// The turn back ends at 0 degrees.
		Assert.Equal(0f, Turn(level));
	}

	[Fact]
	public void MusicFollowsZonesAndDanger() {
		Level level = new Level();
		SoundsAKASWAGCAM danger = Level.Child(level.Camera, "Danger", Vector3.zero, typeof(AudioSource), typeof(SoundsAKASWAGCAM)).GetComponent<SoundsAKASWAGCAM>();
		Material tile = danger.redalerttile = danger.redalertsprite = new Material();
		// Volume starts at 0 so the rise to danger level can be seen.
		danger.audio.volume = 0;
		GameObject[] zones = { Zone("Zone", Vector3.zero, typeof(AudioZone), typeof(SpriteRenderer)), Zone("Zone", Vector3.zero, typeof(AudioZone)), Level.Make("Baddy", new Vector3(40, 200, 0), typeof(Baddy)) };
		AudioClip song = zones[0].GetComponent<AudioZone>().Song = new AudioClip();
		zones[0].GetComponent<AudioZone>().disappear = zones[1].GetComponent<AudioZone>().onetime = true;
		level.Activate(zones);
		level.Run(2);
		AudioSource music = level.Camera.audio;
		// While the baddy counts, danger music is loud, the main music is silent and the tile
		// turns red. The disappear zone has hidden its sprite.
		Assert.True(danger.audio.volume > 0.79f && music.volume < 0.01f && tile.color.r > 0.75f && !zones[0].renderer.enabled);
		// doesntcount removes the danger, and after 2 s the music and the tile swap back.
		zones[2].GetComponent<Baddy>().doesntcount = true;
		level.Run(2);
		Assert.True(music.volume > 0.79f && tile.color.r < 0.75f);
		EngineHost.Trigger(level.Bear, zones[0], "Enter");
		EngineHost.Trigger(level.Bear, zones[0], "Enter");
		// Entering the song zone twice starts the song only once.
		Assert.True(music.isPlaying && music.clip == song && music.played.Count == 1);
		EngineHost.Trigger(level.Bear, zones[1], "Enter");
		// The onetime zone stops the music on its first entry, but not after music.Play on the
		// second.
		Assert.False(music.isPlaying);
		music.Play();
		EngineHost.Trigger(level.Bear, zones[1], "Enter");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void EffectsBuildTheirLooks() {
		GameObject[] all = { Level.Make("Bubble", Vector3.zero, typeof(MeshFilter), typeof(LineRenderer), typeof(SpeechBubble)),
			Level.Make("Text", Vector3.zero, typeof(TextMesh), typeof(Renderer), typeof(TextMeshNormals), typeof(Grafitti)),
			Level.Make("Bolt", Vector3.zero, typeof(Renderer), typeof(LightningBolt)), Level.Make("Bolt", Vector3.zero, typeof(Renderer), typeof(LightningBolt)) };
		Font font = all[1].GetComponent<TextMesh>().font = new Font { material = new Material { mainTexture = new Texture() } };
		all[1].GetComponent<Grafitti>().trigger = 7;
		all[2].renderer.sharedMaterial = all[3].renderer.sharedMaterial = new Material();
		Play(false, all);
		Mesh mesh = all[0].GetComponent<MeshFilter>().mesh;
		// The speech bubble mesh has 408 vertices and 406 triangles, and its outline has 401
		// points.
		Assert.True(mesh.vertices.Length == 408 && mesh.triangles.Length == 3 * 406 && all[0].GetComponent<LineRenderer>().positions.Length == 401);
		Assert.Equal(new Vector3(5, -1, -1), mesh.vertices[406]);
		Assert.Equal(new Vector3(-4, -2, -1), mesh.vertices[202]);
		// The grafitti shares the font's texture, starts hidden and is renamed "&Grafitti" plus
		// its trigger 7.
		Assert.True(font.material.mainTexture == all[1].renderer.material.mainTexture && !all[1].renderer.enabled && all[1].name == "&Grafitti7");
		// Two bolts with the same material get different _StartSeed values.
		Assert.NotEqual(all[2].renderer.material.GetFloat("_StartSeed"), all[3].renderer.material.GetFloat("_StartSeed"));
	}
}
