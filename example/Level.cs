/*
 * Builds the level that the scripts expect to find together, as a scene would hold it, since no
 * scene is shipped: the main camera with its texts and online handler, the multiplayer room's
 * PhotonManager, the health and fade overlays, a few tiles with the Tiler and ColliderCreator, the
 * bear with every object, sprite and prefab its fields name, the rope, the fairy and Claire.
 * Everything starts inactive so that the fields can be set first; Activate wakes it in the order
 * the scripts rely on, the bear last. After each physics step it reports the contacts of the bear
 * and Claire with the floor, the part of the engine's collision system that the start needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level {

	public GameObject Camera, Health, Fader, Tiles, Bear, Rope, Fairy, Claire;
	public GameObject Floor;
	public float FloorTop;
	readonly List<GameObject> roots = new List<GameObject>();
	readonly HashSet<GameObject> grounded = new HashSet<GameObject>();

	/// <summary>The level with the bear at start; intro gives the first visit's opening.</summary>
	public Level(bool intro = false) {
		Camera = Root("Main Camera", new Vector3(0, 0, -5), typeof(UnityEngine.Camera), typeof(AudioSource), typeof(Camerapan), typeof(Vlambeer), typeof(TextEntry), typeof(OnlineHandler));
		Camera.tag = "MainCamera";
		Camera.GetComponent<UnityEngine.Camera>().orthographicSize = 10;
		Child(Camera, "Enter", new Vector3(0, 1, 5), typeof(TextMesh), typeof(Renderer)).GetComponent<TextMesh>().text = "Enter your name:";
		Child(Camera, "Message", new Vector3(0, 0, 5), typeof(TextMesh), typeof(Renderer));
		Camera.GetComponent<OnlineHandler>().BearCorpse = BearCorpse();

		Root("Photon", Vector3.zero, typeof(PhotonManager));
		Health = Root("HP", new Vector3(0.5f, 0.5f, 0), typeof(GUITexture), typeof(AudioSource), typeof(HP));
		Fader = Root("Fade", new Vector3(0.5f, 0.5f, 0), typeof(GUITexture), typeof(Fade));

		Tiles = Root("Tiles", Vector3.zero, typeof(Tiler), typeof(ColliderCreator));
		Tiler tiler = Tiles.GetComponent<Tiler>();
		tiler.walltiles = Sprites("wall", 2);
		tiler.floortiles = Sprites("floor", 2);
		tiler.anytile = Sprites("any", 1);
		tiler.BR = Sprites("BR", 1);
		tiler.BL = Sprites("BL", 1);
		tiler.B = Sprites("B", 1);
		tiler.chunk = Sprites("chunk", 1);
		ColliderCreator creator = Tiles.GetComponent<ColliderCreator>();
		creator.BrickWallMaterial = new PhysicsMaterial2D();
		creator.BrickFloorMaterial = new PhysicsMaterial2D();
		creator.SpikesMaterial = new PhysicsMaterial2D();
		// The floor runs under the intro's start point and both of Claire's fixed points.
		float floory = 79 * Snap.scale;
		for (int i = -4; i <= 17; i++) {
			Tile("brickfloor", i * Snap.scale, floory);
		}
		Tile("brickwall", -5 * Snap.scale, floory + Snap.scale);
		Tile("brickwall", -5 * Snap.scale, floory + 2 * Snap.scale);
		Tile("spikeup", 18 * Snap.scale, floory);
		FloorTop = floory + Snap.scale / 2f;

		Claire = Root("Claire", new Vector3(27, FloorTop + 0.5f, 0), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Claire));
		Claire.layer = 8;
		Claire claire = Claire.GetComponent<Claire>();
		claire.THEclaire = true;
		claire.walkingleft = Sprites("claireleft", 4);
		claire.walkingright = Sprites("claireright", 4);
		Child(Claire, "Text", new Vector3(0, 2, 0), typeof(TextMesh), typeof(Renderer));

		Fairy = Root("Fairy", new Vector3(28, FloorTop + 3, 0), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Fairy));
		Fairy.layer = 10;
		Fairy.rigidbody2D.gravityScale = 0;
		Fairy.collider2D.sharedMaterial = new PhysicsMaterial2D();
		Fairy fairy = Fairy.GetComponent<Fairy>();
		fairy.Hotspot = Child(Fairy, "Laser", Vector3.zero, typeof(LineRenderer));
		fairy.Hotspot.GetComponent<LineRenderer>().SetVertexCount(2);
		fairy.spriterender = Child(Fairy, "Sprite", Vector3.zero, typeof(SpriteRenderer));
		fairy.leftones = Sprites("fairyleft", 4);
		fairy.rightones = Sprites("fairyright", 4);

		EngineHost.contacts = Contacts;
		Rope = Root("Rope", Vector3.zero, typeof(LineRenderer), typeof(Rope));
		Rope.GetComponent<Rope>().ropepiece = RopePiece();
		Rope.GetComponent<Rope>().Winrar = new Material();

		Bear = BuildBear(intro);
		roots.Remove(Bear);
		roots.Add(Bear);
	}

	GameObject BuildBear(bool intro) {
		GameObject bear = Root("Rude Bear", new Vector3(30, FloorTop + 0.5f, 0), typeof(Rigidbody2D), typeof(SpringJoint2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(RudeBear));
		bear.layer = 8;
		RudeBear rb = bear.GetComponent<RudeBear>();
		rb.intro = intro;
		rb.breadcrumb = Prefab("breadcrumb");
		rb.Hotspot = Child(bear, "Hotspot", new Vector3(0.3f, 0.2f, 0), typeof(BoxCollider2D), typeof(Hotspot));
		rb.Hotspot.collider2D.isTrigger = true;
		// Inside the bear's box, on a layer that meets the rope pieces and that the fairy's rays skip.
		rb.Hotspot.layer = 10;
		((BoxCollider2D)rb.Hotspot.collider2D).size = new Vector2(0.3f, 0.3f);
		rb.rudetext = Child(bear, "rudetext", new Vector3(0, 2, 0), typeof(TextMesh), typeof(Renderer), typeof(rudetext));
		rb.super = Child(bear, "super", Vector3.zero, typeof(SpriteRenderer));
		rb.super.renderer.enabled = false;
		rb.light1 = Child(bear, "light1", Vector3.zero, typeof(ParticleSystem));
		rb.light2 = Child(bear, "light2", Vector3.zero, typeof(ParticleSystem));
		rb.blood = Child(bear, "blood", Vector3.zero, typeof(ParticleSystem), typeof(AudioSource));
		rb.blood.particleSystem.enableEmission = false;
		rb.blood.audio.enabled = false;
		rb.bloodsound = Child(bear, "bloodsound", Vector3.zero, typeof(AudioSource));
		rb.bloodsound.audio.enabled = false;
		rb.fire = Effect(bear, "fire");
		rb.ice = Effect(bear, "ice");
		rb.lightning = Effect(bear, "lightning");
		rb.walking = Sprites("walking", 4);
		rb.walkingleft = Sprites("walkingleft", 4);
		rb.saiyanwalk = Sprites("saiyanwalk", 4);
		rb.saiyanwalkright = Sprites("saiyanwalkright", 4);
		foreach (string name in new string[] { "walling", "wallingleft", "wallingdown", "wallingdownleft", "jumping", "jumpingleft", "standing", "standingleft",
			"falling", "fallingleft", "skidtoright", "skidtoleft", "Dive", "saiyanjump", "saiyanfly", "saiyansummon", "saiyanattack", "saiyanwall",
			"saiyanjumpleft", "saiyanflyleft", "saiyansummonleft", "saiyanattackleft", "saiyanwallleft", "saiyanstandright", "saiyanstandleft",
			"saiyandeadright", "saiyandeadleft", "saiyantransformright", "saiyantransformleft" }) {
			typeof(RudeBear).GetField(name).SetValue(rb, new Sprite { name = name });
		}
		rb.dethsound = new AudioClip { name = "deth" };
		return bear;
	}

	/// <summary>A corpse as the online handler spawns it: body, blood and the text for its message.</summary>
	GameObject BearCorpse() {
		GameObject corpse = Make("BearCorpse", Vector3.zero, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Corpse));
		corpse.GetComponent<Corpse>().mass = 1;
		corpse.GetComponent<Corpse>().basescale = 1;
		corpse.GetComponent<Corpse>().blood = Child(corpse, "blood", Vector3.zero, typeof(ParticleSystem));
		Child(corpse, "Text", Vector3.zero, typeof(TextMesh), typeof(Renderer)).renderer.enabled = false;
		return EngineHost.Prefab(corpse);
	}

	/// <summary>A rope piece: body, hinge and collider, with the spinning Sword and its blade.</summary>
	GameObject RopePiece() {
		GameObject piece = Make("ropepiece", Vector3.zero, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(BoxCollider2D), typeof(Baserope));
		piece.layer = 9;
		piece.GetComponent<Baserope>().swordend = new AudioClip { name = "swordend" };
		GameObject sword = Child(piece, "Sword", Vector3.zero, typeof(BoxCollider2D), typeof(Sword));
		sword.collider2D.isTrigger = true;
		sword.GetComponent<Sword>().axe = new Sprite { name = "axe" };
		Child(sword, "Blade", Vector3.zero, typeof(SpriteRenderer), typeof(AudioSource)).renderer.enabled = false;
		return EngineHost.Prefab(piece);
	}

	/// <summary>Wakes the level in the order the scripts rely on: the camera, the room, overlays,
	/// tiles, Claire, the fairy, the rope, then the extras given, and the bear last.</summary>
	public void Activate(params GameObject[] extras) {
		List<GameObject> order = new List<GameObject>(roots);
		order.InsertRange(order.Count - 1, extras);
		foreach (GameObject go in order) {
			go.SetActive(true);
		}
	}

	/// <summary>One frame.</summary>
	public void Step() {
		EngineHost.Frame();
	}

	/// <summary>The contacts of the bear and Claire with the floor, as the collision system reports them.</summary>
	void Contacts() {
		if (Floor == null) {
			foreach (BoxCollider2D box in UnityEngine.Object.FindObjectsOfType(typeof(BoxCollider2D))) {
				if (box.name.StartsWith("CH")) {
					Floor = box.gameObject;
				}
			}
		}
		if (Floor != null) {
			Ground(Bear);
			Ground(Claire);
		}
	}

	void Ground(GameObject go) {
		if (go == null) {
			return;
		}
		Rigidbody2D body = go.rigidbody2D;
		Bounds floor = Floor.collider2D.bounds;
		Vector3 p = go.transform.position;
		bool over = p.x >= floor.min.x && p.x <= floor.max.x;
		if (over && p.y - 0.5f <= FloorTop && body.velocity.y <= 0) {
			go.transform.position = new Vector3(p.x, FloorTop + 0.5f, p.z);
			EngineHost.Collide(go, Floor, grounded.Contains(go) ? "Stay" : "Enter", new Vector2(0, 1), new Vector2(p.x, FloorTop));
			body.velocity = new Vector2(body.velocity.x, Mathf.Max(0, body.velocity.y));
			grounded.Add(go);
		}
		else if (grounded.Contains(go) && p.y - 0.5f > FloorTop + 0.05f) {
			EngineHost.Collide(go, Floor, "Exit", new Vector2(0, 1), new Vector2(p.x, FloorTop));
			grounded.Remove(go);
		}
	}

	/// <summary>Runs frames for a span of time at the frame rate in force.</summary>
	public void Run(float seconds) {
		EngineHost.Run(seconds);
	}

	GameObject Root(string name, Vector3 position, params Type[] components) {
		GameObject go = Make(name, position, components);
		roots.Add(go);
		return go;
	}

	void Tile(string walltype, float x, float y) {
		GameObject tile = Child(Tiles, walltype, new Vector3(x, y, 0), typeof(SpriteRenderer), typeof(Snap));
		tile.GetComponent<Snap>().walltype = walltype;
	}

	static GameObject Effect(GameObject parent, string name) {
		GameObject effect = Child(parent, name, Vector3.zero, typeof(ParticleSystem), typeof(AudioSource));
		effect.audio.clip = new AudioClip { name = name };
		effect.particleSystem.enableEmission = false;
		return effect;
	}

	/// <summary>An inactive object with the components given.</summary>
	public static GameObject Make(string name, Vector3 position, params Type[] components) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		foreach (Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	/// <summary>A child at a local position, sharing its parent's layer.</summary>
	public static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components) {
		GameObject go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		foreach (Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	static GameObject Prefab(string name) {
		return EngineHost.Prefab(new GameObject(name));
	}

	public static Sprite[] Sprites(string name, int count) {
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++) {
			sprites[i] = new Sprite { name = name + i };
		}
		return sprites;
	}
}
