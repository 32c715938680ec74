/*
 * Sweeps left and right around the starting x inside a 30-unit sine envelope, keeping its current
 * y.
 */
using UnityEngine;

public class WizardTracks : MonoBehaviour {
	Vector3 desiredpos;
	Vector3 startpos;
	float frequency;

	// Use this for initialization
	void Start () 
	{
		frequency=1/3f;
		startpos=transform.position;
	}

	void FixedUpdate () 
	{
		desiredpos=new Vector3(startpos.x+Mathf.Sin(Time.time*frequency)*30*Mathf.Cos(Time.time*frequency*4),transform.position.y,transform.position.z);
		// Closes 80% of the gap each step.
		rigidbody2D.velocity=0.8f*(desiredpos - transform.position)/Time.fixedDeltaTime;
	}
}
