/*
 * Hides its renderer and, while the bear is inside its trigger, pushes it toward the point (0,
 * 200).
 */
using UnityEngine;

public class Limit : MonoBehaviour {
	// Use this for initialization
	void Start () {
		renderer.enabled = false;
	}
	void OnTriggerStay2D(Collider2D Hit) {
		if(Hit.gameObject == RudeBear.Bear.gameObject){
			Hit.rigidbody2D.velocity += 0.2f*(new Vector2(0,200)-(Vector2)Hit.transform.position);
		}
	}
}
