using UnityEngine;

public class Entry : MonoBehaviour {
	public string level;
	/// <summary>
	/// Pressing up inside the trigger loads level.
	/// </summary>
	void OnTriggerStay2D() {
		if(Input.GetAxis("Vertical") >0.1f) {
			Application.LoadLevel(level);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
