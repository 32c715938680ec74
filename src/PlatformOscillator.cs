/*
 * Swings a physics body along X or Y around where it started, as a sine or cosine of time, while
 * active is set; otherwise it steers back to its start.
 */
using UnityEngine;

public class PlatformOscillator : MonoBehaviour {
    public bool Cos;
    public bool Negative;
    public float f;
    public float A;
    public bool X;
    public bool active;
    public float factor;
	private Vector3 initialpos;
	private float initialtime;

    private void ActivateButton()
    {
        active = false;
    }

    private void DeactivateButton()
    {
        active = true;
    }
	// Use this for initialization
	void Start () {
	initialpos = transform.position;
	initialtime = Time.time;
    }
	
	void FixedUpdate () {
		float R = A * Snap.scale*(Cos ? Mathf.Cos(2 * Mathf.PI* f * (Time.time - initialtime)) : Mathf.Sin(2 * Mathf.PI * f * (Time.time - initialtime)))*(Negative? -1 : 1);
        Vector3 target = active ? initialpos + new Vector3(X? R : 0, X? 0 : R, 0) : initialpos;
        // The velocity is the gap scaled by factor and divided by one step: factor 0.5, a gap of
        // 0.2 and a 0.02 s step give 5.
        rigidbody2D.velocity = factor * ((Vector2)(target - transform.position))/Time.deltaTime;
        // Tests the cosine whatever Cos is set to.
        if(Mathf.Cos(2 * Mathf.PI * f * (Time.time - initialtime)) <= -0.99f){
            audio.Play();
        }
	}
}
