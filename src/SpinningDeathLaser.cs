using UnityEngine;

/// <summary>
/// Rotates a laser assembly and, each fixed step, casts a ray outward through every child not named
/// "0", drawing its beam to the hit and frying the bear when it is hit.
/// </summary>
public class SpinningDeathLaser : MonoBehaviour {
	
	private const float scale = 1.25f;
	private float z;
	public bool locked;
	
	
	// Use this for initialization
	void Start () {
		locked = false;
		foreach (Transform ff in transform) {
			if (ff.name != "0") {
					ff.GetComponent<LineRenderer>().SetPosition(0, ff.transform.position);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	void FixedUpdate () {
		if (!locked) {
			if (name == "2") {
				// An object named "2" spins at 25 degrees per second, others at -50.
				rigidbody2D.angularVelocity = 25;
			}
			else {
				rigidbody2D.angularVelocity = -50;
				
			}
		}
		else {
			float desiredangle = 0;
			// Turns 10% of the remaining angle each fixed step: at z=90 with a 0.02 step, velocity
			// is -450, a 9-degree turn.
			rigidbody2D.angularVelocity = (0.1f * (desiredangle-transform.rotation.eulerAngles.z))/Time.fixedDeltaTime;
		}
		foreach (Transform ff in transform) {
			if (ff.name != "0") {
				ff.GetComponent<LineRenderer>().SetPosition(0, ff.transform.position);
				// The ray runs from the child along the centre-to-child direction up to 100 units;
				// the inverted 5120 mask skips layers whose bits are set in it.
				RaycastHit2D Hits = Physics2D.Raycast(ff.position, ff.position-transform.position, 100, ~5120);
				
				if (Hits.collider != null && Hits.collider.gameObject != null && Hits.collider.gameObject == RudeBear.Bear.gameObject) {
					RudeBear.Bear.GetComponent<RudeBear>().Fry();
				}
				// Extends the beam end 0.5 units past the hit point along the ray.
				ff.GetComponent<LineRenderer>().SetPosition(1, (Vector3)Hits.point + (ff.position-transform.position).normalized * 0.5f);
			}
		}
	}
	
}
