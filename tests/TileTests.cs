// Tiles and colliders: Tiler, Snap, BackgroundSnap, SnapTrap and ColliderCreator on
// scenes of Snap tiles, one tile being Snap.scale (2.5) wide.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of tiling and collider building on grid scenes. Tiles are placed in tile units and
/// activated together by Play in one frame.
/// </summary>
public class TileTests : EngineTest {
	/// <summary>
	/// Matches Snap.scale, so column and row times tile give world positions.
	/// </summary>
	const float tile = 2.5f;
	/// <summary>
	/// Every object the test makes, which Play activates all at once.
	/// </summary>
	readonly List<GameObject> scene = new List<GameObject>();

	GameObject Tile(string walltype, float column, float row) {
		GameObject go = Level.Make(walltype, new Vector3(column * tile, row * tile, 0), typeof(SpriteRenderer), typeof(Snap));
		go.GetComponent<Snap>().walltype = walltype;
		scene.Add(go);
		return go;
	}

	/// <summary>A Tiler whose sprite arrays each hold one sprite named after the array.</summary>
	Tiler MakeTiler() {
		Tiler tiler = Level.Make("tiler", Vector3.zero, typeof(Tiler)).GetComponent<Tiler>();
		foreach (string array in new string[] { "chunk", "floortiles", "walltiles", "BL", "BR", "B", "anytile" })
			typeof(Tiler).GetField(array).SetValue(tiler, new Sprite[] { new Sprite { name = array } });
		scene.Add(tiler.gameObject);
		return tiler;
	}

	ColliderCreator MakeCreator() {
		ColliderCreator creator = Level.Make("colliders", Vector3.zero, typeof(ColliderCreator)).GetComponent<ColliderCreator>();
		creator.BrickWallMaterial = new PhysicsMaterial2D { name = "wall" };
		creator.BrickFloorMaterial = new PhysicsMaterial2D { name = "floor" };
		creator.SpikesMaterial = new PhysicsMaterial2D { name = "spikes" };
		scene.Add(creator.gameObject);
		return creator;
	}

	void Play() {
		foreach (GameObject go in scene) go.SetActive(true);
		EngineHost.Frame();
		// A scene must build without any log entry starting with "Error".
		Assert.DoesNotContain(EngineHost.log, line => line.StartsWith("Error"));
	}

	static void Links(GameObject go, string up, string down, string left, string right) {
		Snap snap = go.GetComponent<Snap>();
		// Expected neighbour types in the order up, down, left, right.
		Assert.Equal(new string[] { up, down, left, right }, new string[] { snap.up, snap.down, snap.left, snap.right });
	}

	string SpriteOf(GameObject go) {
		Sprite sprite = go.GetComponent<SpriteRenderer>().sprite;
		return sprite == null ? null : sprite.name;
	}

	/// <summary>The collider object of that name: its box at the centre and size given, and the tiles under it.</summary>
	static BoxCollider2D Box(string name, float x, float y, float width, float height, string material, params GameObject[] tiles) {
		GameObject found = null;
		// Collider objects are found by name; when names repeat, the last match wins.
		foreach (BoxCollider2D box in Object.FindObjectsOfType(typeof(BoxCollider2D)))
			if (box.name == name) found = box.gameObject;
		Assert.True(found != null, name + " missing");
		BoxCollider2D collider = found.GetComponent<BoxCollider2D>();
		Assert.True(found.transform.position == new Vector3(x, y, 0), name + " at " + found.transform.position);
		Assert.True(collider.size == new Vector2(width, height), name + " size " + collider.size);
		Assert.Equal(material, collider.sharedMaterial.name);
		// The tiles must be reparented under the collider object, and nothing else may be.
		foreach (GameObject go in tiles) Assert.Same(found.transform, go.transform.parent);
		Assert.Equal(tiles.Length, found.transform.childCount);
		return collider;
	}

