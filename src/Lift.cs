/*
 * Drives its parent down at 4 units per second once the bear and Claire both touch it, or from the
 * start when preference "1" equals 1; go is never cleared here.
 */
using UnityEngine;

public class Lift : MonoBehaviour {
	bool clairein;
	bool bearin;
	bool go;

	// Use this for initialization
	void Start () {
		go = PlayerPrefs.GetInt("1",0)==1;
	}

	void OnCollisionEnter2D(Collision2D Hit){
		if(Hit.gameObject == RudeBear.Bear.gameObject)
		{
			bearin = true;
		}
		else if(Hit.gameObject == Claire.claire.gameObject){
			clairein = true;
		}
		if(clairein&&bearin){
			go = true;
		}
	}
	
	void OnCollisionExit2D(Collision2D Hit){
		if(Hit.gameObject == RudeBear.Bear.gameObject)
		{
			bearin = false;
		}
		else if(Hit.gameObject == Claire.claire.gameObject){
			clairein = false;
		}
	}

	void FixedUpdate () {
		if(go){
			transform.parent.rigidbody2D.velocity = new Vector2(0,-4f);
		}
	}
}
