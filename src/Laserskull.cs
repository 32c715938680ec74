/*
 * Cycles its sprites every two physics steps and casts a beam from a point on its body, drawn with
 * the LineRenderer. Each step the beam hits the bear costs 2 percent of max health. It mirrors
 * itself to face the bear, and once the bear first comes within 20 units it eases toward an anchor
 * drifting above the bear.
 */
using UnityEngine;

public class Laserskull : MonoBehaviour {
	public Sprite[] sprites;
	int spritenow;
	int counter;
	bool go;
	private LineRenderer rend;
	private Vector3 effectiveposition;
	// Use this for initialization
	void Start () {
		counter = 0;
		spritenow = 0;
		effectiveposition = transform.position;
		rend = this.GetComponent<LineRenderer>();
		go = false;
	}
	
	void FixedUpdate () {
		counter++;
		if(counter>1){
			counter = 0;
			spritenow++;
			if(spritenow>=sprites.Length) spritenow=0;
			GetComponent<SpriteRenderer>().sprite = sprites[spritenow];
		}
		Vector3 start = transform.TransformPoint(-0.6824768f,-0.7411919f,0);
		Vector3 direction = (start-transform.TransformPoint(-0.2534332f,-0.6202065f,0)).normalized;
		rend.SetPosition(0,start+new Vector3(0,0,-0.1f));
		// The mask ~((1<<11)+(1<<12)) makes the ray ignore layers 11 and 12.
		RaycastHit2D hit = Physics2D.Raycast((Vector2)(start), (Vector2)(direction), Mathf.Infinity,~((1<<11)+(1<<12)));
		if(hit.collider != null && hit.collider.gameObject == RudeBear.Bear.gameObject)
		{
			HP.ReducePercent(2);
		}
		rend.SetPosition(1, new Vector3(hit.point.x + direction.x*0.2f,hit.point.y + direction.y*0.2f,-0.1f));
		Vector3 target = RudeBear.Bear.transform.position+new Vector3(0,2,0);
		if (go) {
						effectiveposition += (target-effectiveposition).normalized*0.05f;
				}
		float angle = 180.0f/3.1415926f * Mathf.Atan2(RudeBear.Bear.transform.position.y - transform.position.y,RudeBear.Bear.transform.position.x - transform.position.x) - 180;
		if(RudeBear.Bear.transform.position.x> transform.position.x){
			transform.rotation = Quaternion.Euler(0,180,transform.rotation.eulerAngles.z);
		}
		else{
			transform.rotation = Quaternion.Euler(0,0,transform.rotation.eulerAngles.z);
		}
		// The target roll is a fixed 10 degrees, shifted by 180 until within 180 of the current Z
		// angle: a current 350 gives 190.
		angle = 10;
		while(Mathf.Abs(angle-transform.rotation.eulerAngles.z)>180){
			if(angle-transform.rotation.eulerAngles.z>0) {
				angle -= 180; 
			}else{
				angle += 180;
			}
		}
		rigidbody2D.angularVelocity = 0.1f*(angle-transform.rotation.eulerAngles.z)/(Time.fixedDeltaTime);
		// Velocity covers 10% of the gap per step (0.1/fixedDeltaTime), easing toward the anchor
		// while bobbing ±1.5 units.
		Vector3 targetPos = effectiveposition+1.5f*new Vector3(0,Mathf.Sin(Time.time*2.2f),0);
		if(!go && Vector2.Distance(RudeBear.Bear.transform.position, transform.position)<20)
		{
			go = true;
		}
		if(go)
		{
			rigidbody2D.velocity=(0.1f*(targetPos-transform.position)/(Time.fixedDeltaTime));
		}
	}
}
