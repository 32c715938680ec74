/*
 * Animates an enemy through its sprite frames and, while the bear is within 25 units, walks it
 * sideways and fires a missile whenever the last one is gone and five seconds have passed.
 */
using UnityEngine;

public class Shieldy : MonoBehaviour {
	
		
	public Sprite[] sprites;
	private int spritenow;
	private int counter;
	public bool flipped;
	private GameObject missile;
	public GameObject Missile;
	private float launchtime;
	
	void Start () {
		launchtime = 0;
		counter = 0;
		spritenow = 0;	
		
	}
	
	void FixedUpdate () {
		
		// Switches frames on every sixth fixed step: counter runs 1 to 6, and reaching 6 resets it
		// and advances the frame, wrapping to 0 at the array end.
		counter++;
		if (counter > 5) {
			counter = 0;
			spritenow ++;
			if (spritenow >= sprites.Length) {
				spritenow = 0;
			}
			GetComponent<SpriteRenderer>().sprite = sprites[spritenow];
			
		}
		
		if (Vector2.Distance (RudeBear.Bear.transform.position, transform.position) < 25) {
		
			// Holding the missile reference lets only one exist at a time; Time.time minus
			// launchtime spaces launches at least five seconds apart.
			if (missile == null && Time.time - launchtime > 5) {
				// Unflipped spawns 1.5 units left moving at -1; flipped mirrors to +1.5 and +1.
				missile = Instantiate(Missile, transform.position + new Vector3((flipped ? -1 : 1) * -1.5f, -0.25f, 0), Quaternion.identity) as GameObject;
				missile.rigidbody2D.velocity = new Vector2((flipped ? -1 : 1) * -1, 0);
				launchtime = Time.time;
			}
			
			// Moves at 2 units per second, leftward unless flipped, only while the bear is in
			// range.
			rigidbody2D.velocity = (new Vector3((flipped ? -1 : 1) * -2, 0, 0));
		
		
		}
	}
		
}
