/*
 * Runs the wizard's rope phase. Each step it animates the sprite, drifts toward the bear, and
 * swings two ropes with axes at their tips. It raycasts along each rope to hurt the bear or shove
 * ropes and swords. Die removes one of five hit points; at zero it frees the axes, removes the
 * ropes, shakes the camera, slows time and explodes. WizardAxe reads alive.
 */
using UnityEngine;

public class WizardRopes : MonoBehaviour {
	public GameObject leftrope;
	public GameObject rightrope;
	public GameObject leftaxe;
	public GameObject rightaxe;
	public GameObject particles;
	public GameObject sprite;

	public Sprite[] sprites;

	float freq;

	int maxhp;
	int hp;

	public bool alive;

	int spritenow;
	// Use this for initialization
	void Start () {
		alive=true;
		freq=-5f;
		maxhp=5;
		hp=maxhp;
		// Particle scale follows hp/maxhp, starting at 1 and dropping 0.2 per hit.
		particles.transform.localScale=new Vector3((float)hp/(float)maxhp,(float)hp/(float)maxhp,(float)hp/(float)maxhp);
		counter=0;
		spritenow=0;
	}

	public void Die()
	{
		if (alive)
		{
			hp-=1;
			if (hp<0)
			{
				hp=0;
			}
			if (hp<=0)
			{
				Vlambeer.Screenshake(transform.position, 3);
				// As solid, non-kinematic bodies, the axes fall freely once the ropes stop
				// steering them.
				leftaxe.collider2D.isTrigger=false;
				rightaxe.collider2D.isTrigger=false;
				leftaxe.rigidbody2D.isKinematic=false;
				rightaxe.rigidbody2D.isKinematic=false;
				Destroy (leftrope);
				Destroy (rightrope);
				alive=false;
				Vlambeer.Screenshake(transform.position, 0.4f);
				// Two seconds at half speed, then Vlambeer eases back to normal speed.
				Vlambeer.vlambeer.SlowSequence(2,0.5f,1f);
				Instantiate(GetComponent<Baddy>().explosion,transform.position,GetComponent<Baddy>().explosion.transform.rotation);
				Destroy (gameObject);
			}
			particles.transform.localScale=new Vector3((float)hp/(float)maxhp,(float)hp/(float)maxhp,(float)hp/(float)maxhp);
		}
	}
	int counter;
	void FixedUpdate () {
		if (alive)
		{
			counter+=1;
			// The counter resets after reaching 5, so the sprite frame advances every fifth
			// physics step and wraps to the first.
			if (counter>4)
			{
				counter=0;
				spritenow+=1;
				if (spritenow>=sprites.Length)
				{
					spritenow=0;
				}
				sprite.GetComponent<SpriteRenderer>().sprite=sprites[spritenow];
			}
			// Covers 1% of the distance to the bear each step.
			transform.position+=(RudeBear.Bear.transform.position-transform.position)*0.01f;
			if (RudeBear.Bear.transform.position.x - transform.position.x>0)
			{
				// A 180-degree turn about Y mirrors the sprite to face a bear on the right.
				sprite.transform.rotation=Quaternion.Euler(0,180,0);
			}
			else
			{
				sprite.transform.rotation=Quaternion.Euler(0,0,0);
			}
			//WIZARD rope trajectory
			Vector3 leftstart=leftrope.transform.position;
			Vector3 rightstart=rightrope.transform.position;;
			// The length 1 + 10·cos²(1.2t) ranges from 1 to 11, and the direction turns with freq;
			// the right rope points opposite the left.
			Vector3 end = leftrope.transform.position+(1+Mathf.Pow(Mathf.Cos(Time.time*1.2f),2)*10)*new Vector3(Mathf.Sin(Time.time*freq),Mathf.Cos(Time.time*freq),0);
			Vector3 rightend = rightrope.transform.position+(1+Mathf.Pow(Mathf.Cos(Time.time*1.2f),2)*10)*new Vector3(-Mathf.Sin(freq*Time.time),-Mathf.Cos(freq*Time.time),0);
			leftrope.GetComponent<LineRenderer>().SetPosition(0,leftstart);
			rightrope.GetComponent<LineRenderer>().SetPosition(0,rightrope.transform.position);
			leftrope.GetComponent<LineRenderer>().SetPosition(1,end);
			rightrope.GetComponent<LineRenderer>().SetPosition(1,rightend);

			//raycast
			RaycastHit2D Hit = Physics2D.Raycast(leftstart,end-leftstart, Vector2.Distance(end,leftstart),1<<8 | 1<<9);
			if (Hit.collider!=null)
			{
				if (Hit.collider.gameObject==RudeBear.Bear.gameObject)
				{
					HP.ReducePercent(5);
				}
				else if (Hit.collider.GetComponent<Baserope>()!=null)
				{
					// Pushes outward from the wizard through the hit point at speed 10.
					Vector2 pushvector= -((Vector2)transform.position-Hit.point).normalized*10;
					Hit.collider.GetComponent<Baserope>().startvector=pushvector;
					Hit.collider.rigidbody2D.velocity=pushvector;
				}
				else if (Hit.collider.GetComponent<Sword>()!=null)
				{
					print ("SWORD");
					Vector2 pushvector= -((Vector2)transform.position-Hit.point).normalized*10;
					Hit.collider.rigidbody2D.velocity=pushvector;
				}
			}
			RaycastHit2D rightHit = Physics2D.Raycast(rightstart,rightend-rightstart, Vector2.Distance(rightend,rightstart),1<<8 | 1<<9);
			if (rightHit.collider!=null)
			{
				if (rightHit.collider.gameObject==RudeBear.Bear.gameObject)
				{
					HP.ReducePercent(5);
				}
				else if (rightHit.collider.GetComponent<Baserope>()!=null)
				{
					Vector2 pushvector= -((Vector2)transform.position-rightHit.point).normalized*10;
					rightHit.collider.rigidbody2D.velocity=pushvector;
				}
				else if (rightHit.collider.GetComponent<Sword>()!=null)
				{
					print ("SWORD");
					Vector2 pushvector= -((Vector2)transform.position-rightHit.point).normalized*10;
					rightHit.collider.rigidbody2D.velocity=pushvector;
				}
			}

			Vector3 axie = new Vector3(end.x, end.y,-1);
			Vector3 rightaxie = new Vector3(rightend.x, rightend.y,-1);
			// This velocity covers the whole gap to the rope tip in one physics step, so the axe
			// tracks the tip while still colliding.
			leftaxe.rigidbody2D.velocity=1*(axie-leftaxe.transform.position)/Time.fixedDeltaTime;
			rightaxe.rigidbody2D.velocity=1*(rightaxie-rightaxe.transform.position)/Time.fixedDeltaTime;


			// EulerAngles takes radians; subtracting π/2 turns the axe's local up axis along the
			// rope.
			leftaxe.transform.rotation=Quaternion.EulerAngles(0,0,Mathf.Atan2(end.y-leftstart.y,end.x-leftstart.x)-(Mathf.PI/2));
			rightaxe.transform.rotation=Quaternion.EulerAngles(0,0,Mathf.Atan2(rightend.y-rightstart.y,rightend.x-rightstart.x)-(Mathf.PI/2));
		}
	}
}
