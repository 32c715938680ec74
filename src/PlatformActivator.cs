/*
 * While the bear stays on this collider, every PlatformRiser gets starttime set to now and
 * currentstate set to platformtype. First contact also calls Vlambeer.Screenshake at the fixed
 * point (60, 17).
 */
using UnityEngine;

public class PlatformActivator : MonoBehaviour {
	public int platformtype;
	void OnCollisionEnter2D(Collision2D Hit)
    {
		if(Hit.gameObject==RudeBear.Bear.gameObject){
            Vlambeer.Screenshake(new Vector3(60, 17, 0), 0.4f);
		}
	}

    void OnCollisionStay2D(Collision2D Hit){
		if(Hit.gameObject==RudeBear.Bear.gameObject){
            foreach(PlatformRiser c in FindObjectsOfType(typeof(PlatformRiser)) as PlatformRiser[]){
                c.starttime = Time.time;
                c.currentstate = platformtype;
            }
        }
	}
}
