/*
 * Pulls a physics body toward its start position, raised by one of four heights that currentstate
 * picks, and sets the state back to 0 once 3.6 seconds have passed since starttime.
 */
using UnityEngine;

public class PlatformRiser : MonoBehaviour {
	public float height1;
    public float height2;
    public float height3;
    public float height4;
    public int currentstate;
    private float initialwidth;
    private float initialheight;
    private float initialdepth;
    public float starttime;
    private float waittime;
	// Use this for initialization
	void Start () {
		currentstate = 0;
		waittime = 3.6f;
        initialwidth = transform.position.x;
        initialheight = transform.position.y;
        initialdepth = transform.position.z;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void FixedUpdate()
    {
		Vector3 point = new Vector3(initialwidth,initialheight,initialdepth);
		float addition = 0;
		// Any state outside 0 to 4 leaves addition at 0.
		if(currentstate == 0){
			addition = 0;
		}
		else if(currentstate == 1){
			addition = height1;
		}
		else if(currentstate == 2){
			addition = height2;
		}
		else if(currentstate == 3){
			addition = height3;
		}
		else if(currentstate == 4){
			addition = height4;
		}
		point+=new Vector3(0,addition*Snap.scale,0);
        // Adds to the velocity rather than setting it, so the body springs toward the point: a gap
        // of 1 unit with a 0.02 s step adds 0.15 per step.
        rigidbody2D.velocity += 0.003f* ((Vector2)(point-transform.position))/Time.deltaTime;
		if(Time.time > starttime + waittime){
			currentstate = 0;
		}
    }
}
