/*
 * Lights a torch when the bear enters its trigger: swaps to the lit sprite, enables child Lights,
 * and reports the sibling Trigger component's id through OnlineHandler.AddEvent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Torch : MonoBehaviour {

	public Sprite lit;
	
	private bool Lit;
	
	public static float scale = 1.25f;
	
	void Start () {
		Lit = false;
	}
	
	public void ActivateTrigger() {
		Lit = true;
		GetComponent<SpriteRenderer>().sprite = lit;
		foreach (Transform trans in transform) {
			if (trans.GetComponent<Light>() != null) {
				trans.GetComponent<Light>().enabled = true;
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D Hit) {
		if (Hit.gameObject == RudeBear.Bear.gameObject) {
			ActivateTrigger();
			StartCoroutine(OnlineHandler.Handler.AddEvent(GetComponent<Trigger>().trigger));
		}			
		
	}
	
	void Update () {
	}
}
