/*
 * An enemy that idles until the bear comes within 20 units. It then accelerates toward the bear
 * each physics step and turns toward its own direction of travel. Each contact callback with the
 * bear costs 2 percent of max health.
 */
using UnityEngine;

public class Heliskull : MonoBehaviour {
	
	private bool active;

	// Use this for initialization
	void Start () {
	}

    void OnCollisionEnter2D(Collision2D Hit)
    {
		OnCollisionStay2D(Hit);
        Vlambeer.Screenshake(transform.position, 0.01f);
    }

	void OnCollisionStay2D (Collision2D Hit){
		if(Hit.gameObject==RudeBear.Bear.gameObject)
		{
			HP.ReducePercent(2);
		}
	}

	void  FixedUpdate () {
		if(!active && Vector2.Distance(RudeBear.Bear.transform.position, transform.position)<5){
			active = true;
		}
		if(active){
			float angle = 180.0f/3.1415926f * Mathf.Atan2(rigidbody2D.velocity.y,rigidbody2D.velocity.x);
			// Pull grows with distance: at 10 units, velocity gains 1 unit/s toward the bear each
			// step.
			rigidbody2D.velocity += ((Vector2)(transform.position-RudeBear.Bear.transform.position).normalized) * -Vector2.Distance(transform.position, RudeBear.Bear.transform.position)/10;
			rigidbody2D.angularVelocity = 0.1f*Mathf.DeltaAngle(transform.rotation.eulerAngles.z, angle)/(Time.fixedDeltaTime);
		}
		else{
			if(Vector2.Distance(transform.position, RudeBear.Bear.transform.position)<20)
			{
				active = true;
			}
		}
	}
}
