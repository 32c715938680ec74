/*
 * Moves each rope segment according to the bear's ropestate. In state 1 segments follow the
 * Hotspot. In state 3 they are reeled toward the first segment, and the state switches back to 1
 * once the chosen segment comes within 2 units of the Hotspot. Otherwise the chosen segment is
 * pushed along startvector for 3 s until it hooks. Only the chosen segment hooks, by turning
 * kinematic when it touches anything outside layers 11, 13 and 14.
 */
using UnityEngine;

public class Baserope : MonoBehaviour {
    
    private const float maxspeed = 25f;

    public bool thechosenone;
    public float starttime;
    public Vector2 startvector;

    public AudioClip swordend;

    public int index;

    private bool connected;

    void Start () {
        starttime = Time.time;
        connected = false;
    }

    void OnCollisionEnter2D(Collision2D Hit) {
        if (thechosenone)
            if (Hit.gameObject.layer != 11 && Hit.gameObject.layer != 13 && Hit.gameObject.layer != 14) {
            rigidbody2D.isKinematic = true;
            rigidbody2D.mass = 100000f;
            connected = true;
            foreach (Transform c in this.transform) {
                c.GetComponent<Sword>().spriteything.audio.Stop();
                c.GetComponent<Sword>().spriteything.audio.PlayOneShot(swordend);
            }
        }
    }

    void FixedUpdate() {
        if (RudeBear.Bear.ropestate == 1) {
            // The segment covers a tenth of the gap each step, so a segment 5 units away moves 0.5
            // units.
            rigidbody2D.velocity = 0.1f*(RudeBear.Bear.Hotspot.transform.position - this.transform.position)/Time.fixedDeltaTime;
            if (thechosenone) {
                rigidbody2D.mass = Rope.rope.ropepiece.rigidbody2D.mass;
                rigidbody2D.isKinematic = false;
            }
        }
        else if (RudeBear.Bear.ropestate == 3) {
            if (!thechosenone) {
                var direction = (Vector2)(Rope.rope.ropes[0].transform.position-this.transform.position);
                rigidbody2D.AddForce(30f*direction);
            }
            else {
                if (Vector2.Distance(RudeBear.Bear.Hotspot.transform.position,this.transform.position) < 2f) {
                    Vlambeer.Screenshake(this.transform.position-RudeBear.Bear.transform.position,1f);
                    RudeBear.Bear.ropestate = 1;
                    Rope.rope.Ropeson(false);
                }
            }
        }
        else if (thechosenone && !connected && Time.time - starttime < 3f) {
            if (rigidbody2D.velocity.y>0)
                rigidbody2D.velocity += startvector * 100;
            else
                rigidbody2D.velocity += startvector * 0.01f;
            
        }
        else
            rigidbody2D.velocity = new Vector2(Mathf.Max(Mathf.Min(maxspeed,rigidbody2D.velocity.x),-maxspeed),Mathf.Max(Mathf.Min(maxspeed,rigidbody2D.velocity.y),-maxspeed));
    }
}
