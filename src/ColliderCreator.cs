/*
 * Builds merged 2D physics colliders once at startup from grid-snapped level tiles. Start first
 * sets layer pairs that ignore each other. It then runs MakeColliders and MakeSpikes, and each
 * scans the scene for Snap components and picks tiles by their walltype string. Tiles are grouped
 * into lines that share one exact coordinate, and each line is split into runs of tiles exactly
 * one Snap.scale apart. Each run becomes a new GameObject with a BoxCollider2D spanning the run,
 * and the run's tiles are then reparented under it. Brick tiles get solid colliders, while spike
 * tiles get thinner trigger colliders tagged "Death" and shifted off the tile line.
 */
using UnityEngine;
using System.Collections.Generic;
using System;//Needed for Comparison

public class ColliderCreator : MonoBehaviour {
	/// <summary>
	/// Thickness of a spike collider as a fraction of Snap.scale; with scale 1 a spike box is 0.28
	/// units thick across its run.
	/// </summary>
	private const float spikeheight = .28f;
	/// <summary>
	/// Each list holds one GameObject per merged run, in creation order, so the running index
	/// Firstsnapx in the builders always points at the last one added.
	/// </summary>
	List<GameObject> wallcolliders;
	List<GameObject> floorcolliders;
	/// <summary>
	/// One list per spike direction, each filled by its own block in MakeSpikes and indexed by a
	/// Firstsnapx counter that is reset for that block.
	/// </summary>
	List<GameObject> Downspikes;
	List<GameObject> Rightspikes;
	List<GameObject> Leftspikes;
	List<GameObject> Upspikes;
	/// <summary>
	/// Public so they can be set in the Unity Inspector; they are assigned as sharedMaterial, so
	/// every collider of one kind refers to the same material asset.
	/// </summary>
	public PhysicsMaterial2D BrickWallMaterial;
	public PhysicsMaterial2D BrickFloorMaterial;
	public PhysicsMaterial2D SpikesMaterial;
	// Use this for initialization
	void Start () {
		// Physics2D.IgnoreLayerCollision changes the project-wide layer collision matrix, not just
		// this object, so these pairs stop colliding for every object on those layers until it is
		// changed again.
		Physics2D.IgnoreLayerCollision(8 ,9);
		Physics2D.IgnoreLayerCollision(9 ,9);
		Physics2D.IgnoreLayerCollision(10,0);
		Physics2D.IgnoreLayerCollision(10,8);
		Physics2D.IgnoreLayerCollision(10,10);
		Physics2D.IgnoreLayerCollision(13,14);
		// Both builders select disjoint walltype values, so each tile is grouped and reparented by
		// at most one of them.
		MakeColliders ();
		MakeSpikes();
	}
	//Find all liests of snaps with like x and y, then in order of them (x + increse), create a list. Then copy the defenition for 
	void MakeSpikes(){
		Downspikes = new List<GameObject>();
		Leftspikes = new List<GameObject>();
		Upspikes = new List<GameObject> ();
		Rightspikes = new List<GameObject> ();
		// Per direction, a list of lines: each inner list holds the tiles that share one exact x
		// (left, right) or y (up, down).
		List<List<Snap>> Wallrowslongleft = new List<List<Snap>>();
		List<List<Snap>> Wallrowslongright = new List<List<Snap>>();
		List<List<Snap>> Wallrowslongup = new List<List<Snap>>();
		List<List<Snap>> Wallrowslongdown = new List<List<Snap>>();
		List<Snap> Walltilesleft = new List<Snap>();
		List<Snap> Walltilesdown = new List<Snap>();
		List<Snap> Walltilesright = new List<Snap>();
		List<Snap> Walltilesup = new List<Snap>();
		// FindObjectsOfType returns active Snap components in no guaranteed order, so the sorts
		// below are needed before grouping.
		Snap[] Tiles = FindObjectsOfType(typeof(Snap)) as Snap[];//The type is defined here
		foreach (Snap Tile in Tiles){
			// walltype is matched exactly; tiles with any other value, including the brick types,
			// are skipped here.
			if (Tile.walltype == "spikeup"){
				Walltilesup.Add(Tile);
			}else if (Tile.walltype == "spikedown"){
				Walltilesdown.Add(Tile);
			}else if (Tile.walltype == "spikeleft"){
				Walltilesleft.Add(Tile);
			}else if (Tile.walltype == "spikeright"){
				Walltilesright.Add(Tile);
			}
		}
		// Left and right spikes form vertical lines and are sorted by x, while up and down spikes
		// are sorted by y, so tiles with equal coordinates sit next to each other for the grouping
		// loops.
		Walltilesleft.Sort (delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.x.CompareTo(Tile2.transform.position.x); });
		Walltilesright.Sort (delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.x.CompareTo(Tile2.transform.position.x); });
		Walltilesup.Sort (delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.y.CompareTo(Tile2.transform.position.y); });
		Walltilesdown.Sort (delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.y.CompareTo(Tile2.transform.position.y); });
		int currentstep = 0;
			// Sorted x values 2, 2, 5 give groups [2, 2] and [5]. At the tile with x 5 the test
			// fails, so currentstep moves on and a-- retries that tile, which then opens a new
			// group. Equality is exact, so tiles off by a tiny float amount land in separate
			// lines.
			for (int a = 0; a < Walltilesleft.Count; a++){
				if (currentstep >= Wallrowslongleft.Count){
					Wallrowslongleft.Add(new List<Snap>());
					Wallrowslongleft[currentstep].Add(Walltilesleft[a]);
				}
				else if ((Walltilesleft[a].transform.position.x) == (Wallrowslongleft[currentstep][0].transform.position.x) ){
					Wallrowslongleft[currentstep].Add(Walltilesleft[a]);
				}
				else {
					currentstep ++;
					a--;
				}//So Wallrowslongleft is piles in the same x value
			}
			currentstep = 0;
			for (int a = 0; a < Walltilesup.Count; a++){
				if (currentstep >= Wallrowslongup.Count){
					Wallrowslongup.Add(new List<Snap>());
					Wallrowslongup[currentstep].Add(Walltilesup[a]);
				}else if ((Walltilesup[a].transform.position.y) == (Wallrowslongup[currentstep][0].transform.position.y) ){
					Wallrowslongup[currentstep].Add(Walltilesup[a]);
				}else {
					currentstep ++;
					a--;
				}
			}//Function for the loop is move onto the next list if the y value is different, add to the list if it is similar else skip this (for loop) iteration
		// Firstsnapx is the index of the open collider in Leftspikes; it keeps counting across all
		// lines instead of restarting per line.
		int Firstsnapx = -1;
			for (int a = 0; a < Wallrowslongleft.Count; a++){//Now to actually get the layers
				// Within a line, order by y so consecutive tiles can be tested for adjacency.
				Wallrowslongleft[a].Sort(delegate(Snap Tile1, Snap Tile2) {return Tile1.transform.position.y.CompareTo(Tile2.transform.position.y);});
				// -1000f marks that no run is open; Startsnap holds the grid-rounded start of the
				// open run and second its end once it closes.
				float Firstsnapy = -1000f;
				float Startsnap = 0f;
				float second = 0f;
				for (int b = 0; b < Wallrowslongleft[a].Count; b++){//Double for loop woo
					if (Firstsnapy == -1000f){
						Firstsnapx++;
						Leftspikes.Add (new GameObject());
						// Rounds to the nearest multiple of Snap.scale: with scale 0.5 and y 1.26,
						// 1.26/0.5 = 2.52 rounds to 3, giving 1.5.
						Startsnap = Mathf.RoundToInt((Wallrowslongleft[a][b].transform.position.y)/Snap.scale) *Snap.scale;//Gets a snap
						Firstsnapy = Startsnap;
						Wallrowslongleft[a][b].tempparent = Leftspikes[Firstsnapx].transform ;//Sets tempparent as Firstsnapx (the current colider)
					}
					else if (Mathf.Abs(Mathf.RoundToInt((Firstsnapy - (Wallrowslongleft[a][b].transform.position.y)) /Snap.scale) *Snap.scale) == Snap.scale ){
						Wallrowslongleft[a][b].tempparent = Leftspikes[Firstsnapx].transform ;//if they are sequential, add and change Firstsnapy
						Firstsnapy = (Mathf.RoundToInt((Wallrowslongleft[a][b].transform.position.y)/Snap.scale) *Snap.scale);
					}else{//If the walls in this row dont follow (either mess up in the level editor, create a new collider)
						// Firstsnapy still holds the last joined tile's rounded y, so the run
						// spans Startsnap to second.
						second = Firstsnapy;
						Firstsnapy = -1000f;
						// Centre y is the midpoint of the first and last tile, and x is the line's
						// x shifted by Snap.scale/2*0.72 in +x, which is 0.36 with scale 1.
						Leftspikes[Firstsnapx].transform.position = new Vector3((Wallrowslongleft[a][0].transform.position.x) + (((Snap.scale /2f)*.72f)),(Startsnap+second)/2f ,(Wallrowslongleft[a][0].transform.position.z)) ;
						Leftspikes[Firstsnapx].AddComponent<BoxCollider2D>();
						// Width is spikeheight of a cell, and height is half a cell plus the run
						// span. Three tiles at y 0, 1, 2 with scale 1 give a 0.28 by 2.5 box
						// centred at y 1.
						Leftspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale * spikeheight, Snap.scale/2f + (Mathf.Abs(second-Startsnap)) );
						Leftspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
						Leftspikes[Firstsnapx].name = "SL" + a + "," + Firstsnapx ;
						// As a trigger the box only reports overlaps and does not block bodies.
						Leftspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
						Leftspikes[Firstsnapx].tag = "Death";
                        // Stepping b back re-examines the tile that broke the run; with Firstsnapy
                        // reset, that tile opens the next collider.
                        b--;
					}
				}
                    // The last run of the line is still open after the loop, so it is closed with
                    // the same steps. A line always holds at least one tile, so a collider is
                    // always open here.
                    second = Firstsnapy;
                    Firstsnapy = -1000f;
                    Leftspikes[Firstsnapx].transform.position = new Vector3((Wallrowslongleft[a][0].transform.position.x) + (((Snap.scale / 2f) * .72f)), (Startsnap + second) / 2f, (Wallrowslongleft[a][0].transform.position.z));
                    Leftspikes[Firstsnapx].AddComponent<BoxCollider2D>();
                    Leftspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale * spikeheight, Snap.scale / 2f + (Mathf.Abs(second - Startsnap)));
                    Leftspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
                    Leftspikes[Firstsnapx].name = "SL" + a + "," + Firstsnapx;
                    Leftspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
                    Leftspikes[Firstsnapx].tag = "Death";//Finish colider then do the stuff
				// Reparenting waits until the collider's position is set. Unity keeps a child's
				// world position when its parent changes, but moving the parent afterwards would
				// drag its children with it.
				for (int b = 0; b < Wallrowslongleft[a].Count; b++){
					Wallrowslongleft[a][b].transform.parent = Wallrowslongleft[a][b].tempparent;
				}
			}
			Firstsnapx = -1;
			for (int a = 0; a < Wallrowslongup.Count; a++){//Now to actually get the layers
				// Up-spike lines are horizontal, so tiles are ordered by x and runs are measured
				// along x.
				Wallrowslongup[a].Sort(delegate(Snap Tile1, Snap Tile2) {return Tile1.transform.position.x.CompareTo(Tile2.transform.position.x);});
				float Firstsnapy = -1000f;
				float Startsnap = 0f;
				float second = 0f;
				for (int b = 0; b < Wallrowslongup[a].Count; b++){//Double for loop woo
					if (Firstsnapy == -1000f){
						Firstsnapx++;
						Upspikes.Add (new GameObject());
						Startsnap = Mathf.RoundToInt((Wallrowslongup[a][b].transform.position.x)/Snap.scale) *Snap.scale;//Gets a snap
						Firstsnapy = Startsnap;
						Wallrowslongup[a][b].tempparent = Upspikes[Firstsnapx].transform ;//Sets tempparent as Firstsnapx (the current colider)
					}
					else if (Mathf.Abs(Mathf.RoundToInt((Firstsnapy - (Wallrowslongup[a][b].transform.position.x)) /Snap.scale) *Snap.scale) == Snap.scale ){
						Wallrowslongup[a][b].tempparent = Upspikes[Firstsnapx].transform ;//if they are sequential, add and change Firstsnapy
						Firstsnapy = (Mathf.RoundToInt((Wallrowslongup[a][b].transform.position.x)/Snap.scale) *Snap.scale);
					}else{//If the walls in this row dont follow (either mess up in the level editor, create a new collider)
						second = Firstsnapy;
						Firstsnapy = -1000f;
						// The centre x is the run midpoint, and y is the line's y moved down by
						// Snap.scale/2*0.72. Width is half a cell plus the span, and height is
						// spikeheight of a cell.
						Upspikes[Firstsnapx].transform.position = new Vector3((Startsnap+second)/2f ,Wallrowslongup[a][0].transform.position.y - (((Snap.scale /2f)*.72f)),(Wallrowslongup[a][0].transform.position.z)) ;
						Upspikes[Firstsnapx].AddComponent<BoxCollider2D>();
						Upspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale*0.5f + (Mathf.Abs(second-Startsnap)),Snap.scale * spikeheight);//Figuring out the scaling was kinda tricky
						Upspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
						Upspikes[Firstsnapx].name = "SU" + a + "," + Firstsnapx ;
						Upspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
						Upspikes[Firstsnapx].tag = "Death";
						b--;
					}
				}
					// Closes the final open run of this row.
					second = Firstsnapy;
					Firstsnapy = -1000f;
					Upspikes[Firstsnapx].transform.position = new Vector3((Startsnap+second)/2f ,Wallrowslongup[a][0].transform.position.y - (((Snap.scale /2f)*.72f)),(Wallrowslongup[a][0].transform.position.z)) ;
					Upspikes[Firstsnapx].AddComponent<BoxCollider2D>();
					Upspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale*0.5f + (Mathf.Abs(second-Startsnap)),Snap.scale * spikeheight);
					Upspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
					Upspikes[Firstsnapx].name = "SU" + a + "," + Firstsnapx ;
					Upspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
					Upspikes[Firstsnapx].tag = "Death";
				// Tiles are parented only after every collider in the row is placed.
				for (int b = 0; b < Wallrowslongup[a].Count; b++){

					Wallrowslongup[a][b].transform.parent = Wallrowslongup[a][b].tempparent;
				}
			}
		// Right spikes are grouped into lines of equal x in the same way as left spikes.
		currentstep = 0;
			for (int a = 0; a < Walltilesright.Count; a++){
				if (currentstep >= Wallrowslongright.Count){
					Wallrowslongright.Add(new List<Snap>());
					Wallrowslongright[currentstep].Add(Walltilesright[a]);
				}
				else if ((Walltilesright[a].transform.position.x) == (Wallrowslongright[currentstep][0].transform.position.x) ){
					Wallrowslongright[currentstep].Add(Walltilesright[a]);
				}
				else {
					currentstep ++;
					a--;
				}
			}
			currentstep = 0;
			// Down spikes are grouped into rows of equal y in the same way as up spikes.
			for (int a = 0; a < Walltilesdown.Count; a++){
				if (currentstep >= Wallrowslongdown.Count){
					Wallrowslongdown.Add(new List<Snap>());
					Wallrowslongdown[currentstep].Add(Walltilesdown[a]);
				}else if ((Walltilesdown[a].transform.position.y) == (Wallrowslongdown[currentstep][0].transform.position.y) ){
					Wallrowslongdown[currentstep].Add(Walltilesdown[a]);
				}else {
					currentstep ++;
					a--;
				}
			}
		Firstsnapx = -1;
			for (int a = 0; a < Wallrowslongright.Count; a++){//Now to actually get the layers
				Wallrowslongright[a].Sort(delegate(Snap Tile1, Snap Tile2) {return Tile1.transform.position.y.CompareTo(Tile2.transform.position.y);});
				float Firstsnapy = -1000f;
				float Startsnap = 0f;
				float second = 0f;
				for (int b = 0; b < Wallrowslongright[a].Count; b++){//Double for loop woo
					if (Firstsnapy == -1000f){
						Firstsnapx++;
						Rightspikes.Add (new GameObject());
						Startsnap = Mathf.RoundToInt((Wallrowslongright[a][b].transform.position.y)/Snap.scale) *Snap.scale;//Gets a snap
						Firstsnapy = Startsnap;
						Wallrowslongright[a][b].tempparent = Rightspikes[Firstsnapx].transform ;//Sets tempparent as Firstsnapx (the current colider)
					}
					else if (Mathf.Abs(Mathf.RoundToInt((Firstsnapy - (Wallrowslongright[a][b].transform.position.y)) /Snap.scale) *Snap.scale) == Snap.scale ){
						Wallrowslongright[a][b].tempparent = Rightspikes[Firstsnapx].transform ;//if they are sequential, add and change Firstsnapy
						Firstsnapy = (Mathf.RoundToInt((Wallrowslongright[a][b].transform.position.y)/Snap.scale) *Snap.scale);
					}else{//If the walls in this row dont follow (either mess up in the level editor, create a new collider)
						second = Firstsnapy;
						Firstsnapy = -1000f;
						// Mirrors the left-spike box, but the offset is subtracted from x.
						Rightspikes[Firstsnapx].transform.position = new Vector3((Wallrowslongright[a][0].transform.position.x) - (((Snap.scale /2f)*.72f)),(Startsnap+second)/2f ,(Wallrowslongright[a][0].transform.position.z)) ;
						Rightspikes[Firstsnapx].AddComponent<BoxCollider2D>();
						Rightspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale * spikeheight, Snap.scale/2f + (Mathf.Abs(second-Startsnap)) );
						Rightspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
						Rightspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
						Rightspikes[Firstsnapx].name = "SR" + a + "," + Firstsnapx ;
						Rightspikes[Firstsnapx].tag = "Death";
						b--;
					}
				}
					second = Firstsnapy;
					Firstsnapy = -1000f;
					// Closes the final open run of this column.
					Rightspikes[Firstsnapx].transform.position = new Vector3((Wallrowslongright[a][0].transform.position.x) - (((Snap.scale /2f)*.72f)),(Startsnap+second)/2f ,(Wallrowslongright[a][0].transform.position.z)) ;
					Rightspikes[Firstsnapx].AddComponent<BoxCollider2D>();
					Rightspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale * spikeheight, Snap.scale/2f + (Mathf.Abs(second-Startsnap)) );
					Rightspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
					Rightspikes[Firstsnapx].name = "SR" + a + "," + Firstsnapx ;
					Rightspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
					Rightspikes[Firstsnapx].tag = "Death";
				for (int b = 0; b < Wallrowslongright[a].Count; b++){
					Wallrowslongright[a][b].transform.parent = Wallrowslongright[a][b].tempparent;
				}
			}
			Firstsnapx = -1;
			for (int a = 0; a < Wallrowslongdown.Count; a++){//Now to actually get the layers
				// Down-spike rows are ordered by x, like up spikes.
				Wallrowslongdown[a].Sort(delegate(Snap Tile1, Snap Tile2) {return Tile1.transform.position.x.CompareTo(Tile2.transform.position.x);});
				float Firstsnapy = -1000f;
				float Startsnap = 0f;
				float second = 0f;
				for (int b = 0; b < Wallrowslongdown[a].Count; b++){//Double for loop woo
					if (Firstsnapy == -1000f){
						Firstsnapx++;
						Downspikes.Add (new GameObject());
						Startsnap = Mathf.RoundToInt((Wallrowslongdown[a][b].transform.position.x)/Snap.scale) *Snap.scale;//Gets a snap
						Firstsnapy = Startsnap;
						Wallrowslongdown[a][b].tempparent = Downspikes[Firstsnapx].transform ;//Sets tempparent as Firstsnapx (the current colider)
					}
					else if (Mathf.Abs(Mathf.RoundToInt((Firstsnapy - (Wallrowslongdown[a][b].transform.position.x)) /Snap.scale) *Snap.scale) == Snap.scale ){
						Wallrowslongdown[a][b].tempparent = Downspikes[Firstsnapx].transform ;//if they are sequential, add and change Firstsnapy
						Firstsnapy = (Mathf.RoundToInt((Wallrowslongdown[a][b].transform.position.x)/Snap.scale) *Snap.scale);
					}else{//If the walls in this row dont follow (either mess up in the level editor, create a new collider)
						second = Firstsnapy;
						Firstsnapy = -1000f;
						// Mirrors the up-spike box, but the offset is added to y.
						Downspikes[Firstsnapx].transform.position = new Vector3((Startsnap+second)/2f ,Wallrowslongdown[a][0].transform.position.y + (((Snap.scale /2f)*.72f)),(Wallrowslongdown[a][0].transform.position.z)) ;
						Downspikes[Firstsnapx].AddComponent<BoxCollider2D>();
						Downspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale*0.5f + (Mathf.Abs(second-Startsnap)),Snap.scale * spikeheight);
						Downspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
						Downspikes[Firstsnapx].name = "SD" + a + "," + Firstsnapx ;
						Downspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
						Downspikes[Firstsnapx].tag = "Death";

						b--;
					}
				}
					second = Firstsnapy;
					Firstsnapy = -1000f;
					// Closes the final open run of this row.
					Downspikes[Firstsnapx].transform.position = new Vector3((Startsnap+second)/2f ,Wallrowslongdown[a][0].transform.position.y + (((Snap.scale /2f)*.72f)),(Wallrowslongdown[a][0].transform.position.z)) ;
					Downspikes[Firstsnapx].AddComponent<BoxCollider2D>();
					Downspikes[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale*0.5f + (Mathf.Abs(second-Startsnap)),Snap.scale * spikeheight);
					Downspikes[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = SpikesMaterial;
					Downspikes[Firstsnapx].name = "SD" + a + "," + Firstsnapx ;
					Downspikes[Firstsnapx].GetComponent<BoxCollider2D>().isTrigger = true;
					Downspikes[Firstsnapx].tag = "Death";
				for (int b = 0; b < Wallrowslongdown[a].Count; b++){

					Wallrowslongdown[a][b].transform.parent = Wallrowslongdown[a][b].tempparent;
				}
			}
	}
	/// <summary>
	/// Same grouping as MakeSpikes, but for brickwall (vertical lines) and brickfloor (horizontal
	/// rows) tiles. It builds solid, non-trigger colliders a full cell thick, with no offset from
	/// the tile line.
	/// </summary>
	void MakeColliders () {
		wallcolliders = new List<GameObject>();
		floorcolliders = new List<GameObject>();
		List<List<Snap>> Wallrowslongwall = new List<List<Snap>>();
		List<List<Snap>> Wallrowslongfloor = new List<List<Snap>>();
		List<Snap> Walltilesvertical = new List<Snap>();
		List<Snap> Walltileshorizontal = new List<Snap>();
		Snap[] Tiles = FindObjectsOfType(typeof(Snap)) as Snap[]; 
		foreach (Snap Tile in Tiles){
			if (Tile.walltype == "brickwall"){
				Walltilesvertical.Add(Tile);
			}else if (Tile.walltype == "brickfloor"){
				Walltileshorizontal.Add(Tile);
				}
				}
		// One Comparison variable is reused, ordering by x for walls first and then by y for
		// floors.
		Comparison<Snap> comparisonFunctionLong;
		comparisonFunctionLong = new Comparison<Snap>((Tile1,Tile2) => Tile1.transform.position.x.CompareTo(Tile2.transform.position.x));
		Walltilesvertical.Sort(comparisonFunctionLong);
		comparisonFunctionLong = new Comparison<Snap>((Tile1,Tile2) => Tile1.transform.position.y.CompareTo(Tile2.transform.position.y));
		Walltileshorizontal.Sort(comparisonFunctionLong);
		int currentstep = 0;
			// Walls are grouped by exact x equality; the a-- retry opens a new group at each new
			// x.
			for (int a = 0; a < Walltilesvertical.Count; a++){
				if (currentstep >= Wallrowslongwall.Count){
					Wallrowslongwall.Add(new List<Snap>());
					Wallrowslongwall[currentstep].Add(Walltilesvertical[a]);
				}
				else if ((Walltilesvertical[a].transform.position.x) == (Wallrowslongwall[currentstep][0].transform.position.x) ){
					Wallrowslongwall[currentstep].Add(Walltilesvertical[a]);
				}
				else {
					currentstep ++;
					a--;
				}
			}
			currentstep = 0;
			for (int a = 0; a < Walltileshorizontal.Count; a++){
				if (currentstep >= Wallrowslongfloor.Count){
					Wallrowslongfloor.Add(new List<Snap>());
					Wallrowslongfloor[currentstep].Add(Walltileshorizontal[a]);
				}else if ((Walltileshorizontal[a].transform.position.y) == (Wallrowslongfloor[currentstep][0].transform.position.y) ){
					Wallrowslongfloor[currentstep].Add(Walltileshorizontal[a]);
				}else {
					currentstep ++;
					a--;
				}
			}
		int Firstsnapx = -1;
			// With scale 1 and wall tiles at y 0, 1, 2, 5 in one column, tiles 0 to 2 join one
			// run. The tile at y 5 is three cells away, so the first collider closes centred at y
			// 1 with size 1 by 3. That tile then starts a second run, closed after the loop at y 5
			// with size 1 by 1.
			for (int a = 0; a < Wallrowslongwall.Count; a++){//Now to actually get the layers
				Wallrowslongwall[a].Sort(delegate(Snap Tile1, Snap Tile2) {return Tile1.transform.position.y.CompareTo(Tile2.transform.position.y);});
				float Firstsnapy = -1000f;
				float Startsnap = 0f;
				float second = 0f;
				for (int b = 0; b < Wallrowslongwall[a].Count; b++){//Double for loop woo
					if (Firstsnapy == -1000f){
						Firstsnapx++;
						wallcolliders.Add (new GameObject());
						Startsnap = Mathf.RoundToInt((Wallrowslongwall[a][b].transform.position.y)/Snap.scale) *Snap.scale;//Gets a snap
						Firstsnapy = Startsnap;
						Wallrowslongwall[a][b].tempparent = wallcolliders[Firstsnapx].transform ;//Sets tempparent as Firstsnapx (the current colider)
					}
					else if (Mathf.Abs(Mathf.RoundToInt((Firstsnapy - (Wallrowslongwall[a][b].transform.position.y)) /Snap.scale) *Snap.scale) == Snap.scale ){
						Wallrowslongwall[a][b].tempparent = wallcolliders[Firstsnapx].transform ;//if they are sequential, add and change Firstsnapy
						Firstsnapy = (Mathf.RoundToInt((Wallrowslongwall[a][b].transform.position.y)/Snap.scale) *Snap.scale);
					}else{//If the walls in this row dont follow (either mess up in the level editor, create a new collider)
						second = Firstsnapy;
						Firstsnapy = -1000f;
						// The wall box is centred on the line's own x, with no sideways offset.
						wallcolliders[Firstsnapx].transform.position = new Vector3((Wallrowslongwall[a][0].transform.position.x),(Startsnap+second)/2f ,(Wallrowslongwall[a][0].transform.position.z)) ;
						wallcolliders[Firstsnapx].AddComponent<BoxCollider2D>();
						// The box is one cell wide, and its height is one cell plus the span so it
						// covers the outer halves of the end tiles.
						wallcolliders[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale,Snap.scale + (Mathf.Abs(second-Startsnap)) );
						wallcolliders[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = BrickWallMaterial;
						// The name is built from the line index and the collider index.
						wallcolliders[Firstsnapx].name = "CV" + a + "," + Firstsnapx ;
						b--;
					}
				}
					// Closes the final open run of this column.
					second = Firstsnapy;
					Firstsnapy = -1000f;
					wallcolliders[Firstsnapx].transform.position = new Vector3((Wallrowslongwall[a][0].transform.position.x),(Startsnap+second)/2f ,(Wallrowslongwall[a][0].transform.position.z)) ;
					wallcolliders[Firstsnapx].AddComponent<BoxCollider2D>();
					wallcolliders[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale,Snap.scale + (Mathf.Abs(second-Startsnap)) );
					wallcolliders[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = BrickWallMaterial;
					wallcolliders[Firstsnapx].name = "CV" + a + "," + Firstsnapx ;//Finish colider then do the stuff
				// Tiles are parented only after their collider has been placed.
				for (int b = 0; b < Wallrowslongwall[a].Count; b++){
					Wallrowslongwall[a][b].transform.parent = Wallrowslongwall[a][b].tempparent;
				}
			}
			Firstsnapx = -1;
			for (int a = 0; a < Wallrowslongfloor.Count; a++){//Now to actually get the layers
				// Floor rows are ordered by x, so runs are measured along x.
				Wallrowslongfloor[a].Sort(delegate(Snap Tile1, Snap Tile2) {return Tile1.transform.position.x.CompareTo(Tile2.transform.position.x);});
				float Firstsnapy = -1000f;
				float Startsnap = 0f;
				float second = 0f;
				for (int b = 0; b < Wallrowslongfloor[a].Count; b++){//Double for loop woo
					if (Firstsnapy == -1000f){
						Firstsnapx++;
						floorcolliders.Add (new GameObject());
						Startsnap = Mathf.RoundToInt((Wallrowslongfloor[a][b].transform.position.x)/Snap.scale) *Snap.scale;//Gets a snap
						Firstsnapy = Startsnap;
						Wallrowslongfloor[a][b].tempparent = floorcolliders[Firstsnapx].transform ;//Sets tempparent as Firstsnapx (the current colider)
					}
					else if (Mathf.Abs(Mathf.RoundToInt((Firstsnapy - (Wallrowslongfloor[a][b].transform.position.x)) /Snap.scale) *Snap.scale) == Snap.scale ){
						Wallrowslongfloor[a][b].tempparent = floorcolliders[Firstsnapx].transform ;//if they are sequential, add and change Firstsnapy
						Firstsnapy = (Mathf.RoundToInt((Wallrowslongfloor[a][b].transform.position.x)/Snap.scale) *Snap.scale);
					}else{//If the walls in this row dont follow (either mess up in the level editor, create a new collider)
						second = Firstsnapy;
						Firstsnapy = -1000f;
						// The centre x is the run midpoint, and y and z are taken from the row's
						// first tile.
						floorcolliders[Firstsnapx].transform.position = new Vector3((Startsnap+second)/2f ,Wallrowslongfloor[a][0].transform.position.y,(Wallrowslongfloor[a][0].transform.position.z)) ;
						floorcolliders[Firstsnapx].AddComponent<BoxCollider2D>();
						// Width is one cell plus the span, so floor tiles at x 4, 5, 6 give a box
						// 3 wide centred at x 5.
						floorcolliders[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale + (Mathf.Abs(second-Startsnap)),Snap.scale);//Figuring out the scaling was kinda tricky
						floorcolliders[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = BrickFloorMaterial;
						floorcolliders[Firstsnapx].name = "CH" + a + "," + Firstsnapx ;
						b--;
					}
				}
					second = Firstsnapy;
					Firstsnapy = -1000f;
					// Closes the final open run of this row.
					floorcolliders[Firstsnapx].transform.position = new Vector3((Startsnap+second)/2f ,Wallrowslongfloor[a][0].transform.position.y,(Wallrowslongfloor[a][0].transform.position.z)) ;
					floorcolliders[Firstsnapx].AddComponent<BoxCollider2D>();
					floorcolliders[Firstsnapx].GetComponent<BoxCollider2D>().size = new Vector2(Snap.scale + (Mathf.Abs(second-Startsnap)),Snap.scale);
					floorcolliders[Firstsnapx].GetComponent<BoxCollider2D>().sharedMaterial = BrickFloorMaterial;
					floorcolliders[Firstsnapx].name = "CH" + a + "," + Firstsnapx ;
				for (int b = 0; b < Wallrowslongfloor[a].Count; b++){

					// Tiles are parented only after every collider in the row is placed.
					Wallrowslongfloor[a][b].transform.parent = Wallrowslongfloor[a][b].tempparent;
				}
			}
	}
		
	/// <summary>
	/// Empty; all building happens once in Start.
	/// </summary>
	void FixedUpdate () {
	}
}
