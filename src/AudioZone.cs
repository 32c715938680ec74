/*
 * Changes the main camera's music when the bear enters the trigger. A set Song replaces the
 * current clip only if the clip differs, so the track doesn't restart, and an empty Song stops
 * playback.
 */
using UnityEngine;

public class AudioZone : MonoBehaviour {

    public AudioClip Song;
    public bool disappear;
    public bool onetime;

    private bool done;

	void Start () {
        // This hides only the zone's own renderer, and the trigger still fires.
        if (disappear)
            this.renderer.enabled = false;
        done = false;
	}

    void OnTriggerEnter2D(Collider2D Hit) {
        if (!onetime || !done)
            if (Hit.gameObject == RudeBear.Bear.gameObject) {
                done = true;
                if (Song != null) {
                    if (Camera.main.GetComponent<AudioSource>().clip != Song) {
                        Camera.main.GetComponent<AudioSource>().clip = Song;
                        Camera.main.GetComponent<AudioSource>().Play();
                    }
                }
                else {
                    Camera.main.GetComponent<AudioSource>().Stop();
                }
        }
    }
}
