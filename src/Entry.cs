using UnityEngine;

public class Entry : MonoBehaviour {
	public string level;
	/// <summary>
	/// Pressing up inside the trigger currently has no effect.
	/// </summary>
	void OnTriggerStay2D() {
		if(Input.GetAxis("Vertical") >0.1f) {
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
