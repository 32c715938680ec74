/*
 * Homes on the bear with a force scaled by its mass and distance, facing opposite its velocity.
 * Any collision calls Hit on its own Baddy, costing the bear half of max health or hitting another
 * Baddy.
 */
using UnityEngine;

public class Missile : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	void OnCollisionEnter2D(Collision2D Hit){
		if(Hit.gameObject==RudeBear.Bear.gameObject)
		{
			HP.ReducePercent(50);
		}
		else if(Hit.gameObject.GetComponent<Baddy>()!=null){
			Hit.gameObject.GetComponent<Baddy>().Hit();
		}
		this.GetComponent<Baddy>().Hit();
		Vlambeer.Screenshake(transform.position, 0.8f);
	}
	
	void FixedUpdate () {
		Vector3 direction = RudeBear.Bear.transform.position-transform.position;
		rigidbody2D.AddForce(3*rigidbody2D.mass*direction);
		transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.EulerAngles(0,0,Mathf.Atan2(rigidbody2D.velocity.y,rigidbody2D.velocity.x)+Mathf.PI),1f);
	}
}
