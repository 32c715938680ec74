/*
 * A pickup that, on its first trigger contact with RudeBear.Bear, plays its sound through the main
 * camera, sets one of three flags on the bear by powerup value 0, 1 or 2, and destroys itself 0.1
 * seconds later; powerup 2 starts at a fixed spot when the saved "G" value is 1.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {
    bool done;
    public AudioClip sound;
    public int powerup;
	// Use this for initialization
	void Start () {
        done = false;
        if (powerup == 2 && PlayerPrefs.GetInt("G", 0) == 1)
        {
            transform.position = new Vector3(34.67168f, 23.17896f, 1.044922f);
        }
	}
	
	void OnTriggerEnter2D(Collider2D Hit)
    {
        
        if (!done && Hit.gameObject == RudeBear.Bear.gameObject)
        {
            // Set before the delayed Destroy, so any further contact in those 0.1 seconds does
            // nothing.
            done = true;
            Camera.main.audio.PlayOneShot(sound);
            if (powerup == 0)
            {
                RudeBear.Bear.gotflame = true;
            }
            else if (powerup == 1)
            {
                RudeBear.Bear.gotboots = true;
            }
            else if (powerup == 2)
            {
                RudeBear.Bear.gotlightning = true;
            }
            Destroy(this.gameObject, 0.1f);
        }
    }
}
