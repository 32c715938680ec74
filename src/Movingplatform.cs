/*
 * A platform that starts when the bear lands on it while TopTriggered is set, or when
 * ActivateTrigger is called. It then eases toward its start position raised by height times
 * Snap.scale, and a landing posts its Trigger id through OnlineHandler. With Downfirst, a landing
 * instead switches it to constant vertical velocity2.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {
	private bool go;
	public bool TopTriggered=false;
	public float height;
	public float velocity2;
	private float initialheight;
	private float initialwidth;
	private float initialdepth;
	public bool Downfirst;
	bool uptime;
	// Use this for initialization
	void Start () {
		initialheight = transform.position.y;
		initialwidth = transform.position.x;
		initialdepth = transform.position.z;
		height *= Snap.scale;
	}

	public void ActivateTrigger()
	{
		go=true;
	}

	void OnCollisionEnter2D(Collision2D Hit){
		if(Downfirst){
			if(!uptime && Hit.collider.gameObject == RudeBear.Bear.gameObject){
				foreach (ContactPoint2D o in Hit.contacts)
	            {
					// Only a contact normal with y exactly -1 counts, so a sloped contact does
					// not.
					if(o.normal.y==-1 && TopTriggered){
	                	uptime=true;
					}
				}
			}
		}
		else if(!go &&  Hit.collider.gameObject == RudeBear.Bear.gameObject){
			foreach (ContactPoint2D o in Hit.contacts)
            {
				if(o.normal.y==-1 && TopTriggered)
				{
	                go = true;
					if(GetComponent<Trigger>()!=null){
						StartCoroutine(OnlineHandler.Handler.AddEvent(GetComponent<Trigger>().trigger));
					}
				}
            }
		}
	}

	void FixedUpdate () {
		if(Downfirst && uptime){
			rigidbody2D.velocity = new Vector2(0,velocity2);
		}else if(go){
			Vector3 condition = new Vector3(initialwidth,initialheight+height,initialdepth);
			rigidbody2D.velocity+=0.003f*(Vector2)(condition-transform.position)/Time.deltaTime;
		}
	}
}
