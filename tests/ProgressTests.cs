// J15-J19 and J30-J31: altars, pickups, the title screen, the easter egg, crystals, music, effects.
using System;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest, IDisposable {
	readonly string proxy = Environment.GetEnvironmentVariable("http_proxy");

	// The online handler's and the title's requests go to a closed loopback port.
	public ProgressTests() { Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9"); }

	public new void Dispose() {
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		base.Dispose();
	}

	/// <summary>The level woken with the extras, and one frame run.</summary>
	static Level Play(bool intro, params GameObject[] extras) {
		Level level = new Level(intro);
		level.Activate(extras);
		level.Step();
		return level;
	}

	/// <summary>An object with a trigger box and the given script.</summary>
	static GameObject Zone(string name, Vector3 position, params Type[] components) {
		GameObject go = Level.Make(name, position, components);
		go.AddComponent<BoxCollider2D>().isTrigger = true;
		return go;
	}

	static GameObject Altar(int index, float x) {
		GameObject shrine = Level.Make("Shrine", new Vector3(x, 200, 0), typeof(SpriteRenderer));
		Altar altar = Level.Child(shrine, "Altar", Vector3.zero, typeof(BoxCollider2D), typeof(Altar)).GetComponent<Altar>();
		altar.index = index;
		altar.Lit = lit;
		return shrine;
	}
	static readonly Sprite lit = new Sprite();

	[Fact]
	public void AltarIsLitAndTheBearResumesAtTheHighest() {
		GameObject[] altars = { Altar(2, 10), Altar(5, 20) };
		Level level = Play(true, altars);
		EngineHost.Trigger(level.Bear, altars[1].transform.GetChild(0).gameObject, "Enter");
		Assert.Equal(1, PlayerPrefs.GetInt("5"));
		Assert.Equal(lit, altars[1].GetComponent<SpriteRenderer>().sprite);
		EngineHost.Reset();
		altars = new GameObject[] { Altar(2, 10), Altar(5, 20) };
		level = new Level(true);
		level.Activate(altars);
		Assert.Equal(new Vector3(20, 200.3f, 0), level.Bear.transform.position);
		level.Step();
		Assert.Null(altars[0].GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(lit, altars[1].GetComponent<SpriteRenderer>().sprite);
	}

	/// <summary>Powerups 0, 1 and 2, the whip with its blade 5 above, and a GermanFlip object.</summary>
	static GameObject[] Pickups() {
		GameObject[] all = new GameObject[5];
		for (int i = 0; i < 3; i++) {
			all[i] = Zone("Powerup", new Vector3(10 * i, 0, 0), typeof(Powerup));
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
	public void PickupsGivePowersOnce() {
		GameObject[] pickups = Pickups();
		Level level = Play(true, pickups);
		Vector3[] arc = pickups[3].GetComponent<LineRenderer>().positions;
		Assert.Equal(20, arc.Length);
		Assert.Equal(new Vector3(-5.4f, 0, 0), arc[0]);
		Assert.Equal(2f, pickups[3].transform.rotation.eulerAngles.z, 3);
		Assert.Equal(new Vector3(0, 5, 0), pickups[3].transform.GetChild(0).position);
		RudeBear bear = level.Bear.GetComponent<RudeBear>();
		Assert.False(bear.gotflame || bear.gotboots || bear.gotlightning || bear.gotwhip);
		for (int i = 0; i < 8; i++) {
			EngineHost.Trigger(level.Bear, pickups[i / 2], "Enter");
		}
		Assert.True(bear.gotflame && bear.gotboots && bear.gotlightning && bear.gotwhip);
		Assert.Equal(4, level.Camera.audio.played.Count);
		level.Step();
		Assert.True(pickups[0] != null);
		level.Run(0.1f);
		Assert.True(pickups[0] == null && pickups[3] == null && pickups[4] != null);
	}

	[Fact]
	public void PrefGMovesLightningAndRemovesTheWhipAndPrefWPaintsIt() {
		PlayerPrefs.SetInt("W", 1);
		GameObject[] pickups = Pickups();
		Play(false, pickups);
		Assert.Equal(pickups[3].GetComponent<GermanWhip>().Winrar, pickups[3].renderer.material);
		GameObject blade = pickups[3].transform.GetChild(0).gameObject;
		Assert.Equal(pickups[3].GetComponent<GermanWhip>().axe, blade.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(new Color32(255, 82, 193, 255), (Color32)blade.renderer.material.color);
		EngineHost.Reset();
		PlayerPrefs.SetInt("G", 1);
		pickups = Pickups();
		Play(false, pickups);
		Assert.Equal(new Vector3(34.67168f, 23.17896f, 1.044922f), pickups[2].transform.position);
		Assert.Equal(new Vector3(10, 0, 0), pickups[1].transform.position);
		Assert.True(pickups[3] == null && pickups[4] == null);
	}

	/// <summary>The title: texts of type 0 and 2 and buttons of type 0 and 2 at the viewport centre;
	/// at 60 frames a second the second frame is the first with a fixed step.</summary>
	static GameObject[] Title() {
		GameObject[] all = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			all[i] = Level.Make("Title", new Vector3(0.5f, 0.5f, 0), typeof(GUIText), typeof(GUITexture), typeof(Resizetext));
			all[i].GetComponent<Resizetext>().type = i % 2 * 2;
			all[i].GetComponent<Resizetext>().tex = i > 1;
			all[i].SetActive(true);
		}
		EngineHost.Frame();
		EngineHost.Frame();
		return all;
	}

	[Fact]
	public void TitleSizesTextCountsTheVisitAndStartsTheGame() {
		GameObject[] title = Title();
		string id = PlayerPrefs.GetString("n");
		Assert.Matches("^[0-9]{10}$", id);
		Assert.Equal(48, title[0].guiText.fontSize);
		Assert.True(title[1] == null);
		EngineHost.Reset();
		PlayerPrefs.SetInt("W", 1);
		PlayerPrefs.SetInt("C", 1);
		title = Title();
		Assert.Equal(id, PlayerPrefs.GetString("n"));
		Assert.Equal("AND MY AXE", title[0].guiText.text);
		Assert.True(title[1] != null);
		PlayerPrefs.SetInt("4", 1);
		EngineHost.Click(new Vector3(640, 340, 0));
		EngineHost.Frame();
		Assert.Equal("1", Application.requestedLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("4"));
	}

	[Fact]
	public void TitleButtonsHitTheirInsetAndSetG() {
		GameObject[] title = Title();
		title[3].SetActive(false);
		PlayerPrefs.SetInt("G", 1);
		for (int i = 0; i < 9; i++) {
			PlayerPrefs.SetInt("" + i, 1);
		}
		EngineHost.Click(new Vector3(319, 340, 0));
		EngineHost.Frame();
		EngineHost.Click(new Vector3(640, 389, 0));
		EngineHost.Frame();
		Assert.Null(Application.requestedLevel);
		EngineHost.Click(new Vector3(321, 332, 0));
		EngineHost.Frame();
		Assert.Equal("1", Application.requestedLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("G"));
		Assert.Equal(0, PlayerPrefs.GetInt("8"));
		title[2].SetActive(false);
		title[3].SetActive(true);
		EngineHost.Click(new Vector3(959, 388, 0));
		EngineHost.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("G"));
	}

	/// <summary>The easter egg with count enemies of 1 hp as its conditions, in the level.</summary>
	static GameObject[] Egg(int count) {
		GameObject[] all = new GameObject[count + 1];
		all[0] = Level.Make("Egg", Vector3.zero, typeof(SpriteRenderer), typeof(EasterEgg));
		all[0].GetComponent<EasterEgg>().conditions = new GameObject[count];
		for (int i = 1; i <= count; i++) {
			all[i] = all[0].GetComponent<EasterEgg>().conditions[i - 1] = Level.Make("Baddy", new Vector3(i, 0, 0), typeof(Baddy));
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
			Assert.Equal(0f, sprite.color.a);
			egg[i].GetComponent<Baddy>().Hit();
			EngineHost.Run(0.1f);
		}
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
		Assert.True(egg[2] == null);
		Assert.Equal(0f, egg[0].GetComponent<SpriteRenderer>().color.a);
	}

	/// <summary>Crystals 1 (up right of the bear) and 2, and their holders to the left (effect 0).</summary>
	static Level Crystals(out GameObject[] all) {
		all = new GameObject[4];
		for (int i = 0; i < 4; i += 2) {
			all[i] = Zone("Crystal", new Vector3(35, 201 + i, 0), typeof(Rigidbody2D), typeof(Crystal));
			all[i].rigidbody2D.gravityScale = 0;
			all[i + 1] = Zone("Holder", new Vector3(20 - i, 199.25f, 0), typeof(CrystalHolder));
			all[i].GetComponent<Crystal>().id = all[i + 1].GetComponent<CrystalHolder>().id = 1 + i / 2;
		}
		return Play(false, all);
	}

	/// <summary>Frames until time runs again after a turn: the turn's angle.</summary>
	static float Turn(Level level) {
		do {
			level.Step();
		} while (Time.timeScale == 0);
		Assert.Equal(level.Camera.transform.rotation, level.Bear.transform.rotation);
		Assert.Equal(level.Camera.transform.rotation, level.Fairy.transform.rotation);
		return level.Camera.transform.rotation.eulerAngles.z;
	}

	/// <summary>The bear enters the holder; frames until it takes its crystal or time stops.</summary>
	static void Home(Level level, GameObject[] crystals, int i) {
		EngineHost.Trigger(level.Bear, crystals[i + 1], "Enter");
		for (int frame = 0; frame < 60 && Time.timeScale > 0 && !crystals[i + 1].GetComponent<CrystalHolder>().activated; frame++) {
			level.Step();
		}
		Assert.True(crystals[i + 1].GetComponent<CrystalHolder>().activated);
		Assert.InRange(Socket(crystals, i), 0, 0.3f);
	}

	static float Socket(GameObject[] crystals, int i) {
		return Vector3.Distance(crystals[i].transform.position, crystals[i + 1].transform.position + new Vector3(0, 2.7f, 0));
	}

	[Fact]
	public void CrystalFollowsFlipsGoesHomeAndTurnsBack() {
		GameObject[] crystals;
		Level level = Crystals(out crystals);
		crystals[3].SendMessage("ActivateTrigger");
		EngineHost.Trigger(level.Bear, crystals[0], "Enter");
		level.Run(3);
		Assert.InRange(Vector3.Distance(crystals[0].transform.position, level.Bear.transform.position), 1, 4);
		Assert.InRange(Socket(crystals, 2), 0, 0.3f);
		EngineHost.SetAxis("X", 1);
		level.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(RudeBear.Bear.invert && Fairy.fairy.invert && Physics2D.gravity.y > 0);
		Assert.Equal(180f, Turn(level));
		EngineHost.SetAxis("X", 0);
		Home(level, crystals, 0);
		Assert.False(RudeBear.Bear.invert || Fairy.fairy.invert || Physics2D.gravity.y > 0);
		Assert.Equal(0f, Turn(level));
	}

	[Fact]
	public void CrystalTurnsBackOnlyWhenTheLastHolderTakesACrystal() {
		GameObject[] crystals;
		Level level = Crystals(out crystals);
		EngineHost.Trigger(level.Bear, crystals[0], "Enter");
		EngineHost.Trigger(level.Bear, crystals[2], "Enter");
		EngineHost.SetAxis("X", 1);
		Assert.Equal(180f, Turn(level));
		Home(level, crystals, 0);
		Assert.True(Time.timeScale == 1 && RudeBear.Bear.invert);
		Home(level, crystals, 2);
		Assert.Equal(0f, Turn(level));
	}

	[Fact]
	public void AudioZoneChangesTheMusic() {
		AudioClip song = new AudioClip();
		GameObject[] zones = { Zone("Zone", Vector3.zero, typeof(AudioZone), typeof(SpriteRenderer)), Zone("Zone", Vector3.zero, typeof(AudioZone)) };
		zones[0].GetComponent<AudioZone>().Song = song;
		zones[0].GetComponent<AudioZone>().disappear = true;
		zones[1].GetComponent<AudioZone>().onetime = true;
		Level level = Play(false, zones);
		AudioSource music = level.Camera.audio;
		Assert.False(zones[0].renderer.enabled);
		EngineHost.Trigger(level.Bear, zones[0], "Enter");
		EngineHost.Trigger(level.Bear, zones[0], "Enter");
		Assert.True(music.isPlaying && music.clip == song && music.played.Count == 1);
		EngineHost.Trigger(level.Bear, zones[1], "Enter");
		Assert.False(music.isPlaying);
		music.Play();
		EngineHost.Trigger(level.Bear, zones[1], "Enter");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void SwagcamTurnsRedNearACountingBaddy() {
		Level level = new Level();
		GameObject danger = Level.Child(level.Camera, "Danger", Vector3.zero, typeof(AudioSource), typeof(SoundsAKASWAGCAM));
		SoundsAKASWAGCAM swag = danger.GetComponent<SoundsAKASWAGCAM>();
		swag.redalertsprite = new Material();
		swag.redalerttile = new Material();
		danger.audio.volume = 0;
		GameObject baddy = Level.Make("Baddy", new Vector3(40, 200, 0), typeof(Baddy));
		level.Activate(baddy);
		level.Run(2);
		Assert.InRange(danger.audio.volume, 0.79f, 0.8f);
		Assert.InRange(level.Camera.audio.volume, 0, 0.01f);
		Color32 red = swag.redalerttile.color;
		Assert.True(red.r > 137 && red.g < 171);
		baddy.GetComponent<Baddy>().doesntcount = true;
		level.Run(2);
		Assert.InRange(level.Camera.audio.volume, 0.79f, 0.8f);
		Assert.True(((Color32)swag.redalerttile.color).r < red.r);
	}

	[Fact]
	public void EffectsBuildTheirLooks() {
		Material shared = new Material();
		GameObject[] effects = { Level.Make("Bubble", Vector3.zero, typeof(MeshFilter), typeof(LineRenderer), typeof(SpeechBubble)),
			Level.Make("Text", Vector3.zero, typeof(TextMesh), typeof(Renderer), typeof(TextMeshNormals)),
			Level.Make("Bolt", Vector3.zero, typeof(Renderer), typeof(LightningBolt)), Level.Make("Bolt", Vector3.zero, typeof(Renderer), typeof(LightningBolt)),
			Level.Make("Grafitti", Vector3.zero, typeof(TextMesh), typeof(Renderer), typeof(Grafitti)) };
		effects[1].GetComponent<TextMesh>().font = new Font { material = new Material { mainTexture = new Texture() } };
		effects[2].renderer.sharedMaterial = effects[3].renderer.sharedMaterial = shared;
		effects[4].GetComponent<Grafitti>().trigger = 7;
		foreach (GameObject effect in effects) {
			effect.SetActive(true);
		}
		EngineHost.Frame();
		Mesh mesh = effects[0].GetComponent<MeshFilter>().mesh;
		Assert.Equal(408, mesh.vertices.Length);
		Assert.Equal(3 * 406, mesh.triangles.Length);
		Assert.Equal(401, effects[0].GetComponent<LineRenderer>().positions.Length);
		Assert.Equal(effects[1].GetComponent<TextMesh>().font.material.mainTexture, effects[1].renderer.material.mainTexture);
		Assert.NotEqual(effects[2].renderer.material.GetFloat("_StartSeed"), effects[3].renderer.material.GetFloat("_StartSeed"));
		Assert.Equal(0f, shared.GetFloat("_StartSeed"));
		Assert.False(effects[4].renderer.enabled);
		Assert.Equal("&Grafitti7", effects[4].name);
		Assert.DoesNotContain(EngineHost.log, line => line.StartsWith("Error"));
	}
}
