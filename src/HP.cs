/*
 * Keeps player health in static fields shared by every caller. Damage lowers hp and, at zero or
 * below, starts a fade. FixedUpdate regenerates one point per step up to maxhp, darkens the GUI
 * texture and loads level 1. Update maps missing health to audio volume and overlay alpha.
 */
using UnityEngine;

public class HP : MonoBehaviour {

	public static int hp = 0;
	static int maxhp;
	static bool fadetodeth=false;
	// Use this for initialization
	void Start () {
		maxhp=400;
		hp = maxhp;
		fadetodeth=false;
	}

	public static void ReduceHP(int amount){
		hp-=amount;
		if(hp<=0){
			Die();
		}
	}

    public static void ReducePercent(float pc)
    {
		// The percentage is of maxhp, rounded: ReducePercent(2) with maxhp 400 removes 8 points.
		hp-=Mathf.RoundToInt(pc*maxhp/100f);
		if(hp <= 0){
			Die();
		}
	}

	public static void Die(){
		if(!fadetodeth){
			fadetodeth = true;
		}
	}

	void FixedUpdate () {
		if(fadetodeth){
			guiTexture.color += new Color32 (0,0,0,3);
			if(guiTexture.color.a>(200/256f)){
				Application.LoadLevel(1);
			}
		}
		if(hp < maxhp)
		{
			hp+=1;
		}
		else if(hp > maxhp)
		{
			hp=maxhp;
		}
	}
	// Update is called once per frame
	void Update () {
		float redness=1-Mathf.Min(0.99f,hp/(float)maxhp);
		audio.volume = Mathf.Max(0,-0.3f + 1.2f*redness);
		guiTexture.pixelInset = new Rect(-Screen.width/2 - 45,-Screen.height/2 - 35,Screen.width+90,Screen.height+70);
		int maxalpha = 50;
		if(!fadetodeth){
			guiTexture.color = new Color32(255,255,255, (byte)Mathf.Min(maxalpha,maxalpha*redness));
		}
	}
}
