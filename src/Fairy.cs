/*
 * Moves the fairy companion and its laser. Each physics step advances its sprite animation. While
 * the Fairy axis is held, the player pushes it by force. Otherwise it steers toward a point behind
 * the bear, and falls back on the bear's Breadcrumbs when the line of sight is blocked. In both
 * modes the Laserx/Lasery axes fire a beam that shrinks Corpse objects and destroys them below a
 * set scale. Collisions between layers 0 and 10 are switched off only when no clear path is found.
 */
using UnityEngine;

public class Fairy : MonoBehaviour {
	RudeBear rb;
	/// <summary>
	/// Scale taken from each axis of a burned Corpse on every physics step the beam touches it.
	/// </summary>
	private const float burnspeed= 0.08f;
	/// <summary>
	/// A Corpse whose world z scale is below this is destroyed instead of shrunk.
	/// </summary>
	private const float meltconstant = 0.3f;
	public Vector3 effectiveposition;
	public GameObject Hotspot;
	public GameObject spriterender;
	public Sprite[] leftones;
	public Sprite[] rightones;
	int count;
	int counter;
	bool right;
	private const int frame = 4;
	public bool start;
	bool allowedtoburn;
	public static Fairy fairy;
	bool cutscening;
	int cutscenenumber;
	public bool fairycontrol;
	bool lastpress;
	public bool invert;
	/// <summary>
	/// The collider is switched off and on around the change. Because the material is shared, every
	/// collider using it gets the new bounciness.
	/// </summary>
	void SetBouncy(float value) {
		collider2D.enabled = false;
		collider2D.sharedMaterial.bounciness = value;
		collider2D.enabled = true;
	}
	// Use this for initialization
	void Start () {
		invert = false;
		// Starting true makes the fairy face right under direct control until a horizontal press
		// turns it.
		lastpress = true;
		SetBouncy(0f);
		fairycontrol = false;
		start = false;
		effectiveposition = transform.position;
		cutscening = false;
		fairy = gameObject.GetComponent<Fairy>();
		right = true;
		counter = 0;
		count = 0;
		rb = FindObjectOfType(typeof(RudeBear)) as RudeBear;
		allowedtoburn = true;
	}
	public void Cutscene(int cutscene) {
		cutscening = true;
		cutscenenumber = cutscene;
		if(cutscene == 1) {
			
		}
	}

