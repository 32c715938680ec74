/*
 * Marks a grid tile static; a tile whose walltype contains "spike" goes to layer 11 and, unless
 * overridelayer is set, sorts behind at -1.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Snap : MonoBehaviour {

	/// <summary>
	/// Read by Tiler, which also fills up, down, left and right with neighbours' walltype or
	/// "Blank".
	/// </summary>
	public string walltype;
	public  Transform tempparent;
	public string up;
	public string down;
	public string left;
	public string right;
	public bool overridelayer;
	
	/// <summary>
	/// Grid spacing Tiler uses to round positions into cells.
	/// </summary>
	public static float scale = 2.5f;
	
	// Use this for initialization
	void Start () {
		gameObject.isStatic = true;
		if (walltype.Contains("spike")) {
			if (!overridelayer) {
				GetComponent<SpriteRenderer>().sortingOrder = -1;
			}
			gameObject.layer = 11;
		}
	}
	
	void Update () {
	
	}
}