	[Fact]
	public void TilerLinksNeighboursAndTilesSettle() {
		// vSync 0 and time scale 0.5 are set so the test can see setup change them to 1 and 1,
		// with a target of 60 fps.
		QualitySettings.vSyncCount = 0;
		Time.timeScale = 0.5f;
		MakeTiler();
		GameObject bottom = Tile("brickwall", 0, 0), top = Tile("brickwall", 0, 1), spike = Tile("spikeup", 0, 2);
		GameObject floor = Tile("brickfloor", 1, 0), hanging = Tile("spikedown", 3, 5);
		hanging.GetComponent<Snap>().overridelayer = true;
		// overridelayer keeps the sorting order of 3 set by hand.
		hanging.GetComponent<SpriteRenderer>().sortingOrder = 3;
		GameObject background = Level.Make("background", Vector3.zero, typeof(SpriteRenderer), typeof(BackgroundSnap));
		GameObject trap = Level.Make("trap", Vector3.zero, typeof(Rigidbody2D), typeof(SnapTrap));
		trap.GetComponent<SnapTrap>().angularvelocity = 90;
		// The trap without a Rigidbody2D must set up without logging an error.
		scene.AddRange(new GameObject[] { background, trap, Level.Make("trap without body", Vector3.zero, typeof(SnapTrap)) });
		Play();

		Assert.Equal(new object[] { 60, 1, 1f }, new object[] { Application.targetFrameRate, QualitySettings.vSyncCount, Time.timeScale });
		// "Blank" marks a side with no neighbouring tile.
		Links(bottom, "brickwall", "Blank", "Blank", "brickfloor");
		Links(top, "spikeup", "brickwall", "Blank", "Blank");
		Links(spike, "Blank", "brickwall", "Blank", "Blank");
		Links(floor, "Blank", "Blank", "brickwall", "Blank");
		// The spike gets no sprite from the Tiler.
		Assert.Equal(new string[] { "BL", "walltiles", "floortiles", null }, new string[] { SpriteOf(bottom), SpriteOf(top), SpriteOf(floor), SpriteOf(spike) });
		Assert.True(bottom.isStatic && spike.isStatic && background.isStatic);
		// bottom gets layer 0 order 0, spike layer 11 order -1, hanging layer 11 with its kept
		// order 3, and the background order -2.
		Assert.Equal(new int[] { 0, 0, 11, -1, 11, 3, -2 }, new int[] { bottom.layer, bottom.GetComponent<SpriteRenderer>().sortingOrder,
			spike.layer, spike.GetComponent<SpriteRenderer>().sortingOrder, hanging.layer, hanging.GetComponent<SpriteRenderer>().sortingOrder,
			background.GetComponent<SpriteRenderer>().sortingOrder });
		// The angularvelocity of 90 ends up applied as -90.
		Assert.Equal(-90f, trap.rigidbody2D.angularVelocity);
	}

	[Fact]
	public void SpriteFollowsBrickLinksAndAnEmptyArrayIsReported() {
		// An empty chunk array has to show up in the log line checked at the end.
		MakeTiler().chunk = new Sprite[0];
		GameObject[,] block = new GameObject[3, 3];
		for (int column = 0; column < 3; column++)
			for (int row = 0; row < 3; row++) block[column, row] = Tile("brickwall", column, row);
		GameObject alone = Tile("brickfloor", 4, 0);
		Play();

		// In the 3x3 block, the bottom row gets BL, B, BR, the middle row anytile, B, anytile, and
		// the top row floortiles. The lone floor tile gets no sprite.
		Assert.Equal(new string[] { "BL", "B", "BR", "anytile", "B", "anytile", "floortiles", "floortiles", "floortiles", null },
			new string[] { SpriteOf(block[0, 0]), SpriteOf(block[1, 0]), SpriteOf(block[2, 0]), SpriteOf(block[0, 1]), SpriteOf(block[1, 1]),
				SpriteOf(block[2, 1]), SpriteOf(block[0, 2]), SpriteOf(block[1, 2]), SpriteOf(block[2, 2]), SpriteOf(alone) });
		Assert.Contains("Log: array UnityEngine.Sprite[] is 0", EngineHost.log);
	}