	void OnTriggerEnter2D(Collider2D Hit) {
		
	}
	void FairyControl() {

		// On the first step of control the collider becomes fully bouncy, and layer 0/10
		// collisions come back on in case following had switched them off.
		if(!fairycontrol) {
			SetBouncy(1f);
			Physics2D.IgnoreLayerCollision(0, 10, false);
		}
		fairycontrol = true;
		float Fairyx = Input.GetAxis("Horizontal");
		float Fairyy = Input.GetAxis("Vertical");
		if(invert) {
			Fairyx = -Fairyx;
		}
		if(invert) {
			Fairyy = -Fairyy;
		}
		// Taking 10% off the velocity each step while pushing with 7 times the stick input keeps
		// the speed from growing without limit.
		rigidbody2D.velocity *=0.9f;
		rigidbody2D.AddForce(7f*new Vector2(Fairyx,Fairyy));
		float Laserx = Input.GetAxis("Laserx");
		float Lasery = Input.GetAxis("Lasery");
		if(invert) {
			Laserx = -Laserx;
			Lasery = -Lasery;
		}
		// Within a 0.25 dead zone on both laser axes the beam is hidden; outside it the beam is
		// recast and drawn every step.
		if(Mathf.Abs(Laserx)>0.25f || Mathf.Abs(Lasery)>0.25f) {
			
			// When the camera is locked onto a target, the beam aims at it and the ray stops at
			// its distance. Otherwise the beam follows the stick with the vertical axis negated.
			if( Camera.main.GetComponent<Camerapan>().lockedon ==1 && Camera.main.GetComponent<Camerapan>().Target != null) {
				Hotspot.GetComponent<LineRenderer>().SetPosition(0, Hotspot.transform.position);
				Vector2 unitvector = ((Vector2)(Camera.main.GetComponent<Camerapan>().Target.transform.position - Hotspot.transform.position)).normalized;
				
				// The mask leaves out layers 8 and 10, so objects on them never stop the beam.
				RaycastHit2D hit = Physics2D.Raycast((Vector2)Hotspot.transform.position, unitvector, Vector2.Distance(Camera.main.GetComponent<Camerapan>().Target.transform.position, Hotspot.transform.position), ~(1<<8 | 1<<10));
				if(hit.collider !=null) {
					// Ending half a direction past the hit point draws the beam slightly into the
					// surface.
					Hotspot.GetComponent<LineRenderer>().SetPosition(1,hit.point + unitvector/2f);
				}
				else if(hit) {
					Hotspot.GetComponent<LineRenderer>().SetPosition(1,hit.point);
				}
				else {
					
					Hotspot.GetComponent<LineRenderer>().SetPosition(1,(Vector2)Hotspot.transform.position + 30f*unitvector);
				}
				if(hit.collider != null && hit.collider.GetComponent<Corpse>() != null) {
					
					// Example with no scaled parent: a corpse at scale 0.35 shrinks to 0.27 in one
					// step and is destroyed on the next.
					if(hit.collider.transform.lossyScale.z < meltconstant) {
						
						Destroy(hit.collider.gameObject);
					}
					else {				
						hit.collider.transform.localScale -= new Vector3(burnspeed,burnspeed,burnspeed);
						// Mass follows volume: it is Corpse.mass times the cube of the
						// current-to-base scale ratio, so a corpse of mass 8 at half its base
						// scale weighs 1.
						hit.collider.rigidbody2D.mass = Mathf.Pow(hit.collider.transform.lossyScale.x/hit.collider.GetComponent<Corpse>().basescale, 3)*hit.collider.GetComponent<Corpse>().mass;
					}
				}
				Hotspot.GetComponent<LineRenderer>().enabled = true;
				
			}
			else {
				Hotspot.GetComponent<LineRenderer>().SetPosition(0, Hotspot.transform.position);
				// Here the direction is the raw stick vector, so when nothing is hit the drawn
				// endpoint lies 30 stick-lengths away and moves closer as the stick is pushed less
				// far.
				RaycastHit2D hit = Physics2D.Raycast((Vector2)Hotspot.transform.position, new Vector2(Laserx,-Lasery), 30f, ~(1<<8 | 1<<10));
				if(hit.collider !=null) {
					Hotspot.GetComponent<LineRenderer>().SetPosition(1,hit.point + new Vector2(Laserx,-Lasery)/2f);
				}
				else if(hit) {
					Hotspot.GetComponent<LineRenderer>().SetPosition(1,hit.point);
				}
				else {
					Hotspot.GetComponent<LineRenderer>().SetPosition(1,(Vector2)Hotspot.transform.position + 30f*(new Vector2(Laserx,-Lasery)));
				}
				if(hit.collider != null && hit.collider.GetComponent<Corpse>() != null) {
					if(hit.collider.transform.lossyScale.z < meltconstant) {
						
						Destroy(hit.collider.gameObject);
					}
					else { 
						hit.collider.transform.localScale -= new Vector3(burnspeed,burnspeed,burnspeed);
						hit.collider.rigidbody2D.mass = Mathf.Pow(hit.collider.transform.lossyScale.x/hit.collider.GetComponent<Corpse>().basescale, 3)*hit.collider.GetComponent<Corpse>().mass;
					}		
				}
				Hotspot.GetComponent<LineRenderer>().enabled = true;
				
			}
		}
		else {

			Hotspot.GetComponent<LineRenderer>().enabled = false;
		}
	}
	void FrameChange() {
		counter ++;
		// The frame delay shrinks as upward speed grows. At vy = 2 it is 8 - 3 = 5, so the frame
		// changes every 6 steps. At vy = -2 it is 11. At vy = 6 it would be -1 and is held at 1.
		int meltdelay= Mathf.Max(1,8-(Mathf.RoundToInt(1.5f*rigidbody2D.velocity.y)));
		if(counter> meltdelay) {
			counter = 0;
			count ++;
			// Frames wrap at the length of leftones, so rightones must hold at least that many
			// sprites.
			if(count == leftones.Length) {
				count = 0;
			}
			bool faceright = true;
			if(!fairycontrol) {
				// Without control it faces toward the bear, and invert flips that choice.
				if(RudeBear.Bear.transform.position.x < transform.position.x) {
					faceright = false;
				}
				else {
					faceright = true;
				}
				if(invert) {
					faceright = !faceright;
				}
			}
			else {
				// Under control it keeps the last horizontal direction pushed past 0.2, so letting
				// go of the stick keeps its facing.
				if(Input.GetAxis("Horizontal")< -0.2f) {
					lastpress = false;
				}
				if(Input.GetAxis("Horizontal")> 0.2f) {
					lastpress = true;
				}
				faceright = lastpress;
			}
			if(faceright) { 
                spriterender.GetComponent<SpriteRenderer>().sprite = rightones[count];
				spriterender.transform.rotation = (invert?Quaternion.Euler(0,0,180):Quaternion.Euler(0,0,0));
			}
			else
            {
                spriterender.GetComponent<SpriteRenderer>().sprite = rightones[count];
				// Facing left is a 180° turn about y, and invert adds 180° about z to turn it
				// upside down.
				spriterender.transform.rotation = (invert?Quaternion.Euler(0,180,180):Quaternion.Euler(0,180,0));
			}
		}
	}
	// Update is called once per frame
	void FixedUpdate () {
		FrameChange();
		// Holding the Fairy axis while the bear is alive gives direct control. Letting go, or the
		// bear dying, returns it to following and removes the bounce.
		if(!rb.deadsies && Input.GetAxis("Fairy") >0.2f) {
			FairyControl();
		}
		else {
			if(fairycontrol) {
				fairycontrol = false;
				SetBouncy(0f);
			}
		}
		if(!fairycontrol) {
			// Following runs only outside cutscenes and while start is false.
			if(!cutscening && !start) {
				Vector3 target = Vector3.zero;
				if(rb.rightface) {
					// The follow point is 2 units behind the way the bear faces and 1.5 above it,
					// or below it when invert is set.
					target =  rb.transform.position + new Vector3(-2f,(invert?-1:1)*1.5f,0.1f);
				}
				else {
					target =  rb.transform.position + new Vector3(2f,(invert?-1:1)*1.5f,0.1f);
				}
				// A clear ray means the follow point is used directly. Otherwise breadcrumbs are
				// tried from newest to oldest, and the first one in clear sight becomes the
				// target.
				RaycastHit2D hit = Physics2D.Raycast((Vector2)Hotspot.transform.position, (Vector2)(target- transform.position), Vector2.Distance(target, transform.position), ~(1<<8 | 1<<10));
				if(hit) {
					int i = RudeBear.Bear.Breadcrumbs.Count-1;
					for(; i >=0; i--) {
						hit = Physics2D.Raycast((Vector2)Hotspot.transform.position, (Vector2)(RudeBear.Bear.Breadcrumbs[i].transform.position- transform.position), Vector2.Distance(RudeBear.Bear.Breadcrumbs[i].transform.position, transform.position), ~(1<<8 | 1<<10));
						if(!hit) {
							break;
						}
					}
					// If no breadcrumb is visible either, collisions between layers 0 and 10 are
					// switched off and the original follow point is kept.
					if(hit) {
						Physics2D.IgnoreLayerCollision(0, 10);
					}
					else {
						target = RudeBear.Bear.Breadcrumbs[i].transform.position;
						Physics2D.IgnoreLayerCollision(0, 10, false);
					}
				}	
				else {
					Physics2D.IgnoreLayerCollision(0, 10, false);
				}
				
				// The anchor eases 10% of the way each step and bobs 1.5 units with sin(2.2t). The
				// velocity is set so the body would cover a tenth of the gap to that point within
				// one fixed step.
				effectiveposition +=(target-effectiveposition)*0.1f;
				Vector3 BearVector = effectiveposition + 1.5f*new Vector3(0f,Mathf.Sin(Time.time*2.2f),0);
				rigidbody2D.velocity = 0.1f*( BearVector-transform.position)/Time.fixedDeltaTime;
				
				// Same beam handling as under direct control, but only while the bear is alive;
				// otherwise the beam is hidden.
				if(!rb.deadsies) {
					float Laserx = Input.GetAxis("Laserx");
					float Lasery = Input.GetAxis("Lasery");
					if(invert) {
						Laserx = -Laserx;
						Lasery = -Lasery;
					}
					if(Mathf.Abs(Laserx)>0.25f || Mathf.Abs(Lasery)>0.25f) {
						
						if( Camera.main.GetComponent<Camerapan>().lockedon ==1 && Camera.main.GetComponent<Camerapan>().Target != null) {
							Hotspot.GetComponent<LineRenderer>().SetPosition(0, Hotspot.transform.position);
							Vector2 unitvector = ((Vector2)(Camera.main.GetComponent<Camerapan>().Target.transform.position - Hotspot.transform.position)).normalized;
							
							RaycastHit2D laserhit = Physics2D.Raycast((Vector2)Hotspot.transform.position, unitvector, Vector2.Distance(Camera.main.GetComponent<Camerapan>().Target.transform.position, Hotspot.transform.position), ~(1<<8 | 1<<10));
							if(laserhit.collider !=null) {
								Hotspot.GetComponent<LineRenderer>().SetPosition(1,laserhit.point + unitvector/2f);
							}
							else if(laserhit) {
								Hotspot.GetComponent<LineRenderer>().SetPosition(1,laserhit.point);
							}
							else {
								
								Hotspot.GetComponent<LineRenderer>().SetPosition(1,(Vector2)Hotspot.transform.position + 30f*unitvector);
							}
							if(laserhit.collider != null && laserhit.collider.GetComponent<Corpse>() != null) {

								if(laserhit.collider.transform.lossyScale.z < meltconstant) {

									Destroy(laserhit.collider.gameObject);
								}
								else {				
									laserhit.collider.transform.localScale -= new Vector3(burnspeed,burnspeed,burnspeed);
									laserhit.collider.rigidbody2D.mass = Mathf.Pow(laserhit.collider.transform.lossyScale.x/laserhit.collider.GetComponent<Corpse>().basescale, 3)*laserhit.collider.GetComponent<Corpse>().mass;
								}
							}
							Hotspot.GetComponent<LineRenderer>().enabled = true;
							
						}
						else {
							Hotspot.GetComponent<LineRenderer>().SetPosition(0, Hotspot.transform.position);
							RaycastHit2D laserhit = Physics2D.Raycast((Vector2)Hotspot.transform.position, new Vector2(Laserx,-Lasery), 30f, ~(1<<8 | 1<<10));
							if(laserhit.collider !=null) {
								Hotspot.GetComponent<LineRenderer>().SetPosition(1,laserhit.point + new Vector2(Laserx,-Lasery)/2f);
							}
							else if(laserhit) {
								Hotspot.GetComponent<LineRenderer>().SetPosition(1,laserhit.point);
							}
							else {
								Hotspot.GetComponent<LineRenderer>().SetPosition(1,(Vector2)Hotspot.transform.position + 30f*(new Vector2(Laserx,-Lasery)));
							}
							if(laserhit.collider != null && laserhit.collider.GetComponent<Corpse>() != null) {
								if(laserhit.collider.transform.lossyScale.z < meltconstant) {

									Destroy(laserhit.collider.gameObject);
								}
								else { 
									laserhit.collider.transform.localScale -= new Vector3(burnspeed,burnspeed,burnspeed);
									laserhit.collider.rigidbody2D.mass = Mathf.Pow(laserhit.collider.transform.lossyScale.x/laserhit.collider.GetComponent<Corpse>().basescale, 3)*laserhit.collider.GetComponent<Corpse>().mass;
								}		
							}
							Hotspot.GetComponent<LineRenderer>().enabled = true;
							
						}
					}
					else {

						Hotspot.GetComponent<LineRenderer>().enabled = false;
					}
				}
				else {
					Hotspot.GetComponent<LineRenderer>().enabled = false;
				}
			}
			else if(cutscening) {
				// Cutscene 1 drifts the anchor 2% per step toward a fixed point. Any other number
				// leaves the anchor still, though the position still bobs and is set directly
				// rather than through velocity.
				if(cutscenenumber == 1) {
					effectiveposition += (new Vector3(194.3335f,265.3533f,0f)-effectiveposition)*0.02f;
				}
				transform.position = effectiveposition+0.6f*new Vector3(0f,Mathf.Sin(Time.time*2.2f),0);
			}
			else if(start) {
				
			}
		}
	}
}
