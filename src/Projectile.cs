/*
 * Steers a fired body each physics step by its flags: glider bobs up and down, faller turns to
 * face along its motion, and homer pulls toward RudeBear.Bear once it is close; a collision calls
 * Screenshake and, unless immune, Sleep, and then destroys the object.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
    public bool glider;
    public bool homer;
    public bool faller;
    float spawntime;
    public bool rightfacing;
    public bool immune;
    bool active;
    void OnCollisionEnter2D()
    {
        Vlambeer.Screenshake(transform.position, 0.5f);
        if (!immune)
        {
            Vlambeer.Sleep(1);
            Destroy(this.gameObject);
        }
    }
    private void Start()
    {
        active = false;
        spawntime = Time.time;
    }
	void FixedUpdate () {
        if (glider)
        {
            rigidbody2D.velocity += new Vector2(0, 0.15f * Mathf.Cos(5f * (Time.time-spawntime)));
        }
        if (faller)
        {
            // Converts the direction of motion to degrees, adding 180 when not rightfacing; the
            // angular velocity below closes a tenth of the gap to it each step.
            float angle = (Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) + (rightfacing ? 0 : Mathf.PI)) * 360 / (2 * Mathf.PI);
            print(angle+" "+transform.rotation.eulerAngles.z);
            rigidbody2D.angularVelocity = 0.1f * (angle - transform.rotation.eulerAngles.z) / Time.fixedDeltaTime;
        }
        if (homer)
        {
            if (active)
            {
                float angle = (Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x)) * 360 / (2 * Mathf.PI);
                // Adds velocity toward the bear of size distance / 10, so at 15 units away it adds
                // 1.5 per step.
                rigidbody2D.velocity += ((Vector2)(transform.position - RudeBear.Bear.transform.position).normalized)*-Vector2.Distance((Vector2)transform.position, (Vector2)RudeBear.Bear.transform.position)/10;
                rigidbody2D.angularVelocity = 0.1f * (angle - transform.rotation.eulerAngles.z) / Time.fixedDeltaTime;
            }else{
                    // Once the projectile comes within 20 units, active stays set and homing does
                    // not switch off.
                    if(Vector2.Distance((Vector2)transform.position, (Vector2)RudeBear.Bear.transform.position) < 20){
                    active = true;
                }
            }
        }
    }
}
