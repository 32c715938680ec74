/*
 * Spins a whip pickup around its sword child. On the bear's first touch it plays a clip, sets the
 * bear's gotwhip and destroys itself 0.1 s later. PlayerPrefs "G" at 1 removes it, and "W" at 1
 * swaps in the other material and sprite.
 */
using UnityEngine;

public class GermanWhip : MonoBehaviour {
	LineRenderer whip;
	GameObject sword;
	public AudioClip Germanwhip;
	public Material Winrar;
	public Sprite axe;
	bool done;
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt("G") == 1)
        {
            // Destroy takes effect at the end of the frame, so the rest of Start still runs.
            Destroy(gameObject);
		}
		if(PlayerPrefs.GetInt("W", 0)==1) {
			GetComponent<LineRenderer>().material = Winrar;
		}
		done = false;
		whip = GetComponent<LineRenderer>();
		foreach(Transform childsprite in transform) {
			sword = childsprite.gameObject;
			if(PlayerPrefs.GetInt("W", 0)==1) {
				sword.GetComponent<SpriteRenderer>().sprite = axe;
				sword.renderer.material.color = new Color32(255,82,193,255);
			}
		}
		int vertexnumber = 20;
		whip.SetVertexCount(vertexnumber);
		float radius = 5f;
		// The radius grows 0.4 per vertex from 5.4. Vertex 0 sits at (-5.4, 0) and vertex 10 at
		// (0, 9.4), giving a widening arc.
		for(int i = 0; i < vertexnumber; i ++) {
			radius += 0.4f;
			float posx= -radius + ((float)(i)/(float)(vertexnumber))*2f*radius;
			float posy = Mathf.Sqrt(radius*radius - posx*posx);
			whip.SetPosition(i,new Vector3(posx,posy,0));
		}
	}
	void OnTriggerEnter2D(Collider2D Hit) {
		if(!done && Hit.gameObject == RudeBear.Bear.gameObject) {
			done = true;
			Camera.main.audio.PlayOneShot(Germanwhip);
			RudeBear.Bear.gotwhip = true;
			Destroy(gameObject, 0.1f);
		}
	}
	
	void FixedUpdate () {
		// Rotates two degrees per physics step around the last child found in Start.
		transform.RotateAround(sword.transform.position, new Vector3(0,0,1), 2f);
	}
}
