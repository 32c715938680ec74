/*
 * Drives a character that picks walk sprites from its horizontal velocity and steers by setting
 * that velocity every physics step toward a desired x position. The instance with THEclaire set
 * registers itself as the static claire and runs a scripted dialogue. In that script, Textstuff
 * reacts to specific even values of textsequence by bumping it to odd and starting TypeText.
 * TypeText types the line out and then bumps textsequence again, reaching the next even step.
 * Values Textstuff does not handle, including -1, 9, 34 and 39, stay put until textsequence is
 * changed from outside the class.
 */
using System.Collections;
using UnityEngine;
public class Claire : MonoBehaviour
{
    public Sprite[] walkingleft;
    public Sprite[] walkingright;
    public TextMesh text;
    
    /// <summary>
    /// Dialogue step counter shared by Textstuff and TypeText; odd values mean a line is being
    /// typed or is on screen waiting.
    /// </summary>
    public int textsequence;
    /// <summary>
    /// Movement target for the THEclaire instance: 0 follows RudeBear, 1 and 2 are fixed world
    /// points, and any other value holds the current position.
    /// </summary>
    public int state;

    /// <summary>
    /// Set in Awake, so other scripts can reach this instance from their own Start.
    /// </summary>
    public static Claire claire;
    public bool THEclaire;
    
    /// <summary>
    /// Only read when THEclaire is false; it makes the character sway around its start position by
    /// distance units.
    /// </summary>
    public bool runleftright;
    public float distance;
    private Vector3 startpos;
    public float freq;

    /// <summary>
    /// Facing flag; it changes only when horizontal speed passes 0.1, so small jitter around zero
    /// does not flip the sprite.
    /// </summary>
    private bool rightface;
    
    /// <summary>
    /// Number of physics steps since the last walk frame change, compared against a speed-dependent
    /// limit in FixedUpdate.
    /// </summary>
    private int walkcounter;
    private int currentframe;
    
