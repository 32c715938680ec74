/*
 * The main camera's script. It follows the bear; after Vlambeer.Screenshake has knocked it away
 * and set pan, it eases its position and tilt back (turned 180 while the bear is inverted) and
 * clears pan. mod scales how much of the level it shows. A click on a corpse locks on to it:
 * lockedon and Target hold the lock that the fairy's laser aims at, and the locked corpse pulses.
 */
using UnityEngine;

public class Camerapan : MonoBehaviour {

	public bool pan;
	public float mod = 1;
	public int lockedon;
	public GameObject Target;
	float basesize;

	void Start () {
		basesize = GetComponent<Camera>().orthographicSize;
	}

	public void TargetDestroyed() {
		lockedon = 0;
		Target = null;
	}

	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			// A zero-length ray from the clicked point finds the collider that holds it.
			RaycastHit2D hit = Physics2D.Raycast(GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit.collider != null && hit.collider.GetComponent<Corpse>() != null) {
				if (Target != null) {
					Target.GetComponent<Corpse>().pulsing = false;
				}
				Target = hit.collider.gameObject;
				lockedon = 1;
				Target.GetComponent<Corpse>().pulseon();
			}
		}
	}

	void FixedUpdate () {
		Vector3 desired = RudeBear.Bear.transform.position + new Vector3(0,0,-5);
		Quaternion upright = Quaternion.Euler(0,0,RudeBear.Bear.invert ? 180 : 0);
		if (pan) {
			// Closes a fifth of the gap each step, then settles exactly once back in place.
			transform.position += (desired - transform.position)*0.2f;
			transform.rotation = Quaternion.Slerp(transform.rotation, upright, 0.2f);
			if (Vector2.Distance(transform.position, desired) < 0.01f && Quaternion.Angle(transform.rotation, upright) < 0.1f) {
				pan = false;
			}
		}
		else {
			transform.position = desired;
			transform.rotation = upright;
		}
		GetComponent<Camera>().orthographicSize = basesize*mod;
	}
}
