using UnityEngine;

/// <summary>
/// Lifts rigidbodies inside the trigger toward a target height 12 units above the collider's
/// highest point, using a spring force scaled by mass.
/// </summary>
public class Wind : MonoBehaviour {
	float height;
	float damping;
	public bool thisthing;
	// Use this for initialization
	void Start () {

		height=transform.position.y;
		foreach (Vector2 pointinmesh in GetComponent<PolygonCollider2D>().points)
		{
			float val=transform.position.y + 1*pointinmesh.y*transform.lossyScale.y;
			if (val>height)
			{
				height=val;
			}
		}
		height+=12;

		damping=5;
	}

	void OnTriggerStay2D(Collider2D Hit)
	{
		if (Hit.rigidbody2D!=null)
		{
			float displacement = Hit.transform.position.y - height;
			// Below the target the push is upward; the -5 times vertical speed term damps it.
			Hit.rigidbody2D.AddForce(new Vector2(0, Hit.rigidbody2D.mass*(-20 * displacement - Hit.rigidbody2D.velocity.y * damping)));
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
}
