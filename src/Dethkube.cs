/*
 * Hovers above Target. Each physics step its anchor eases 1.5% of the gap toward a point 3.5 units
 * over Target, its depth swings between -16 and 0, and a 0.6-unit wobble is added on top, while it
 * turns at most one degree toward facing away from Target.
 */
using UnityEngine;

public class Dethkube : MonoBehaviour {
	public static float Dethkubehp;
	public GameObject Target;
	Quaternion target;
	Vector3 effectiveposition;
	void Start() {
		effectiveposition = transform.position;
	}

	void OnCollisionEnter2D(Collision2D Hit) {
	}
	void FixedUpdate() {
		target = Quaternion.LookRotation(transform.position-Target.transform.position);
		
		transform.rotation = Quaternion.RotateTowards(transform.rotation, target, 1f);
		float effectiveness = 2f;
		effectiveposition +=( (Target.transform.position + new Vector3(0f,1.5f+1f*effectiveness,0.1f)) - effectiveposition)*0.015f;
		effectiveposition = new Vector3(effectiveposition.x, effectiveposition.y, -8f+8f*Mathf.Cos(Time.time*1.0f));
		transform.position = effectiveposition+0.6f*new Vector3(Mathf.Cos(Time.time*4.4f),Mathf.Sin(Time.time*2.2f),0);
	}
}
