/*
 * Fades its sprite in from transparent once Check finds exactly one entry of conditions still
 * alive, since destroyed objects compare equal to null in Unity.
 */
using UnityEngine;

public class EasterEgg : MonoBehaviour {
	public GameObject[] conditions;
	public static EasterEgg easter;
	bool show;
	bool done;
	// Use this for initialization
	void Start () {
		easter = this;
		show = false;
		done = false;
		GetComponent<SpriteRenderer>().color = new Color32(255,255,255,0);
		
	}
	public void Check() {
		int count = 0;
		foreach(GameObject go in conditions) {
			if(go == null) {
				count ++;
			}
		}
		if(count == conditions.Length-1) {
			show = true;
		}
	}
	void FixedUpdate() {
		if(show && !done) {
			// Alpha rises by 3/255 per physics step, so it passes 0.98 after about 84 steps.
			GetComponent<SpriteRenderer>().color += new Color32(0,0,0,3);
			if(GetComponent<SpriteRenderer>().color.a >0.98f) {
				done = true;
				GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
			}
		}
	}
}
