/*
 * Drives a full-screen GUITexture. On start it fades from 200/255 alpha to clear and may then free
 * the bear and start Claire's text, while End fades to opaque black and then loads level 0.
 */
using UnityEngine;

public class Fade : MonoBehaviour {
	bool go;
	bool fadeout;
	public static Fade fade;
	/// <summary>
	/// Set in Awake so other scripts can reach Fade.fade from their own Start.
	/// </summary>
	void Awake() {
		fade = this;
	}
	// Use this for initialization
	void Start () {
		go = false;
		fadeout = false;
		guiTexture.enabled = false;
		guiTexture.color = new Color32(255,255,255,200);
		Go();
	}
	public void Go() {
		// The inset reaches one pixel past every screen edge so no border shows.
		guiTexture.pixelInset = new Rect(-1,-1,Screen.width+2,Screen.height+2);
		go = true;
		guiTexture.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void End() {
		guiTexture.color = new Color32(0,0,0,00);
		guiTexture.enabled = true;
		fadeout = true;
	}
	void FixedUpdate () {
		if(fadeout) {
			guiTexture.color += new Color32(0,0,0,2);
			if(guiTexture.color.a >=0.9f) {
				Application.LoadLevel(0);
			}
		}
		else if(go) {
			guiTexture.color -= new Color32(0,0,0,2);
			// Stepping 2/255 per step from 200/255 takes about 87 physics steps to reach 0.1.
			if(guiTexture.color.a <=0.1f) {
				go = false;
				guiTexture.enabled = false;
				if(RudeBear.Bear.highestnumber() ==0) {
					RudeBear.Bear.readytogo = true;
					Claire.claire.state = 1;
					Claire.claire.textsequence = 0;
				}
				
			}
		
		}
	}
}
