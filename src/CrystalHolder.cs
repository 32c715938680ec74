/*
 * Pairs this holder with the Crystal of equal id. When the bear touches it while that crystal is
 * active, it calls the crystal home and waits for it to settle within 0.3 of a point 2.7 local
 * units above the holder. Settling marks the holder activated. If every holder is then activated
 * and this one has effect 0, each crystal with id 1 is forced to use.
 */
using UnityEngine;

public class CrystalHolder : MonoBehaviour {
	public int id;
	public bool activated;
	public int effect;
	bool readytobeactivated;
	Crystal correspondingcrystal;
	void OnTriggerEnter2D(Collider2D Hit) {
		if(!activated && Hit.gameObject == RudeBear.Bear.gameObject) {
			Activate();
		}
	}
	void ActivateTrigger() {
		readytobeactivated = false;
		// Unlike the bear's touch, this marks the holder activated at once, so FixedUpdate's
		// all-holders check never runs for it.
		activated = true;
		correspondingcrystal.GoHome(transform);
	}
	void Activate() {
		if(correspondingcrystal.active) {
			readytobeactivated = true;
			correspondingcrystal.GoHome(transform);
		}
	}
	void Start () {
		activated = false;
		readytobeactivated = false;
		// If several crystals share this id, the last one found is kept.
		Crystal[] crystals = FindObjectsOfType(typeof(Crystal)) as Crystal[];
		for(int i =0; i< crystals.Length;i++) {
			if(crystals[i].id == id) {
				correspondingcrystal = crystals[i];
			}
		}
	}
	void FixedUpdate() {
		if(!activated && readytobeactivated && Vector2.Distance(correspondingcrystal.transform.position, this.transform.TransformPoint(new Vector3(0f,2.7f,0f)))<0.3f)
		{
			activated = true;
			bool allactive = true;
			CrystalHolder[] crystalholders = FindObjectsOfType(typeof(CrystalHolder)) as CrystalHolder[];
			for(int i =0; i < crystalholders.Length;i++) {
				if(!crystalholders[i].activated) {
					allactive = false;
					break;
				}
			}
			if(effect == 0 && allactive) {
				Crystal[] crystals = FindObjectsOfType(typeof(Crystal)) as Crystal[];
				for(int i =0; i< crystals.Length;i++) {
					if(crystals[i].id == 1) {
						crystals[i].forceuse();
					} 
				}
			}



		}
	}

}
