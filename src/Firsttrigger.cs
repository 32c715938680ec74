/*
 * Plays a typed intro dialogue on Crypttext the first time the bear enters the trigger.
 * textsequence drives it: each even value starts one line and is bumped to odd so the line starts
 * only once. TypeText bumps the value back to even once typing ends and 1.5 seconds pass. At 12
 * the text is hidden and the fairy's start flag is cleared.
 */
using UnityEngine;
using System.Collections;

public class Firsttrigger : MonoBehaviour {
	public GameObject Crypttext;
	bool triggered;
	public int textsequence;
	// Use this for initialization
	void Start () {
		triggered = false;
		Crypttext.renderer.enabled = false;
		// -1 keeps FixedUpdate idle until Activate sets the value to 0.
		textsequence = -1;
	}
	void OnTriggerEnter2D(Collider2D Hit) {
		if(!triggered && Hit.gameObject == RudeBear.Bear.gameObject) {
			triggered = true;
			Activate();
		}
	}
	public void Activate() {
		textsequence = 0;
	}

	public IEnumerator TypeText(string Chosenstring) {
		Crypttext.GetComponent<TextMesh>().text = string.Empty;
		// Reveals one character every 0.03 seconds, so a 25-character line takes 0.75 s before the
		// 1.5 s pause.
		foreach (char letter in Chosenstring.ToCharArray()) {
			Crypttext.GetComponent<TextMesh>().text += letter;
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds (1.5f);
		textsequence ++;
	}

	void FixedUpdate () {
		if(textsequence ==0) {
			textsequence++;
			string[] SystemString = new string[1];
			SystemString[0] = "Ah, Rude Bear, you\'re up!";
			// Random.Range on ints excludes its upper bound, so with a single entry it always
			// picks index 0.
			StartCoroutine(TypeText(SystemString[Random.Range(0,SystemString.Length)]));
			Crypttext.renderer.enabled = true;
		}
		else if(textsequence ==2) {
			textsequence++;
			string[] SystemString = new string[1];
			SystemString[0] = "It\'s time to defeat the wizard!";
			StartCoroutine(TypeText(SystemString[Random.Range(0,SystemString.Length)]));
			Crypttext.renderer.enabled = true;
		}
		else if(textsequence ==4) {
			textsequence++;
			string[] SystemString = new string[1];
			SystemString[0] = "His castle is linked to the tombs\n of all the bears in the world!";
			StartCoroutine(TypeText(SystemString[Random.Range(0,SystemString.Length)]));
			Crypttext.renderer.enabled = true;
		}
		else if(textsequence ==6) {
			textsequence++;
			string[] SystemString = new string[1];
			SystemString[0] = "So only one person on the planet can beat him!";
			StartCoroutine(TypeText(SystemString[Random.Range(0,SystemString.Length)]));
			Crypttext.renderer.enabled = true;
		}
		else if(textsequence ==8) {
			textsequence++;
			string[] SystemString = new string[1];
			SystemString[0] = "After that there\'s nothing left to do!";
			StartCoroutine(TypeText(SystemString[Random.Range(0,SystemString.Length)]));
			Crypttext.renderer.enabled = true;
		}
		else if(textsequence ==10) {
			textsequence++;
			string[] SystemString = new string[1];
			SystemString[0] = "Let\'s be the first!";
			StartCoroutine(TypeText(SystemString[Random.Range(0,SystemString.Length)]));
			Crypttext.renderer.enabled = true;
		}
		else if(textsequence ==12) {
			// 12 is never advanced, so this branch runs again on every later physics step.
			Fairy.fairy.GetComponent<Fairy>().start = false;
			
			Crypttext.renderer.enabled = false;
		}
	}
}