    /// <summary>
    /// Types the string one character per 0.03 s of scaled time, waits 2 s, then advances
    /// textsequence by one. A 20-character line takes about 0.6 s plus the pause. If time scale is
    /// 0, the waits do not finish.
    /// </summary>
    public IEnumerator TypeText(string Chosenstring)
    {
        text.text = string.Empty;
        
        foreach (char letter in Chosenstring.ToCharArray())
        {
            text.text += letter;
            
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(2f);
        // This increment is what moves the script from an odd waiting step to the next even step
        // that Textstuff acts on.
        textsequence++;
    }
    
    void Awake()
    {
        // Only one object should have THEclaire set; if several do, the last one to wake becomes
        // the static instance.
        if (THEclaire)
        {
            claire = this;
        }
    }
	
	void Start()
    {
        startpos = transform.position;
        
        // -1 matches no branch in Textstuff, so the dialogue stays idle until textsequence is set
        // to 0.
        textsequence = -1;
        
        walkcounter = 0;
        rightface = true;
        currentframe = 0;
        
        // Overrides any TextMesh assigned in the inspector; with several text children, the last
        // one found wins because the loop does not break.
        foreach (Transform name in transform)
        {
            if (name.GetComponent<TextMesh>() != null)
            {
                text = name.GetComponent<TextMesh>();
            }
        }
	}
	
	void FixedUpdate()
    {
        if (rigidbody2D.velocity.x < -0.1f && rightface == true)
        {
            rightface = false;
        }
        else if (rigidbody2D.velocity.x > 0.1f && rightface == false)
        {
            rightface = true;
        }
        
        // Near-still bodies show frame 0 of the set for the current facing, and walkcounter is
        // left as it was.
        if (Mathf.Abs(rigidbody2D.velocity.x) < 0.01f)
        {
            GetComponent<SpriteRenderer>().sprite = (rightface ? walkingleft : walkingright)[0];
        }
        else
        {
            walkcounter++;
            // Faster movement shortens the frame hold. At speed 10 the limit is 15 - 8 = 7 steps
            // per frame. From 18.75 upward the limit is 0 or less, so the frame changes on every
            // step.
            float maxcounter = 15f - 0.8f * Mathf.Abs(rigidbody2D.velocity.x);
            if (walkcounter >= maxcounter)
            {
                // The index wraps back to 0 before it is used, so currentframe can reach the array
                // length only between steps.
                if (currentframe >= walkingleft.Length)
                {
                    currentframe = 0;
                }
                GetComponent<SpriteRenderer>().sprite = (rightface ? walkingleft : walkingright)[currentframe];
                currentframe++;
                walkcounter = 0;
            }
        }
        
        
        
        // Defaulting to the current position gives zero horizontal velocity when no case below
        // picks a target.
        Vector3 desiredpos = transform.position;
        
        if (THEclaire)
        {
            // Runs every physics step, so a dialogue step fires within one step of textsequence
            // reaching its value.
            Textstuff();
            if (state == 0)
            {
                // Stands 2 units behind RudeBear relative to his facing: to his left when he faces
                // right, to his right otherwise.
                desiredpos = RudeBear.Bear.transform.position + new Vector3((RudeBear.Bear.rightface ? -1 : 1) * 2, 0f, 0f);
            }
            else if (state == 1)
            {
                desiredpos = new Vector3(29.08335f, 199.875f, 0f);
            }
            else if (state == 2)
            {
                desiredpos = new Vector3(-5.382777f, 199.7566f, 0f);
            }
        }
        else
        {
            if (runleftright)
            {
                // Sine sway with angular speed (1 + freq) * 3 rad/s. With freq 0 that is 3 rad/s,
                // a period of about 2.1 s, between startpos - distance and startpos + distance.
                desiredpos = startpos + new Vector3(distance * Mathf.Sin((1f + freq) * 3f * Time.time), 0f, 0f);
            }
        }
        
        
        // Proportional steering: 5 times the x gap, clamped to ±30, with vertical velocity kept
        // for gravity. A gap of 2 gives 10; a gap of 10 would give 50 but is clamped to 30.
        rigidbody2D.velocity = new Vector2(Mathf.Min(Mathf.Max(-30f, 5f * (desiredpos - transform.position).x), 30f), rigidbody2D.velocity.y);
	}
	
	/// <summary>
	/// Each handled step stops running coroutines and moves textsequence to the next odd value.
	/// Most steps also start a random line from their pool; steps 8, 33 and 38 hide the text
	/// instead. Because TypeText only fires from even values and each branch leaves an odd one, a
	/// step cannot trigger twice.
	/// </summary>
	void Textstuff()
	{
	    if (textsequence == 0)
	    {
	        // Stops any earlier TypeText that is still running, so its delayed increment cannot
	        // land on top of the new line and skip a step.
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "It worked! You're here!",
	            "I did it! The hero is back!",
	            "You're alive!",
	            "Rude Bear! You're back!",
	            "Welcome back, Rude Bear!"
	        };
            // The integer overload of Random.Range excludes the upper bound, so every index from 0
            // to Length - 1 can be picked.
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 2)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Welcome to Liverpool.",
	            "Welcome to the Ends. Of time.",
	            "We're at the Wizard's base!",
	            "Welcome to the future."
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 4)
	    {
	        StopAllCoroutines();
	        
	        // Step 4 ends the intro: RudeBear takes input and physics again, and this character
	        // starts following him.
	        RudeBear.Bear.intro = false;
	        RudeBear.Bear.inputallowed = true;
	        RudeBear.Bear.rigidbody2D.isKinematic = false;
	        
	        state = 0;
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Are you going to say anything?",
	            "So, I heard you don't speak.",
	            "My people need your help!",
	            "Please help us Rude Bear.",
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 6)
	    {
	        StopAllCoroutines();
	        
	        // From step 6 onward the character heads to the fixed point used by state 2.
	        state = 2;
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Come to the lift, I'll show you.",
	            "Let's go down below.",
	            "We need to go underground.",
	            "Here, come to the lift!"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 8)
	    {
	        // Step 8 only hides the text and leaves textsequence at 9, which Textstuff never
	        // advances.
	        StopAllCoroutines();
	        
	        textsequence++;
	        text.renderer.enabled = false;
	    }
	    else if (textsequence == 11)
	    {
	        // Steps 11 to 31 form a chain of small-talk lines, each leading to the next two steps
	        // later through TypeText.
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "So, uhh.. being a bear. That must be interesting.",
	            "Lovely weather we're having.",
	            "So.. how was your journey?",
	            "So.. what kind of music do you like?"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 13)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Do you like chocolate? Chocolate's good.",
	            "We don't really get many visitors nowadays.",
	            "So.. do you have any hobbies?",
	            "So.. what kind of music do you like?"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 15)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "I think we're going to get along really well.",
	            "We have so much in common!",
	            "Do you believe in fate?",
	            "My psychic said I was going to meet a Libra."
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 17)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "So, do you like.. stuff?",
	            "I really like your haircut.",
	            "What shoe size do you take? I need to know for my.. friend.",
	            "Did you know that bananas are actually a herb?"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 19)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "I really like this music. Do you like this music?",
	            "We'll.. umm.. be down soon.",
	            "Ha, so I was stuck in this labyrinth the other day with this cube.",
	            "So.. space, huh? It's interesting, right?"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 21)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Maybe we can go for coffee later?",
	            "I feel really good about this.",
	            "Do you like yo-yos?",
	            "You make me so nervous, Rude Bear.",
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 23)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Noone likes yo-yos like we likes yo-yos.",
	            "You're not indigested are you?",
	            "What's your favourite.. disease?",
	            "Pink's my favourite colour. I'm pink!"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 25)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Do you like Linkin Park?",
	            "I can sing, you know?",
	            "I'm a really good cook.",
	            "Do you like food?"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 27)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "The Wizard won't beat you this time.",
	            "Rude Bear, you're so brave.",
	            "I love your suit.",
	            "Let's go for a walk later."
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 29)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "I really like my mum.",
	            "Do you have any siblings?",
	            "I hope Bassline comes back.",
	            "I like music from the 2000s."
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 31)
	    {
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "Do you know how to dance?",
	            "I'm a really good dancer.",
	            "I don't really like alcohol.",
	            "Have you ever seen a criminal?"
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 33)
	    {
	        // Step 33 ends the small-talk chain by hiding the text at 34, where the script waits
	        // again.
	        StopAllCoroutines();
	        
	        textsequence++;
	        text.renderer.enabled = false;
	    }
	    else if (textsequence == 36)
	    {
	        // Step 36 shows a parting line; step 38 then closes the dialogue at 39.
	        StopAllCoroutines();
	        textsequence++;
	        string[] possibles = new string[]
	        {
	            "It's scary out there so I'm going to stay here.",
	            "G.. Good luck Rude Bear! Come back safe.",
	            "I love you! I mean.. um...",
	            "Please come back okay. I'll miss you."
	        };
            StartCoroutine(TypeText(possibles[Random.Range(0, possibles.Length)]));
            text.renderer.enabled = true;
	    }
	    else if (textsequence == 38)
	    {
	        // Resets facing so the idle sprite uses the right-facing choice; FixedUpdate changes
	        // it again once speed passes 0.1.
	        rightface = true;
	        StopAllCoroutines();
	        textsequence++;
	        text.renderer.enabled = false;
	    }
	}
}