	[Fact]
	public void AGapStartsANewRun() {
		MakeTiler();
		MakeCreator();
		// 2.4 is off the grid but rounds to the second row, so it still joins the first run.
		GameObject first = Tile("brickwall", 0, 0), second = Tile("brickwall", 0, 2.4f / tile), third = Tile("brickwall", 0, 3), fourth = Tile("brickwall", 0, 4);
		GameObject left = Tile("brickfloor", 0, -2), right = Tile("brickfloor", 2, -2);
		Play();

		// The empty row 2 splits the wall into two runs, so second has no wall above it and third
		// none below.
		Links(second, "Blank", "brickwall", "Blank", "Blank");
		Links(third, "brickwall", "Blank", "Blank", "Blank");
		Links(left, "Blank", "Blank", "Blank", "Blank");
		Assert.Equal("Blank", right.GetComponent<Snap>().left);
		// The first run spans y 0 to 2.5, giving a centre of 1.25 and a height of two tiles. The
		// second spans 7.5 to 10, giving a centre of 8.75.
		Box("CV0,0", 0, 1.25f, tile, 2 * tile, "wall", first, second);
		Box("CV0,1", 0, 8.75f, tile, 2 * tile, "wall", third, fourth);
		// The floors at columns 0 and 2 leave column 1 empty, so they form two one-tile runs at x
		// 0 and 5.
		Box("CH0,0", 0, -5, tile, tile, "floor", left);
		Box("CH0,1", 5, -5, tile, tile, "floor", right);
		// Snapping links the tile to the grid but leaves its position off the grid at 2.4.
		Assert.True(second.transform.position == new Vector3(0, 2.4f, 0));
	}

	[Fact]
	public void CollidersMergeRunsAndIgnoreLayerPairs() {
		MakeCreator();
		GameObject[] wall = { Tile("brickwall", 4, 0), Tile("brickwall", 4, 1), Tile("brickwall", 4, 2) };
		GameObject[] floor = { Tile("brickfloor", 0, -2), Tile("brickfloor", 1, -2) };
		GameObject[] spikes = { Tile("spikeup", 0, -1), Tile("spikeup", 1, -1) };
		Play();

		int[,] pairs = { { 8, 9 }, { 9, 9 }, { 10, 0 }, { 10, 8 }, { 10, 10 }, { 13, 14 } };
		// Each listed pair of layers is set to ignore collisions. The pairs 8 with 8 and 0 with 11
		// are left colliding.
		for (int i = 0; i < pairs.GetLength(0); i++) Assert.True(Physics2D.GetIgnoreLayerCollision(pairs[i, 0], pairs[i, 1]));
		Assert.False(Physics2D.GetIgnoreLayerCollision(8, 8) || Physics2D.GetIgnoreLayerCollision(0, 11));
		// The wall in column 4 spans rows 0 to 2: x 10, centre y 2.5, height 7.5. It is a solid
		// collider, not a trigger.
		Assert.False(Box("CV0,0", 10, 2.5f, tile, 3 * tile, "wall", wall).isTrigger);
		Box("CH0,0", 1.25f, -5, 2 * tile, tile, "floor", floor);
		// The up spikes in row -1 (y -2.5) get a box 0.9 lower at -3.4, 0.7 thick and 3.75 long.
		BoxCollider2D up = Box("SU0,0", 1.25f, -3.4f, 1.5f * tile, 0.7f, "spikes", spikes);
		Assert.True(up.isTrigger);
		Assert.Equal("Death", up.tag);
	}

	[Fact]
	public void SpikesBecomeDeathTriggersShiftedTowardTheirTips() {
		MakeCreator();
		GameObject[] left = { Tile("spikeleft", 0, 0), Tile("spikeleft", 0, 1), Tile("spikeleft", 0, 4) };
		GameObject right = Tile("spikeright", 8, 0);
		GameObject[] down = { Tile("spikedown", 0, 8), Tile("spikedown", 1, 8) };
		Play();

		// Spike boxes sit 0.9 from the tile centres: left spikes at x 0.9, right spikes at 19.1
		// from 20, down spikes at 20.9 from 20. A run of n tiles is n - 0.5 tiles long, so two
		// tiles give 3.75 and one tile gives 1.25.
		foreach (BoxCollider2D box in new BoxCollider2D[] {
			Box("SL0,0", 0.9f, 1.25f, 0.7f, 1.5f * tile, "spikes", left[0], left[1]),
			Box("SL0,1", 0.9f, 10, 0.7f, tile / 2, "spikes", left[2]),
			Box("SR0,0", 19.1f, 0, 0.7f, tile / 2, "spikes", right),
			Box("SD0,0", 1.25f, 20.9f, 1.5f * tile, 0.7f, "spikes", down) })
			Assert.True(box.isTrigger && box.tag == "Death", box.name);
	}
}
