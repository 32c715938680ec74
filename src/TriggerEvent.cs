using UnityEngine;

/// <summary>
/// Starts a scripted text sequence on Claire the first time she enters this trigger; disappear
/// hides the renderer at start.
/// </summary>
public class TriggerEvent : MonoBehaviour {


	public bool disappear;
	public int id;
	
	private bool triggered;
	
	// Use this for initialization
	void Start () {
		if (disappear) {
			renderer.enabled = false;

		}
		triggered = false;
	}
	
	void OnTriggerEnter2D(Collider2D Hit) {
		if (!triggered) {
			if (Hit.gameObject == Claire.claire.gameObject) {
				// id 0 jumps to sequence 11 and id 1 to 36; any other id neither sets triggered
				// nor changes anything.
				if (id == 0) {
					triggered = true;
					Claire.claire.textsequence = 11;
				}
				else if (id == 1) {
					triggered = true;
					Claire.claire.textsequence = 36;
				}
				
			
			}
		}
	}
	
}
