/*
 * Once the bear first touches it, sets its velocity each physics step to speed along the
 * normalized Direction. A PlatformDirector it collides with can change both values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformFollower : MonoBehaviour {
    public Vector2 Direction;
    public float speed;
    public static float scale=1.25f;
	public GameObject target;
	bool started;
	// Use this for initialization
	void Start () {
	    started = false;
	}

    void OnCollisionEnter2D(Collision2D Hit)
    {
		if(Hit.gameObject==RudeBear.Bear.gameObject){
			started = true;
		}
	}

    void OnCollisionExit2D(Collision2D Hit)
    {
	}

    void Update()
    {

    }
    void FixedUpdate(){
		if(started){
			rigidbody2D.velocity = speed*Direction.normalized;
        }
    }
}
