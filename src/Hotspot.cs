/*
 * Adds one rope piece when the rope's last segment leaves this trigger or its first segment enters
 * it; the checks skip a null or empty list.
 */
using UnityEngine;

public class Hotspot : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

    void OnTriggerExit2D(Collider2D Hit)
    {
		if(Rope.rope.ropes != null && Rope.rope.ropes.Count>0 && Hit.gameObject == Rope.rope.ropes[Rope.rope.ropes.Count-1]){
			Rope.rope.Addpiece();
		}
	}

	void OnTriggerEnter2D(Collider2D Hit){
		if(Rope.rope.ropes!=null && Rope.rope.ropes.Count>0 && Hit.gameObject==Rope.rope.ropes[0])
		{
			Rope.rope.Addpiece();
		}
	}
}
