/*
 * On start, spins an attached rigidbody at the negated angularvelocity; Awake copies Snap.scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapTrap : MonoBehaviour {

	private float scale;
	
	public float angularvelocity;

	// Use this for initialization
	void Start () {
		if (rigidbody2D) {
		rigidbody2D.angularVelocity = -angularvelocity;
		}
	}
	
	void Awake() {
		
		scale = Snap.scale;
		
	}

	void Update () {
		
	}
}
