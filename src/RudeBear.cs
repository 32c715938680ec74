/*
 * Drives the player character of a Unity 2D platformer. Each FixedUpdate reads input and applies
 * run force, jumps, wall jumps, wall climbing, a dive and rope actions to the Rigidbody2D, then
 * picks a sprite. The collision callbacks set shared flags (grounded, walljumpready,
 * holdingallowed, apexreached) that the next FixedUpdate reads, and short coroutines clear some of
 * them after timed delays. Every death method freezes input, slows time and hands over to
 * TextEntry. Setup resets state and Loadprefs then applies tuning values; SaiyanSet swaps in a
 * different set when the super form starts, and SaiyanOff restores the normal set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RudeBear : MonoBehaviour {

	//phys eng properties

	const float wallslide = 0.2f;
	/// <summary>
	/// Multiplies collisionvelocity on each wall stay contact, and is also the low end of the
	/// random pitch range for the ice, fire and lightning sounds.
	/// </summary>
	const float collisiondecay = 0.9f;
	const float apexswitch = 1f;
	/// <summary>
	/// Raised by waitandnameenter half a second after a death; FixedUpdate consumes it to open the
	/// second text entry step once input is allowed.
	/// </summary>
	private bool displaytext;
	public bool intro;
	public AudioClip dethsound;
	public GameObject Hotspot;
	public bool invert;
	public bool watered;
	private float breadcrumbtimer = 0;
	public GameObject breadcrumb;
	//rude boy stuf
	public Sprite[] walking;
	public Sprite[] walkingleft;
	private int hp;
	int maxhp;
	public GameObject rudetext;
	public Sprite[] saiyanwalk;
	public Sprite[] saiyanwalkright;
	public Sprite saiyanjump;
	public Sprite saiyanfly;
	public Sprite saiyansummon;
	public Sprite saiyanattack;
	public Sprite saiyanwall;
	public Sprite saiyanjumpleft;
	public Sprite saiyanflyleft;
	public Sprite saiyansummonleft;
	public Sprite saiyanattackleft;
	public Sprite saiyanwallleft;
	public Sprite saiyanstandright;
	public Sprite saiyanstandleft;
	public Sprite saiyandeadright;
	public Sprite saiyandeadleft;
	public Sprite saiyantransformright;
	public Sprite saiyantransformleft;
	private int currentframe;
	private int walkcounter;
	public GameObject super;
	public GameObject light1;
	public GameObject light2;
	
	//non saiyan sprites
	public Sprite walling;
	public Sprite wallingleft;
	public Sprite wallingdown;
	public Sprite wallingdownleft;
	public Sprite jumping; 
	public Sprite jumpingleft; 
	public Sprite standing; 
	public Sprite standingleft;
	public Sprite falling; 
	public Sprite fallingleft;
	public Sprite skidtoright;
	public Sprite skidtoleft;
	/// <summary>
	/// Static handle to the live instance, set in Awake; flash uses it to hide this bear's own
	/// renderer.
	/// </summary>
	public static RudeBear Bear;
	public GameObject bloodsound;
	public Sprite Dive;
	/// <summary>
	/// Public; this class only resets it to 0. Value 2 allows an air jump that also fires the rope
	/// with a zero vector, and value 3 lets collisions hit a Baddy as a dive does.
	/// </summary>
	public int ropestate;
	float speedmod;
	float walljumpgrace;
	bool usingotherwalljumper;
	float deactivationtime;
	public bool readytogo;
	/// <summary>
	/// After a wall jump, limits run input to one sign (1 or -1) until walljumpceaser or a new
	/// collision sets it back to 0.
	/// </summary>
	private int forbiddendirection;
	public bool superinputallowed;
	bool grounded;
	Vector3 altarposition;
	/// <summary>
	/// Holds the x of the last wall contact normal; nonzero allows a wall jump, and its sign picks
	/// dirval.
	/// </summary>
	float walljumpready;
	bool jumpreleased;
	bool apexreached;
	public bool deadsies;
	/// <summary>
	/// Refreshed on every stay contact; FixedUpdate treats a gap of more than 0.15 s as airborne
	/// when choosing sprites.
	/// </summary>
	float timeoflastconnection;
	public GameObject blood;
	bool squishies;
	float terminalvelocityx;
	float terminalvelocityy;
	float timeofjump;
	float basejumpstrength;
	float jumpstrength;
	/// <summary>
	/// Wall-run state: 0 is off, otherwise -1 or 1, the opposite sign of the wall contact's
	/// normal.x. FixedUpdate only adds climb velocity when the pushed direction matches it.
	/// </summary>
	int holdingallowed;
	float prevvelx;
	public bool gotwhip;
	public bool gotboots;
	public bool gotflame;
	public bool gotlightning;
	float collisionvelocity;
	float initialtime;
	GameObject runobject;
	/// <summary>
	/// Counts FixedUpdate steps along the held-jump curve; each jump resets it to 0.
	/// </summary>
	int jumpboost;
	public bool inputallowed;
	bool nope;
	bool animated;
	public bool rightface;
	float jumptime;
	int doublejump;
	public bool adown;
	int animatedcounter;
	bool saiyanallowedtomove;
	int number;
	float walljumphor;
	float walljumpver;
	public int textsequence;
	/// <summary>
	/// Gains one instantiated breadcrumb per interval; nothing in this class removes entries.
	/// </summary>
	public List<GameObject> Breadcrumbs;
	public GameObject fire;
	public GameObject ice;
	public GameObject lightning;
	bool switcherexplanation;
	bool switchexplanation;
	bool firedown;
	bool reeldown;
	float timeofwall;
	bool dive;
	bool divedown;
	bool wizcheck;
	/// <summary>
	/// Caps the frame rate at 30 with vSync on every second frame. Setup runs before Loadprefs, so
	/// the tuning values from Loadprefs replace the defaults that Setup writes.
	/// </summary>
	void Awake() {
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 2;
		readytogo = false;
		adown = false;
		displaytext = false;
		usingotherwalljumper = true;
		Bear = this;
		Setup();
		Loadprefs(latestpreset());
		invert = false;
	}

	/// <summary>
	/// Super-form values: 5 hit points, drag 3, smaller jump strengths than Loadprefs gives, 1.5x
	/// run speed and camera mod 2. Each projectile hit in OnCollisionEnter2D lowers the particle
	/// lifetimes set here by 0.1 and 0.11.
	/// </summary>
	void SaiyanSet() {
		light1.GetComponent<ParticleSystem>().startLifetime = 0.5f;
		light2.GetComponent<ParticleSystem>().startLifetime = 0.55f;
		maxhp =5;
		hp = 5;
		rigidbody2D.drag = 3;
		basejumpstrength = 20;
		jumpstrength = 3;
		speedmod = 1.5f;
		saiyanallowedtomove = true;
		Camera.main.GetComponent<Camerapan>().mod = 2;
	}


	/// <summary>
	/// Scans every Altar in the scene and returns the largest index whose PlayerPrefs key (the
	/// index as a string) is 1, and stores that altar's position in altarposition. Example: keys
	/// "2" and "5" both set to 1 give 5 and altar 5's position. It returns 0 when none qualify.
	/// </summary>
	public int highestnumber() {
		int higher = 0;
		foreach (Altar currentaltar in FindObjectsOfType(typeof(Altar)) as Altar[]) {
			if (PlayerPrefs.GetInt("" + currentaltar.index, 0) == 1) {
				if (currentaltar.index > higher) {
					higher = currentaltar.index;
					altarposition = currentaltar.transform.position;
				}
			}
		}
		return higher;
	}

	/// <summary>
	/// Resets movement, animation and dialogue state. In intro mode with no saved altar, it parks
	/// the bear as kinematic with input off at a fixed point. With a saved altar, it removes
	/// Powerup and GermanWhip objects, grants all four abilities, places the bear just above that
	/// altar and moves Claire to sequence 8. Outside intro mode, it grants the abilities directly.
	/// </summary>
	private void Setup() {
		wizcheck = false;
		initialtime = Time.time;
		gotwhip = false;
		gotboots = false;
		divedown = false;
		gotlightning = false;
		gotflame = false;
		if (intro) {
			// highestnumber also fills altarposition, which the else branch below reads.
			if (highestnumber() == 0) {
				inputallowed = false;
				rigidbody2D.isKinematic = true;
				transform.position = new Vector3(32.46762f, 201.8415f, 0);
			} else {
				foreach (Powerup currentpower in FindObjectsOfType(typeof(Powerup)) as Powerup[]) {
					Destroy(currentpower.gameObject);
				}
				GermanWhip currentwhip = FindObjectOfType(typeof(GermanWhip)) as GermanWhip;
				if (currentwhip != null) {
					Destroy(currentwhip.gameObject);
				}
				inputallowed = true;
				transform.position = altarposition + new Vector3(0,0.3f,0);
				intro = false;
				gotwhip = true;
				gotboots = true;
				gotlightning = true;
				gotflame = true;
				Claire.claire.StopAllCoroutines();
				Claire.claire.textsequence = 8;
				Claire.claire.transform.position = new Vector3(-5.102015f, 200.6951f, 0);
				Claire.claire.state = 2;
			}
		} else {
			inputallowed = true;
			gotwhip = true;
			gotboots = true;
			gotlightning = true;
			gotflame = true;
		}
		// Runs after the position is chosen, so the camera starts on the bear at z -5.
		Camera.main.transform.position = transform.position + new Vector3(0,0,-5);
		DiveOn(false);
		holdingallowed = 0;
		ice.GetComponent<ParticleSystem>().enableEmission = false;
		ropestate = 0;
		watered = false;
		breadcrumbtimer = Time.time;
		// These are defaults only: Awake and SaiyanOff call Loadprefs straight after Setup, which
		// overwrites walljumpgrace, the wall-jump factors, drag, speedmod and both jump strengths.
		walljumpgrace = wallslide;
		walljumphor = 1;
		walljumpver = 1f;
		switchexplanation = false;
		switcherexplanation = false;
		textsequence = -1;
		if (rudetext != null) {
			rudetext.renderer.enabled = false;
		}
		Camera.main.GetComponent<Camerapan>().mod = 1;
		animatedcounter = 0;
		rigidbody2D.drag = 6;
		doublejump = 0;
		saiyanallowedtomove = false;
		rightface = true;
		walkcounter = 0;
		currentframe = 0;
		walljumpready = 0;
		terminalvelocityx = 500;
		terminalvelocityy = 1000;
		basejumpstrength = 16;
		jumpstrength = 4.5f;
		grounded = false;
		jumpreleased = true;
		apexreached = false;
		jumpboost = 0;
		deadsies = false;
		squishies = false;
		nope = false;
		superinputallowed = false;
		animated = false;
		speedmod = 1f;
		jumptime = 0;
	}
	
	/// <summary>
	/// Clears forbiddendirection after walljumpgrace seconds, and ends at once if it is already 0.
	/// A collision entry stops this coroutine and zeroes the direction itself.
	/// </summary>
	IEnumerator walljumpceaser() {
		if (usingotherwalljumper) {
			if (forbiddendirection != 0) {
				yield return new WaitForSeconds(walljumpgrace);
				forbiddendirection = 0;
			}
		}
	}

	/// <summary>
	/// A trigger tagged "Death" kills at once, with none of the hit-point handling that
	/// OnCollisionEnter2D applies to projectiles.
	/// </summary>
	void OnTriggerEnter2D(Collider2D Hit) {
		if (Hit.tag == "Death") {
			Die();
		}
	}

	/// <summary>
	/// Like Die, but sets squishies so that FixedUpdate flattens the sprite each step instead of
	/// tipping it onto its side.
	/// </summary>
	public void squishdeath() {
		if (!deadsies) {
			TextEntry.textentry.Go(1);
			Time.timeScale = 0.75f;
			deadsies = true;
			saiyanallowedtomove = false;
			inputallowed = false;
			squishies = true;
			blood.particleSystem.enableEmission = true;
			StartCoroutine(waitandnameenter());
		}
	}

	/// <summary>
	/// Like Die, but also enables the audio sources on blood and bloodsound.
	/// </summary>
	public void Wizardkill() {
		if (!deadsies) {
			TextEntry.textentry.Go(1);
			Time.timeScale = 0.75f;
			saiyanallowedtomove = false;
			inputallowed = false;
			deadsies = true;
			blood.particleSystem.enableEmission = true;
			blood.GetComponent<AudioSource>().enabled = true;
			bloodsound.GetComponent<AudioSource>().enabled = true;
			StartCoroutine(waitandnameenter());
		}
	}



	/// <summary>
	/// Runs the same steps as Wizardkill.
	/// </summary>
	public void Drown() {
		if (!deadsies) {
			TextEntry.textentry.Go(1);
			Time.timeScale = 0.75f;
			inputallowed = false;
			saiyanallowedtomove = false;
			deadsies = true;
			blood.particleSystem.enableEmission = true;
			blood.GetComponent<AudioSource>().enabled = true;
			bloodsound.GetComponent<AudioSource>().enabled = true;
			StartCoroutine(waitandnameenter());
		}
	}

	/// <summary>
	/// Runs the same steps as Die.
	/// </summary>
	public void Fry() {
		if (!deadsies) {
			TextEntry.textentry.Go(1);
			Time.timeScale = 0.75f;
			saiyanallowedtomove = false;
			inputallowed = false;
			deadsies = true;
			blood.particleSystem.enableEmission = true;
			StartCoroutine(waitandnameenter());
		}
	}

	/// <summary>
	/// The deadsies guard turns repeat deaths into no-ops. WaitForSeconds in waitandnameenter runs
	/// in scaled time, so at timeScale 0.75 the 0.5 s wait takes about 0.67 real seconds.
	/// </summary>
	private void Die() {
		if (!deadsies) {
			TextEntry.textentry.Go(1);
			Time.timeScale = 0.75f;
			saiyanallowedtomove = false;
			inputallowed = false;
			deadsies = true;
			blood.particleSystem.enableEmission = true;
			StartCoroutine(waitandnameenter());
		}
	}
	
	IEnumerator waitandnameenter() {
		yield return new WaitForSeconds(0.5f);
		displaytext = true;
	}
	
	/// <summary>
	/// Chooses this step's sprite. Diving shows Dive. Wall-running plays the walk cycle timed by
	/// vertical speed. Moving faster than 0.4 horizontally plays it timed by horizontal speed.
	/// Otherwise a standing sprite shows. invert swaps each left/right pair.
	/// </summary>
	void WalkingSprites() {
		if (dive) {
			if (rightface) {
				// Skips the Dive sprite only when facing right, still showing standingleft and
				// moving at most 0.4 rightward, so a fresh turn keeps the old pose until speed
				// builds.
				if (GetComponent<SpriteRenderer>().sprite != standingleft || rigidbody2D.velocity.x > 0.4f) {
					GetComponent<SpriteRenderer>().sprite = Dive;
				}
			} else {
				if (GetComponent<SpriteRenderer>().sprite != standing || rigidbody2D.velocity.x < -0.4f) {
					GetComponent<SpriteRenderer>().sprite = Dive;
				}
			}
		} else {
			if (holdingallowed != 0) {
				walkcounter++;
				// The frame delay shrinks with speed: at |vy| 10 it is 10 - 3 = 7 steps, and above
				// about 33.3 it is at or below zero, so a frame advances every step.
				float maxcounter = ((10 - ((0.3f) * Mathf.Abs(rigidbody2D.velocity.y))));
				if (walkcounter >= maxcounter) {
					// This check runs before the wrap below. Once the cycle reaches 4, the wrap to
					// 0 plays nothing, so after the first pass only frame 2 sounds.
					if (currentframe == 2 || currentframe == 0) {
						Playsound();
					}
					// Wraps before indexing, so walking and walkingleft need at least four sprites
					// (indices 0 to 3).
					if (currentframe >= 4) {
						currentframe = 0;
					}
					if (rightface) {
						GetComponent<SpriteRenderer>().sprite = walking[currentframe];
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
						}
					} else {
						GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = walking[currentframe];
						}
					}
					currentframe++;
					walkcounter = 0;
				}
			} else {
				if (Mathf.Abs(rigidbody2D.velocity.x) > 0.4f) {
					bool skidding = false;
					float rudedirection = Input.GetAxis("Horizontal");
					if (invert) {
						rudedirection = -rudedirection;
					}
					if ((skidding && rightface) && (!(rudedirection > 0))) {
						GetComponent<SpriteRenderer>().sprite = skidtoleft;
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = skidtoright;
						}
					} else if ((skidding && !rightface) && (!(rudedirection < 0))) {
						GetComponent<SpriteRenderer>().sprite = skidtoright;
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = skidtoleft;
						}
					} else {
						walkcounter++;
						float maxcounter = ((10 - ((0.3f) * Mathf.Abs(rigidbody2D.velocity.x))));
						if (walkcounter >= maxcounter) {
							if (currentframe == 2 || currentframe == 0) {
								Playsound();
							}
							if (currentframe >= 4) {
								currentframe = 0;
							}
							if (rightface) {
								GetComponent<SpriteRenderer>().sprite = walking[currentframe];
								if (invert) {
									GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
								}
							} else {
								GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
								if (invert) {
									GetComponent<SpriteRenderer>().sprite = walking[currentframe];
								}
							}
							currentframe++;
							walkcounter = 0;
						}
					}
				} else {
					// Same hold-the-old-pose test as for the dive sprite: a right-facing bear
					// showing standingleft keeps it until x velocity exceeds 0.4.
					if (rightface) {
						if (GetComponent<SpriteRenderer>().sprite != standingleft || rigidbody2D.velocity.x > 0.4f) {
							GetComponent<SpriteRenderer>().sprite = standing;
							if (invert) {
								GetComponent<SpriteRenderer>().sprite = standingleft;
							}
						}
					} else {
						if (GetComponent<SpriteRenderer>().sprite != standing || rigidbody2D.velocity.x < -0.4f) {
							GetComponent<SpriteRenderer>().sprite = standingleft;
							if (invert) {
								GetComponent<SpriteRenderer>().sprite = standing;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Stays silent for 0.3 s after Setup. Any pitch other than exactly 0.8 (such as the default 1)
	/// becomes 0.8 and then alternates with 1.2 on each call.
	/// </summary>
	void Playsound() {
		if (Time.time - initialtime > 0.3f) {
			GetComponent<AudioSource>().pitch = (GetComponent<AudioSource>().pitch == 0.8f) ? 1.2f : 0.8f;
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Uses the same test OnCollisionEnter2D applies before calling Hit on a Baddy: diving, or
	/// ropestate 3.
	/// </summary>
	public bool allowedtokill() {
		return (dive || ropestate == 3);
	}
	/// <summary>
	/// While alive, stops this component's coroutines, cancelling pending walljumpceaser, Nope and
	/// Walljumpdelay runs. The deadsies guard keeps waitandnameenter alive after a death. "Death"
	/// contacts kill, except that in super form a collider named "Projectile" costs one hit point
	/// instead. Other non-projectile contacts end the dive, shake the screen, and set wall-run,
	/// wall-jump or ground state from each contact normal.
	/// </summary>
	void OnCollisionEnter2D(Collision2D Hit) {
		if (!deadsies) {
			StopAllCoroutines();
			nope = false;
			forbiddendirection = 0;
		}
		if (Hit.collider.tag == "Death") {
			if (!superinputallowed) {
				Die();
			} else {
				if (Hit.collider.name != "Projectile") {
					Die();
				} else {
					// Starting from SaiyanSet's 5 hp, the fifth projectile hit kills. By then
					// light1's lifetime has dropped from 0.5 to about 0.
					hp--;
					light1.GetComponent<ParticleSystem>().startLifetime -= 0.1f;
					light2.GetComponent<ParticleSystem>().startLifetime -= 0.11f;
					if (hp <= 0) {
						Die();
					}
				}
			}
		} else if (Hit.collider.tag != "Projectile") {
			if (Hit.gameObject.GetComponent<Baddy>() != null) {
				if (dive || ropestate == 3) {
					Hit.gameObject.GetComponent<Baddy>().Hit();
				}
			}
			bool pprev = dive;
			DiveOn(false);
			foreach (ContactPoint2D collider in Hit.contacts) {
				// Shake is 0.0025 per unit of relative speed, ten times that when a dive was cut
				// short: a 20-unit impact gives 0.05, or 0.5 after a dive.
				Vlambeer.Screenshake(collider.point, Hit.relativeVelocity.magnitude * 0.0025f * (pprev ? 10 : 1));
				if (Mathf.Abs(collider.normal.x) > 0.1f) {
					if (gotboots) {
						runobject = Hit.gameObject;
						holdingallowed = (collider.normal.x > 0) ?  -1 : 1;
						// A value of -1 marks the run as attached. FixedUpdate turns it into a
						// timed release on WizardOrb or WizardTracks surfaces, and
						// OnCollisionExit2D stamps it when the bear leaves runobject.
						deactivationtime = -1f;
						// The ice sound plays only when emission was off, so further wall contacts
						// during a run don't retrigger it.
						if (!ice.GetComponent<ParticleSystem>().enableEmission) {
							ice.audio.pitch = Random.Range(collisiondecay, 1.1f);
							ice.audio.PlayOneShot(ice.audio.clip);
						}
						ice.GetComponent<ParticleSystem>().enableEmission = true;
					}
					timeofwall = Time.time;
					walljumpready = collider.normal.x;
				}
				if (Mathf.Abs(collider.normal.y) > 0.5f) {
					Playsound();
					holdingallowed = 0;
					ice.GetComponent<ParticleSystem>().enableEmission = false;
				}
				//Y Standing Axis
				if ((invert) ? (collider.normal.y < -0.05f) : (collider.normal.y > 0.05f)) {
					forbiddendirection = 0;
					grounded = true;
					doublejump = 0;
					jumpreleased = true;
					walljumpready = 0;
					apexreached = true;
					WalkingSprites();
				}
			}
		}
	}
	
	/// <summary>
	/// Refreshes the contact time and repeats the grounding test on every physics step. On
	/// near-vertical walls (|normal.x| &gt; 0.95), while rising with jump held past wallslide, it
	/// adds wallslide times collisionvelocity upward and decays that value by 0.9 while it is
	/// positive; otherwise it zeroes it.
	/// </summary>
	void OnCollisionStay2D(Collision2D Hit) {
		if (Hit.collider.tag != "Projectile") {
			timeoflastconnection = Time.time;
			
			foreach (ContactPoint2D collider in Hit.contacts) {
				if (Mathf.Abs(collider.normal.x) > 0.95f) {
					if (rigidbody2D.velocity.y > 0) {
						if (Input.GetAxis("A") > wallslide) {
							if (collisionvelocity > 0) {
								collisionvelocity *= collisiondecay;
								rigidbody2D.velocity += new Vector2(0,wallslide * collisionvelocity);
							} else {
								collisionvelocity = 0;
							}
						}
					}
				}
				if ((invert) ? (collider.normal.y < -0.05f) : (collider.normal.y > 0.05f)) {
					grounded = true;
					doublejump = 0;
					jumpreleased = true;
					walljumpready = 0;
					apexreached = true;
				}
			}
		}
	}
	
	/// <summary>
	/// walljumpready stays set for 0.1 s after leaving a contact, then clears; a new collision
	/// entry cancels this through StopAllCoroutines.
	/// </summary>
	IEnumerator Walljumpdelay() {
		yield return new WaitForSeconds(0.1f);
		walljumpready = 0;
	}
	
	/// <summary>
	/// Leaving runobject stamps deactivationtime, so FixedUpdate drops the wall run 0.02 s later.
	/// Leaving any non-projectile collider marks the bear airborne, clears jumpreleased and
	/// apexreached, and sets doublejump to 1 in super form.
	/// </summary>
	void OnCollisionExit2D(Collision2D Hit) {
		if (Hit.gameObject == runobject) {
			deactivationtime = Time.time;
			timeofwall = Time.time;
		}
		if (Hit.collider.tag != "Projectile") {
			jumptime = Time.time;
			if (saiyanallowedtomove) {
				doublejump = 1;
			}
			grounded = false;
			jumpreleased = false;
			apexreached = false;
			StartCoroutine(Walljumpdelay());
		}
	}
	
	IEnumerator Nope() {
		yield return new WaitForSeconds(0.03f);
		nope = false;
	}

	IEnumerator walljumpgraceperiod() {
		yield return new WaitForSeconds(walljumpgrace);
	}

	/// <summary>
	/// Shows the transform sprite on the super object in the current facing and hides the bear's
	/// renderer; animated stays true for one scaled second.
	/// </summary>
	IEnumerator flash() {
		animated = true;
		if (rightface) {
			super.GetComponent<SpriteRenderer>().sprite = saiyantransformright;
		} else {
			super.GetComponent<SpriteRenderer>().sprite = saiyantransformleft;
		}
		Bear.renderer.enabled = false;
		yield return new WaitForSeconds(1);
		animated = false;
	}
	#region SAVING
	/// <summary>
	/// Writes nine tuning values under keys made of the preset number and a one-letter suffix; for
	/// preset 3, mass goes to "3.m".
	/// </summary>
	void Saveprefs(int number) {
		PlayerPrefs.SetFloat(number + ".m",rigidbody2D.mass);
		PlayerPrefs.SetFloat(number + ".d",rigidbody2D.drag);
		PlayerPrefs.SetFloat(number + ".g",rigidbody2D.gravityScale);
		PlayerPrefs.SetFloat(number + ".s",speedmod);
		PlayerPrefs.SetFloat(number + ".b",basejumpstrength);
		PlayerPrefs.SetFloat(number + ".j",jumpstrength);
		PlayerPrefs.SetFloat(number + ".h",walljumphor);
		PlayerPrefs.SetFloat(number + ".v",walljumpver);
		PlayerPrefs.SetFloat(number + ".w",walljumpgrace);
	}
	
	/// <summary>
	/// Counts up from 0 while a "N.m" key exists, with -12 as the missing marker, and returns the
	/// last index found. Keys "0.m" and "1.m" stop the loop at 2 and return 1; with none saved it
	/// returns -1. The result is also stored in the number field.
	/// </summary>
	int latestpreset() {
		int number = 0;
		while (PlayerPrefs.GetFloat(number + ".m",-12) != -12) {
			number++;
		}
		number--;
		this.number = number;
		return number;
		
	}
	
	/// <summary>
	/// Applies one fixed set of mass, drag, gravity, run speed, jump and wall-jump values.
	/// </summary>
	void Loadprefs(int number) {
		rigidbody2D.mass = 0.165341f;
		rigidbody2D.drag = 5.292333f;
		rigidbody2D.gravityScale = 19.77157f;
		speedmod = 1.363152f;
		basejumpstrength = 30.23643f;
		jumpstrength = 4.821425f;
		walljumphor = 0.668296f;
		walljumpver = 1.030829f;
		walljumpgrace = 0.057855f;
	}
	#endregion
	
	/// <summary>
	/// Hides the super overlay and its particles and shows the bear again, then reruns Setup and
	/// Loadprefs to restore the values SaiyanSet replaced. inputallowed is set last because Setup
	/// can leave it false in intro mode.
	/// </summary>
	public void SaiyanOff() {
		super.renderer.enabled = false;
		renderer.enabled = true;
		light1.GetComponent<ParticleSystem>().enableEmission = false;
		light2.GetComponent<ParticleSystem>().enableEmission = false;
		
		Setup();
		Loadprefs(latestpreset());
		inputallowed = true;
	}
	
	
	/// <summary>
	/// Runs every FixedUpdate and only while Fairy.fairy exists. Each showing value types one line
	/// and adds one to textsequence, reaching a value with no branch, so nothing repeats until
	/// textsequence is changed elsewhere. Values 4, 9, 14, 17, 24 and 35 hide the text and leave
	/// the value unchanged. Setup's -1 matches no branch.
	/// </summary>
	private void textstuff() {
		if (Fairy.fairy != null) {
			if (textsequence == 0) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				// Random.Range with an int upper bound excludes that bound, so a one-element array
				// always yields index 0.
				textsequence++;string[] daniel= { "It smells of death in here!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 2) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "I can burn corpses away! Just aim and click!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);	
				rudetext.renderer.enabled = true;
			} else if (textsequence == 4) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				rudetext.renderer.enabled = false;
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
			} else if (textsequence == 5) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "This route is difficult!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 7) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "You'll need to have skill to get through this way!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 9) {
				rudetext.renderer.enabled = false;
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
			} else if (textsequence == 10) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "This route needs teamwork!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 12) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "You can die for the cause so everyone can get ahead!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 14) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				rudetext.renderer.enabled = false;
			} else if (textsequence == 15) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				// When the fairy's start flag is set, clears it, sets the Firsttrigger's sequence
				// to 12 and shows the line; otherwise it advances silently.
				if (Fairy.fairy.GetComponent<Fairy>().start) {
					Fairy.fairy.GetComponent<Fairy>().start = false;
					(FindObjectOfType(typeof(Firsttrigger)) as Firsttrigger).textsequence = 12;
					textsequence++;string[] daniel= { "Hey! Wait for me!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
				} else {
					textsequence++;
				}
			} else if (textsequence == 17) {
				rudetext.renderer.enabled = false;
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
			} else if (textsequence == 18) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				// A repeat visit jumps to 24, the hide step, so this explanation plays once per
				// Setup, which clears switchexplanation.
				if (switchexplanation) {
					textsequence = 24;
				} else {
					switchexplanation = true;
					textsequence++;string start = "Up";
			// Says "Down" below y 13, otherwise "Up".
			if (transform.position.y < 13) {
				start = "Down";
			}
			string[] daniel= { "" + start + " there is a switch!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
				}
			} else if (textsequence == 20) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "Once it's pressed, it glows and\n opens a door to an easier route!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 22) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "Hold your mouse over a switch\nto see who turned it on!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 24) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				rudetext.renderer.enabled = false;
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
			} else if (textsequence == 27) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				if (switcherexplanation) {
					textsequence = 24;
				} else {
					switcherexplanation = true;
					textsequence++;string[] daniel= { "Press E to turn on switches\nif they aren't on already!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
				}
			} else if (textsequence == 29) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "You might not want to though!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 31) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "If you find an area easy\npressing the switch will help other people!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 33) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				textsequence++;string[] daniel= { "But only one person can win!"};
		rudetext.GetComponent<rudetext>().Starttypetext(daniel[Random.Range(0,daniel.Length)]);
		rudetext.renderer.enabled = true;
			} else if (textsequence == 35) {
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
				rudetext.renderer.enabled = false;
				rudetext.GetComponent<rudetext>().StopAllCoroutines();
			}
		}
	}
	/// <summary>
	/// Makes the same sprite choice as WalkingSprites, except that the running branch plays no
	/// footstep sound; used after each jump and while airborne.
	/// </summary>
	void Jumpswitch() {
		if (dive) {
			if (rightface) {
				if (GetComponent<SpriteRenderer>().sprite != standingleft || rigidbody2D.velocity.x > 0.4f) {
					GetComponent<SpriteRenderer>().sprite = Dive;
				}
			} else {
				if (GetComponent<SpriteRenderer>().sprite != standing || rigidbody2D.velocity.x < -0.4f) {
					GetComponent<SpriteRenderer>().sprite = Dive;
				}
			}
		} else {
			if (holdingallowed != 0) {
				walkcounter++;
				float maxcounter = ((10 - ((0.3f) * Mathf.Abs(rigidbody2D.velocity.y))));
				if (walkcounter >= maxcounter) {
					if (currentframe == 2 || currentframe == 0) {
						Playsound();
					}
					if (currentframe >= 4) {
						currentframe = 0;
					}
					if (rightface) {
						GetComponent<SpriteRenderer>().sprite = walking[currentframe];
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
						}
					} else {
						GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = walking[currentframe];
						}
					}
					currentframe++;
					walkcounter = 0;
				}
			} else {
				if (Mathf.Abs(rigidbody2D.velocity.x) > 0.4f) {
					bool skidding = false;
					float rudedirection = Input.GetAxis("Horizontal");
					if (invert) {
						rudedirection = -rudedirection;
					}
					if ((skidding && rightface) && (!(rudedirection > 0))) {
						GetComponent<SpriteRenderer>().sprite = skidtoleft;
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = skidtoright;
						}
					} else if ((skidding && !rightface) && (!(rudedirection < 0))) {
						GetComponent<SpriteRenderer>().sprite = skidtoright;
						if (invert) {
							GetComponent<SpriteRenderer>().sprite = skidtoleft;
						}
					} else {
						walkcounter++;
						float maxcounter = ((10 - ((0.3f) * Mathf.Abs(rigidbody2D.velocity.x))));
						if (walkcounter >= maxcounter) {
							if (currentframe >= 4) {
								currentframe = 0;
							}
							if (rightface) {
								GetComponent<SpriteRenderer>().sprite = walking[currentframe];
								if (invert) {
									GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
								}
							} else {
								GetComponent<SpriteRenderer>().sprite = walkingleft[currentframe];
								if (invert) {
									GetComponent<SpriteRenderer>().sprite = walking[currentframe];
								}
							}
							currentframe++;
							walkcounter = 0;
						}
					}
				} else {
					if (rightface) {
						if (GetComponent<SpriteRenderer>().sprite != standingleft || rigidbody2D.velocity.x > 0.4f) {
							GetComponent<SpriteRenderer>().sprite = standing;
							if (invert) {
								GetComponent<SpriteRenderer>().sprite = standingleft;
							}
						}
					} else {
						if (GetComponent<SpriteRenderer>().sprite != standing || rigidbody2D.velocity.x < -0.4f) {
							GetComponent<SpriteRenderer>().sprite = standingleft;
							if (invert) {
								GetComponent<SpriteRenderer>().sprite = standing;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Keeps the dive flag and fire emission in step; the sound plays only on a change from off to
	/// on, so repeated DiveOn(true) calls stay silent.
	/// </summary>
	void DiveOn(bool yes) {
		if (yes && !dive) {
			fire.audio.pitch = Random.Range(collisiondecay, 1.1f);
			fire.audio.PlayOneShot(fire.audio.clip);
		}
		dive = yes;
		fire.GetComponent<ParticleSystem>().enableEmission = yes;
	}

	/// <summary>
	/// Each step runs in order: wall-run upkeep and climbing, breadcrumbs, dialogue, the death text
	/// handoff, sprite choice, the death animation, then input (rope, dive, water, ground and wall
	/// jumps, running). After that come apex detection, the held-jump curve, super-form start and
	/// dive velocity. Rotation steering toward angle runs last, so later steps override angle
	/// values set earlier.
	/// </summary>
	void FixedUpdate() {
		if (runobject != null) {
			// On WizardOrb or WizardTracks, the first step sets deactivationtime to now + 0.1, and
			// the check below releases once 0.02 s beyond that has passed: about 0.12 s after
			// grabbing.
			if (runobject.GetComponent<WizardOrb>() != null || runobject.GetComponent<WizardTracks>() != null) {
				if (deactivationtime < 0) {
					deactivationtime = Time.time + 0.1f;
				}
			}
		}
		float angle = 0;
		if (holdingallowed != 0) {
			WalkingSprites();
			// On other walls deactivationtime stays -1 until OnCollisionExit2D stamps it, so the
			// release comes 0.02 s after leaving.
			if (deactivationtime > 0 && Time.time - deactivationtime > 0.02f) {
				wizcheck = false;
				holdingallowed = 0;
				ice.GetComponent<ParticleSystem>().enableEmission = false;
			}
			float startvar = Input.GetAxis("Horizontal");
			#region SPIDERMODE
			// Raw Horizontal input beyond 0.5 picks a target tilt of 90 or -270 (270 or -90
			// leftward) from the current z. Input between 0.1 and 0.5 leaves initial at 0, which
			// matches no wall-run value, so it never climbs.
			if (Mathf.Abs(startvar) > 0.1f) {
				int initial = 0;
				if (startvar > 0.5f) {
					initial = 1;
					if (transform.rotation.eulerAngles.z < 180) {
						angle = 90;
					} else {
						angle = -270;
					}
				} else if (startvar < -0.5f) {
					initial = -1;
					if (transform.rotation.eulerAngles.z > 180) {
						angle = 270;
					} else {
						angle = -90;
					}
				}
				if (holdingallowed == initial) {
					// Example: at vy 25 one step adds 10, reaching 35, and nothing more is added
					// until vy falls below 28.
					if (rigidbody2D.velocity.y < 28) {
						rigidbody2D.velocity += new Vector2(startvar,10);
					}
				}
			}
			#endregion
		}
		prevvelx = rigidbody2D.velocity.x;
		// Drops one breadcrumb per wallslide interval (0.2 s), named "Zbread" plus its index in
		// Breadcrumbs.
		if (Time.time - breadcrumbtimer > wallslide) {
			breadcrumbtimer = Time.time;
			Breadcrumbs.Add(Instantiate(breadcrumb, transform.position, Quaternion.identity) as GameObject);
			Breadcrumbs[Breadcrumbs.Count - 1].name = "Zbread" + (Breadcrumbs.Count - 1);
		}
		textstuff();
		// Half a second after a death, once the name is given, the message entry starts for the corpse.
		if (displaytext && inputallowed) {
			displaytext = false;
			TextEntry.textentry.Go(2);
		}
		// A dead bear shows a standing pose; grounded or in water, it runs WalkingSprites;
		// otherwise Jumpswitch runs while a jump sprite shows or 0.15 s after the last contact.
		if (rigidbody2D != null) {
			if (deadsies) {
				if (rightface) {
					GetComponent<SpriteRenderer>().sprite = standing;
				} else {
					GetComponent<SpriteRenderer>().sprite = standingleft;
				}
			} else if (grounded) {
				WalkingSprites();
			} else if (watered) {
				WalkingSprites();
			} else if (GetComponent<SpriteRenderer>().sprite == jumping || GetComponent<SpriteRenderer>().sprite == jumpingleft) {
				Jumpswitch();
			} else if (Time.time - timeoflastconnection > 0.15f) {
				Jumpswitch();
			}
			
			// Unsquished, the bear eases onto its side at 3 × deltaTime per step, with the blood
			// emitter moved behind it. Squished, x scale shrinks by 0.6 each step: after five
			// steps it is about 0.078 of the original.
			if (deadsies) {
				if (!squishies) {
					if (rightface) {
						transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0,((invert) ? -1 : 1) * 90), 3f * Time.deltaTime);
						blood.transform.localPosition = new Vector3(-0.16993102f, -0.2149124f,-0.1f);
						blood.transform.localRotation = Quaternion.Euler(0,90,270);
					} else {
						transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0,((invert) ? -1 : 1) * -90), 3f * Time.deltaTime);
						blood.transform.localPosition = new Vector3(0.16993102f, -0.2149124f,-0.1f);
						blood.transform.localRotation = Quaternion.Euler(0,270,270);
					}
					blood.GetComponent<ParticleSystem>().Emit(5);
				} else {
					transform.localScale = new Vector3(transform.localScale.x * 0.6f, transform.localScale.y, transform.localScale.z);
					blood.GetComponent<ParticleSystem>().Emit(5);
					blood.transform.rotation = Quaternion.Euler(320,180,180);
				}
			}
			if (inputallowed && !deadsies) {
				if (gotwhip) {
					if (Input.GetAxis("fire") > 0.1f) {
						if (!firedown) {
							DiveOn(false);
							// Fires the rope toward the mouse's world offset from the camera
							// centre, once per press; reel works the same way.
							Rope.rope.Fire((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector2)Camera.main.transform.position);
							firedown = true;
						}
					} else if (firedown) {
						firedown = false;
					}
					if (Input.GetAxis("reel") > 0.1f) {
						if (!reeldown) {
							DiveOn(false);
							Rope.rope.Reel();
							reeldown = true;
						}
					} else if (reeldown) {
						reeldown = false;
					}
				}
				if (gotflame) {
					// The dive starts once per press in the air.
					if (!grounded && (Input.GetAxis("dive") > 0.1f)) {
						if (!divedown) {
							DiveOn(true);
							divedown = true;
						}
					} else if (divedown) {
						divedown = false;
					}
				}
				// Water jump: twice basejumpstrength upward on a fresh press while watered, with
				// no ground needed.
				if (Input.GetAxisRaw("A") == 1) {
					if (watered && !adown) {
						DiveOn(false);
						adown = true;
						jumpboost = 0;
						timeofjump = Time.time;
						rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, ((invert) ? -basejumpstrength * 2 : basejumpstrength * 2));
						grounded = false;
						Jumpswitch();
					}
				}
				if (Input.GetAxisRaw("A") == 1) {
					// Jumps from the ground, from the air when lightning is owned and apexreached
					// is set, or while ropestate is 2. In one step, the first jump block that runs
					// sets adown, so the water, ground and wall jump blocks never stack; adown
					// clears only when A is released.
					if (grounded || ((gotlightning && apexreached) || ropestate == 2)) {
						if (!adown) {
							if (!grounded) {
								lightning.audio.pitch = Random.Range(collisiondecay, 1.1f);
								lightning.audio.PlayOneShot(lightning.audio.clip);
								lightning.GetComponent<ParticleSystem>().Emit(5);
							}
							if (ropestate == 2) {
								Rope.rope.Fire(Vector2.zero);
							}
							DiveOn(false);
							apexreached = false;
							jumpreleased = false;
							adown = true;
							jumpboost = 0;
							timeofjump = Time.time;
							// Sets vertical speed rather than adding to it, so the start of the
							// jump does not depend on prior vertical motion.
							rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, ((invert) ? -basejumpstrength: basejumpstrength));
							grounded = false;
							Jumpswitch();
						}
					}
				}
				if (Input.GetAxisRaw("A") == 1) {
					// Wall jump. x becomes vx × -holdingallowed × basejumpstrength × 0.05: vx 2,
					// holdingallowed 1 and basejumpstrength 30.24 give about -3.02, and
					// holdingallowed 0 gives 0. y is set to 20. In the air, forbiddendirection
					// takes dirval's sign until walljumpceaser clears it.
					if ((walljumpready != 0) && (!adown)) {
						DiveOn(false);
						jumpreleased = false;
						apexreached = false;
						adown = true;
						nope = true;
						float dirval;
						if (walljumpready > 0) {
							dirval = 1;
						} else {
							dirval = -1;
						}
						walljumpready = 0;
						
						if ((usingotherwalljumper) && (forbiddendirection == 0) && (!grounded)) {
							if (dirval > 0) {
								forbiddendirection = 1;
							} else {
								forbiddendirection = -1;
							}
						}
						jumpboost = 0;
						timeofjump = Time.time;
						rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x * -1 * holdingallowed * basejumpstrength * 0.05f, 20);
						StartCoroutine(Nope());
						StartCoroutine(walljumpceaser());
						Jumpswitch();
					}
				}
				// Releasing A in the air ends the held-jump curve below.
				if (!grounded && !(jumpreleased) && Input.GetAxisRaw("A") != 1 && !watered) {
					jumpreleased = true;
				}
				if (Input.GetAxisRaw("A") != 1) {
					adown = false;
				}
				float direction = Input.GetAxis("Horizontal");
				if (invert) {
					direction = -direction;
				}
				if (!(deadsies)) {
					// Facing follows the velocity sign, not input; zero x velocity keeps the
					// previous facing.
					if (rigidbody2D.velocity.x > 0) {
						rightface = true;
					} else if (rigidbody2D.velocity.x < 0) {
						rightface = false;
					}
				}
				// Force is scaled by mass, so acceleration is speedmod × 120 × direction: with
				// Loadprefs values and full input, about 163.6.
				if ((forbiddendirection == 0) || ((forbiddendirection == 1) && (direction > 0)) || (forbiddendirection == -1 && direction < 0)) {
					if (Mathf.Abs(direction) > 0.1f) {
						rigidbody2D.AddForce((new Vector2((speedmod * 120f * (direction)),0)) * rigidbody2D.mass);
					}
				}
			}
			// Falling (rising when inverted) marks the apex, which stops the held-jump curve.
			if ((invert) ? (rigidbody2D.velocity.y > 0) : (rigidbody2D.velocity.y < 0)) {
				apexreached = true;
			}
			// While A is held, each step adds jumpstrength × 1.2 × cos(6j / 15π) to vy, about 5.79
			// on the first step with Loadprefs values. The cosine turns negative once j passes
			// 15π²/12 ≈ 12.3, so about 13 steps add lift before the apex is set. The angle term
			// tilts the bear during the rise.
			if (!grounded && !(jumpreleased) && (!apexreached)) {
				angle = -200 * Mathf.Sin(6 * (jumpboost / (5.0f * Mathf.PI)));
				float modifier = (jumpstrength * 0.8f * 1.5f * Mathf.Cos(6 * (jumpboost / (15.0f * Mathf.PI))));
				if (invert) {
					modifier = -modifier;
				}
				jumpboost++;
				if ((invert) ? modifier > 0 : modifier < 0) {
					apexreached = true;
				} else {
					rigidbody2D.velocity += new Vector2(0,modifier);
				}
			}
			// Starts the super form at the apex of an airborne moment once superinputallowed is
			// set. Clearing inputallowed stops this block and the input handling from running
			// until something sets it again, as SaiyanOff does.
			if (superinputallowed && inputallowed && apexreached && !grounded) {
				SaiyanSet();
				inputallowed = false;
				light1.GetComponent<ParticleSystem>().enableEmission = true;
				light2.GetComponent<ParticleSystem>().enableEmission = true;
				rigidbody2D.velocity += new Vector2(0,10);
				super.renderer.enabled = true;
				StartCoroutine(flash());
			}
		}
		// A dive overrides velocity every step with 20 sideways in the facing direction and 50
		// down; input changes only the facing. The target tilt is 30 or -30, written as 390 or 330
		// when z is above 180.
		if (dive) {
			float ratvulcain = Input.GetAxis("Horizontal");
			if (ratvulcain > 0.1f) {
				rightface = true;
			} else if (ratvulcain < -0.1f) {
				rightface = false;
			}
			rigidbody2D.velocity = new Vector2(20 * (rightface ? 1 : -1), -50);
			angle = (rightface) ? (transform.rotation.eulerAngles.z > 180 ? 390 : 30) : (transform.rotation.eulerAngles.z > 180 ? 330 : -30);
		}
		// Angular velocity closes 0.1 of the gap to angle per fixed step: a gap of 80 at
		// fixedDeltaTime 0.02 gives 400 deg/s, or 8 degrees per step. Intro mode scales this to 0
		// until readytogo, then to 0.01.
		rigidbody2D.angularVelocity = (intro ? (readytogo ? 0.1f : 0f) : 1f) * 0.1f * (angle - transform.rotation.eulerAngles.z) / Time.fixedDeltaTime;
		// Moves 1% of the remaining distance toward a fixed point each step, so after 100 steps
		// about 37% of the gap remains.
		if (intro && readytogo) {
			transform.position += (new Vector3(32.41592f,203.9588f,0) - transform.position) * 0.01f;
		}
	}
}
