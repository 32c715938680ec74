/*
 * On collision with any object carrying a PlatformFollower, overwrites its Direction and speed
 * with this director's values, so the follower changes course from then on.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformDirector : MonoBehaviour {
	public Vector2 Direction;
	public float speed;
	bool snapandstuff;
	// Use this for initialization
	void Start () {
		snapandstuff = true;
	}

    void Update()
    {
           
    }

    void OnCollisionEnter2D(Collision2D Hit)
    {
		if(Hit.gameObject.GetComponent<PlatformFollower>())
		{
			Hit.gameObject.GetComponent<PlatformFollower>().Direction = Direction;
			Hit.gameObject.GetComponent<PlatformFollower>().speed = speed;
		}
	}
}
