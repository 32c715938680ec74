using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sets frame rate, vsync and time scale, then assigns each brick tile a random sprite from the set
/// matching its neighbours. Neighbours come from grouping every Snap into columns by exact x and
/// rows by exact y, then linking runs one Snap.scale apart.
/// </summary>
public class Tiler : MonoBehaviour {

	public Sprite wallsprite;
	
	public Sprite[] walltiles;
	public Sprite[] floortiles;
	
	public Sprite[] anytile;
	public Sprite[] BR;
	public Sprite[] BL;
	public Sprite[] B;
	public Sprite[] chunk;
	
	public Sprite[] TR;
	
	void Awake() {
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 1;
		Time.timeScale = 1;
	}
	
	
	// Use this for initialization
	void Start () {
		SetTiles();
	}
	
	void SetTiles() {
		List<List<Snap>> VERTICALBLOCKS = new List<List<Snap>>();
		List<List<Snap>> HORIZONTALBLOCKS = new List<List<Snap>>();
		List<Snap> allTiles = new List<Snap>((FindObjectsOfType(typeof(Snap)) as Snap[]));
		// Sorting by x puts equal-x tiles together so a single pass can split them into columns.
		allTiles.Sort(delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.x.CompareTo(Tile2.transform.position.x); });
		int i = 0;
		for (int j = 0; j < allTiles.Count; j++) {
			if (i < VERTICALBLOCKS.Count) {
				if (allTiles[j].transform.position.x == VERTICALBLOCKS[i][0].transform.position.x) {
					VERTICALBLOCKS[i].Add(allTiles[j]);
				}
				else {
					// A new x moves to the next column index and retries the same tile, which then
					// falls to the else branch and starts a new list.
					i++;
					j--;
				}
			}
			else {
				VERTICALBLOCKS.Add(new List<Snap>());
				VERTICALBLOCKS[i].Add(allTiles[j]);
			}
		}
		
		for (i = 0; i < VERTICALBLOCKS.Count; i++) {
			
			VERTICALBLOCKS[i].Sort(delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.y.CompareTo(Tile2.transform.position.y); });
			
			float otherY = -1000;
			for (int j = 0; j < VERTICALBLOCKS[i].Count; j++) {
				if (otherY == -1000) {
					// Rounds to the grid: with scale 2.5, y=4.9 gives 5.
					otherY = Mathf.RoundToInt(VERTICALBLOCKS[i][j].transform.position.y/Snap.scale) * Snap.scale;
					VERTICALBLOCKS[i][j].down = "Blank";
				}
				else if (Mathf.RoundToInt((otherY-VERTICALBLOCKS[i][j].transform.position.y)/Snap.scale)*Snap.scale == 0f) {
					Debug.Log("COLLIDER STACK AT " + VERTICALBLOCKS[i][j].transform.position);
				}
				else if (Mathf.RoundToInt((otherY-VERTICALBLOCKS[i][j].transform.position.y)/Snap.scale)*Snap.scale == -Snap.scale) {
					VERTICALBLOCKS[i][j].down = VERTICALBLOCKS[i][j-1].walltype;
					VERTICALBLOCKS[i][j-1].up = VERTICALBLOCKS[i][j].walltype;
					otherY = Mathf.RoundToInt(VERTICALBLOCKS[i][j].transform.position.y/Snap.scale)*Snap.scale;
				}
				else {
					VERTICALBLOCKS[i][j].down = "Blank";
					VERTICALBLOCKS[i][j-1].up = "Blank";
					otherY = -1000;
					j--;
				}
			}
			// The highest tile of each column has nothing above it.
			VERTICALBLOCKS[i][VERTICALBLOCKS[i].Count-1].up = "Blank";
		}
		
		allTiles.Sort(delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.y.CompareTo(Tile2.transform.position.y); });
		
			
		i = 0;
		for (int j = 0; j < allTiles.Count; j++) {
			if (i < HORIZONTALBLOCKS.Count) {
				if (allTiles[j].transform.position.y == HORIZONTALBLOCKS[i][0].transform.position.y) {
					HORIZONTALBLOCKS[i].Add(allTiles[j]);
				}
				else {
					i++;
					j--;
				}
			}
			else {
				HORIZONTALBLOCKS.Add(new List<Snap>());
				HORIZONTALBLOCKS[i].Add(allTiles[j]);
			}
		}
		
		for (i = 0; i < HORIZONTALBLOCKS.Count; i++) {
			HORIZONTALBLOCKS[i].Sort(delegate(Snap Tile1, Snap Tile2) { return Tile1.transform.position.x.CompareTo(Tile2.transform.position.x); });
			float otherX = -1000;
			for (int j = 0; j < HORIZONTALBLOCKS[i].Count; j++) {
				if (otherX == -1000) {
					otherX = Mathf.RoundToInt(HORIZONTALBLOCKS[i][j].transform.position.x/Snap.scale) * Snap.scale;
					HORIZONTALBLOCKS[i][j].left = "Blank";
				}
				else if (Mathf.RoundToInt((otherX-HORIZONTALBLOCKS[i][j].transform.position.x)/Snap.scale)*Snap.scale == -Snap.scale) {
					HORIZONTALBLOCKS[i][j].left = HORIZONTALBLOCKS[i][j-1].walltype;
					HORIZONTALBLOCKS[i][j-1].right = HORIZONTALBLOCKS[i][j].walltype;
					otherX = Mathf.RoundToInt(HORIZONTALBLOCKS[i][j].transform.position.x/Snap.scale) * Snap.scale;
				}
				else {
					HORIZONTALBLOCKS[i][j].left = "Blank";
					HORIZONTALBLOCKS[i][j-1].right = "Blank";
					otherX = -1000;
					j--;
				}
			}
			HORIZONTALBLOCKS[i][HORIZONTALBLOCKS[i].Count-1].right = "Blank";
		}
		
		for (i = 0; i < allTiles.Count; i++) {
			if (allTiles[i].walltype.Contains("brick")) {
				bool d = allTiles[i].down.Contains("brick");
				bool u = allTiles[i].up.Contains("brick");
				bool l = allTiles[i].left.Contains("brick");
				bool r = allTiles[i].right.Contains("brick");
				
				// Later checks override earlier ones: no brick above gives floortiles, no side
				// neighbours walltiles, none at all chunk. Above plus right only gives BL, above
				// plus left only BR, and above plus both sides B whatever is below.
				Sprite[] sprites = anytile;
				if (!u) {
					sprites = floortiles;
				}
				if (!l && !r) {
					sprites = walltiles;
				}
				if (!u && !d && !l && !r) {
					sprites = chunk;
				}
				
				if (u && r && !l && !d) {
					sprites = BL;
				}
				if (u && l && !r && !d) {
					sprites = BR;
				}
				if (u && l && r) {
					sprites = B;
				}
				if (sprites.Length > 0) {
					allTiles[i].GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
				}
				else {
					print("array " + sprites + " is 0");
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
