/*
 * On the third Die call, removes the parent's WizardTracks motion, hands the parent to physics,
 * spawns Innercore and destroys itself. Meanwhile it swings between -170 and -10 degrees.
 */
using UnityEngine;

public class WizardOrb : MonoBehaviour {
	int dead;
	public GameObject Innercore;
	// Use this for initialization
	void Start () {
		dead=0;
	}

	public void Die()
	{
		dead+=1;
		if (dead==3)
		{
			Destroy (transform.parent.GetComponent<WizardTracks>());
			transform.parent.rigidbody2D.isKinematic=false;
			Instantiate(Innercore, transform.position, transform.rotation);
			Destroy (gameObject);
		}
	}

	void FixedUpdate () {
		transform.rotation=Quaternion.Euler(0,0,-90-80*Mathf.Sin (1.5f*Time.time));
	}
}
