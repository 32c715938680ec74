/*
 * Data holder: a trigger id, a triggered flag and a player name.
 */
using UnityEngine;

public class Trigger : MonoBehaviour {

	public int trigger;
	public bool triggered;
	
	public string playername;
}
