/*
 * Sets its frequency field to 1 at start.
 */
using UnityEngine;

public class Wizwall : MonoBehaviour {
	float frequency;
	// Use this for initialization
	void Start () {
		frequency=1;
	}
	
	void FixedUpdate () {
	
	}
}
