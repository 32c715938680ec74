/*
 * Once ActivateTrigger runs, slides the object to its start position offset by Snap.scale times
 * xslide and yslide, first disabling its collider, or enabling it when wallcreator is set.
 */
using UnityEngine;
[ExecuteInEditMode]
public class Door : MonoBehaviour {

	Vector3 initialpos;
	public int yslide;
	public int xslide;
	public bool wallcreator;
	bool slide;


	// Use this for initialization
	void Start ()
    {
		initialpos = transform.position;
	}
	void ActivateTrigger() {
        if (!wallcreator)
        {
            collider2D.enabled = false;
        }
        else {
            collider2D.enabled = true;
        }
		slide = true;
	
	}
	// Update is called once per frame
	void Update () {
	
	}
	void FixedUpdate() {
		if(slide) {
			Vector3 realtarget = initialpos + new Vector3(Snap.scale*xslide,Snap.scale*yslide,0);
			// Covers 10% of the remaining gap per physics step, then snaps exactly into place once
			// within 0.01.
			transform.position += (realtarget - transform.position)*0.1f;
			if(Vector2.Distance(realtarget, transform.position)<0.01f) {
				slide = false;
				transform.position = realtarget;
			}
		}
	}
}
