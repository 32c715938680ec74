/*
 * Sets up a physics body's mass and uniform scale from inspector values. While pulsing is set, it
 * tints the sprite with a pulse and shows the message in a child TextMesh, which drifts to the
 * side indicated by the current contact normals. Colliding with an object tagged Death emits blood
 * particles. Destroying the body while it is pulsing notifies the main camera's Camerapan.
 */
using UnityEngine;
public class Corpse : MonoBehaviour
{
    public string message;
    
    private TextMesh Text;
    private Vector3 desiredtextpos;
    
    public float mass;
    
    public float basescale;
    
    public bool pulsing;
    public float pulsetime;
    
    private bool chosen;
    
    public GameObject blood;
    
    /// <summary>
    /// Storing the start time makes the colour cycle begin at full brightness.
    /// </summary>
    public void pulseon()
    {
        pulsing = true;
        pulsetime = Time.time;
    }
    
    void OnCollisionEnter2D(Collision2D Hit)
    {
        if (Hit.gameObject.tag == "Death")
        {
            blood.GetComponent<ParticleSystem>().Emit(20);
        }
    }
    
	void Start()
    {
        rigidbody2D.mass = mass;
        transform.localScale = new Vector3(basescale, basescale, basescale);
        
        foreach (Transform name in transform)
        {
            if (name.GetComponent<TextMesh>() != null)
            {
                Text = name.GetComponent<TextMesh>();
                break;
            }
        }
	}
    
    void OnDestroy()
    {
        if (pulsing)
        {
            Camera.main.GetComponent<Camerapan>().TargetDestroyed();
        }
    }
    
    /// <summary>
    /// Averages the contact normals and places the label half a unit along that direction, slightly
    /// in front on z. With no contacts the sum stays zero, and the label target sits on the body.
    /// </summary>
    void OnCollisionStay2D(Collision2D Hit)
    {
        if (pulsing)
        {
            Vector2 desired = Vector2.zero;
            foreach (ContactPoint2D contact in Hit.contacts)
            {
                desired += contact.normal;
            }
            desired = desired.normalized;
            desiredtextpos = new Vector3(desired.x * 0.5f, desired.y * 0.5f, -0.1f);
        }
    }
	
	void FixedUpdate()
    {
        
        if (pulsing)
        {
            // Moves the label 10% of the remaining gap each step, with the offset scaled by the
            // body's scale, and keeps it upright while the body rotates.
            Text.transform.position += (transform.position + transform.localScale.z * desiredtextpos - Text.transform.position) * 0.1f;
            Text.transform.rotation = Quaternion.identity;
            // chosen makes the text assignment and show happen once per pulsing period, and the
            // hide once when pulsing stops.
            if (chosen == false)
            {
                Text.text = message;
                chosen = true;
                Text.renderer.enabled = true;
            }
            // The green channel swings between 45 and 255 with period 2π/10 ≈ 0.63 s. It starts at
            // 255 (white) when cos is 1 and reaches 45 (strong yellow) when cos is -1.
            byte g = (byte)(150f + 105f * Mathf.Cos(10f * (Time.time - pulsetime)));
            renderer.material.color = new Color32(255, 255, g, 255);
        }
        else
        {
            if (chosen == true)
            {
                chosen = false;
                Text.renderer.enabled = false;
            }
            renderer.material.color = Color.white;
        }
        
	}
}
