/*
 * While activated and while RudeBear.Bear stays inside its trigger, fires a copy of projectile
 * from a child hotspot at a fixed velocity, at most once per fireinterval seconds.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ProjectileTrap : MonoBehaviour {
    public GameObject projectile;
    private float timeoffire;
    public float fireinterval = 2;
    public Vector2 velocity;
    private bool activated;
    GameObject hotspot;

    bool firing;
    
    private void ActivateButton()
    {
        activated = false;
    }
    
    private void DeactivateButton()
    {
        activated = true;
    }
    private void Start()
    {
        activated = true;
        firing = false;
        timeoffire = 0;
         // The hotspot is the first child without a renderer; FireProjectile spawns there, so such
         // a child must exist.
         foreach (Transform child in transform){
            if(child.renderer == null){
                hotspot = child.gameObject;
                break;
            }
         }
    }
    void OnTriggerEnter2D(Collider2D Hit)
    {
        if (Hit.gameObject == RudeBear.Bear.gameObject)
        {
            firing = true;
        }
    }
    void OnTriggerExit2D(Collider2D Hit)
    {
        if (Hit.gameObject == RudeBear.Bear.gameObject)
        {
            firing = false;
        }
    }
    private void FireProjectile()
    {
        timeoffire = Time.time;
        // EulerAngles takes radians, and adding pi turns the copy to face against its velocity.
        GameObject projectile2 = Instantiate(projectile, hotspot.transform.position, Quaternion.EulerAngles(0, 0, Mathf.Atan2(velocity.y, velocity.x)+Mathf.PI)) as GameObject;
        projectile2.rigidbody2D.velocity = velocity;
        
    }
	// Update is called once per frame
    void Update()
    {
       
    }
	void FixedUpdate () {
        // With fireinterval 2 and a shot at 5.0 s, the next shot comes after 7.0 s; since
        // timeoffire starts at 0, the first shot fires on entry once 2 s of play have passed.
        if (activated && firing && Time.time > timeoffire + fireinterval)
        {
            FireProjectile();
        }
	}
}
