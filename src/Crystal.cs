/*
 * Runs a floating crystal that starts following RudeBear once he touches it and targets a point
 * 2.5 units behind him and 1.5 up. When the direct path is blocked, it steers toward the newest
 * breadcrumb it can see. A crystal with id 1 also flips gravity: pressing X sets used to 1,
 * freezes time and turns the camera, bear and fairy 180°, and used becomes 2 when the turn is
 * done. forceuse then turns everything back through 3 to 4. GoHome drops physics and keeps the
 * crystal floating above a given transform.
 */
using UnityEngine;
public class Crystal : MonoBehaviour
{
    public int id;
    public bool active;
    
    /// <summary>
    /// Gravity-flip phase for id 1: 0 unused, 1 turning to 180°, 2 flipped, 3 turning back, 4
    /// finished.
    /// </summary>
    private int used;
    private bool gohome;
    private Transform home;
    private Vector3 effectiveposition;
    private float desiredangle;
    /// <summary>
    /// Counts frames spent turning, so a turn that never settles is forced to finish after 100
    /// frames.
    /// </summary>
    private int toolong;

    /// <summary>
    /// Removing the body and disabling the collider leaves FixedUpdate to place the crystal
    /// directly through its transform.
    /// </summary>
    public void GoHome(Transform parent)
    {
        home = parent;
        gohome = true;
        
        Destroy(rigidbody2D);
        collider2D.enabled = false;
    }
    
    public void forceuse()
    {
        // Only acts after the first flip has finished; it restores normal gravity and aims the
        // turn back to 0°.
        if (used == 2)
        {
            used = 3;
            if (id == 1)
            {
                Time.timeScale = 0f;
                desiredangle = 0f;
                
                Physics2D.gravity = new Vector2(0f, -9.81f);
                
                RudeBear.Bear.invert = false;
                Fairy.fairy.invert = false;
            }
        }
    }
	
	void Start()
    {
        gohome = false;
        
        toolong = 0;
        
        used = 0;
        
        active = false;
        effectiveposition = transform.position;
	}
    
    void OnTriggerEnter2D(Collider2D Hit)
    {
        if (Hit.gameObject == RudeBear.Bear.gameObject)
        {
            active = true;
            
            // Once touched, the collider stops being a trigger and the object moves to layer 10,
            // the layer FixedUpdate toggles collisions for.
            collider2D.isTrigger = false;
            gameObject.layer = 10;
        }
    }
	
	/// <summary>
	/// The turn runs in Update because Time.timeScale is 0 during it, and FixedUpdate does not run
	/// at that scale.
	/// </summary>
	void Update()
	{
	    if (id == 1)
	    {
    	    if (active == true && used == 0 && Input.GetAxisRaw("X") == 1f)
    	    {
                used = 1;
                
                if (id == 1)
                {
                    desiredangle = 180f;
                    Time.timeScale = 0f;
                    
                    Physics2D.gravity = new Vector2(0f, 9.81f);
                    
                    RudeBear.Bear.invert = true;
                    Fairy.fairy.invert = true;
                }
    	    }
    	    else if (active == true)
    	    {
                if (used == 1 || used == 3)
                {
                    toolong++;
                    print(toolong);
                    Quaternion desired = Quaternion.Euler(0f, 0f, desiredangle);
                    // Closes 10% of the remaining angle each frame, and the bear and fairy copy
                    // the camera so all three turn together.
                    Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, desired, 0.1f);
                    RudeBear.Bear.transform.rotation = Camera.main.transform.rotation;
                    Fairy.fairy.transform.rotation = Camera.main.transform.rotation;
                    
                    // Checking both below 0.3 and above 359.7 counts angles that wrap past 0/360
                    // as finished. For example, 359.8 against 0 gives a diff of 359.8.
                    float diff = Mathf.Abs(Camera.main.transform.rotation.eulerAngles.z - desired.eulerAngles.z);
                    if (toolong > 100 || diff < 0.3f || diff > 359.7f)
                    {
                        if (used == 3)
                        {
                            used = 4;
                        }
                        else
                        {
                            used = 2;
                        }
                        toolong = 0;
                        Camera.main.transform.rotation = desired;
                        RudeBear.Bear.transform.rotation = desired;
                        Fairy.fairy.transform.rotation = desired;
                        Time.timeScale = 1f;
                    }
                }
    	    }
	    }
	}
	
	void FixedUpdate()
    {
        if (gohome == false)
        {
    	    if (active == true)
    	    {
                Vector3 target = Vector3.zero;
                if (RudeBear.Bear.rightface)
                {
                    target = RudeBear.Bear.transform.position + new Vector3(-2.5f, 1.5f, 0.1f);
                }
                else
                {
                    target = RudeBear.Bear.transform.position + new Vector3(2.5f, 1.5f, 0.1f);
                }
                
                // Tests the straight line to the target with the given layer mask; any hit counts
                // as blocked.
                RaycastHit2D blocked = Physics2D.Raycast(transform.position, target - transform.position, Vector2.Distance(target, transform.position), -1281);
                if (blocked)
                {
                    int crumb = RudeBear.Bear.Breadcrumbs.Count - 1;
                    // Walks breadcrumbs from newest to oldest and stops at the first one with a
                    // clear line. If none is clear, blocked stays set.
                    for (; crumb >= 0; crumb--)
                    {
                        blocked = Physics2D.Raycast(transform.position, RudeBear.Bear.Breadcrumbs[crumb].transform.position - transform.position, Vector2.Distance(RudeBear.Bear.Breadcrumbs[crumb].transform.position, transform.position), -1281);
                        if (!blocked)
                        {
                            break;
                        }
                    }
                    if (blocked)
                    {
                        // With no visible path, collisions between layer 0 and the crystal's layer
                        // are turned off so it can pass through toward the target.
                        Physics2D.IgnoreLayerCollision(0, 10);
                    }
                    else
                    {
                        target = RudeBear.Bear.Breadcrumbs[crumb].transform.position;
                        Physics2D.IgnoreLayerCollision(0, 10, false);
                    }
                }
                else
                {
                    Physics2D.IgnoreLayerCollision(0, 10, false);
                }
                
                // effectiveposition closes 10% of its gap each step, so a 10-unit gap becomes 9.
                // The bob of ±1 unit is then added on top.
                effectiveposition += (target - effectiveposition) * 0.1f;
                
                Vector3 desiredpos = effectiveposition + 1f * new Vector3(0f, -Mathf.Sin(Time.time * 2.2f), 0f);
                
                // Sets a velocity that covers 10% of the remaining gap in one step. A 1-unit gap
                // with a 0.02 s step gives 5 units/s.
                rigidbody2D.velocity = 0.1f * (desiredpos - transform.position) / Time.fixedDeltaTime;
    	    }
        }
        else
        {
            // The home point is 2.7 units above the parent in the parent's local space, so it
            // follows the parent's rotation and scale.
            Vector3 desireddest = home.TransformPoint(0f, 2.7f, 0f);
            effectiveposition += (desireddest - effectiveposition) * 0.1f;
            
            Vector3 desiredpos = effectiveposition + new Vector3(0f, 0.2f * Mathf.Sin(Time.time * 3f), 0f);
            
            transform.position = desiredpos;
            
            Quaternion desiredrot = Quaternion.Euler(0f, 0f, -25f * Mathf.Sin(Time.time * 1.5f));
            // With weight fixedDeltaTime, the result lies almost on the sway angle and is only
            // slightly pulled toward the current rotation.
            transform.rotation = Quaternion.Slerp(desiredrot, transform.rotation, Time.fixedDeltaTime);
        }
	}
}
