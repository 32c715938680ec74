/*
 * Writes a string into the TextMesh one character every 0.03 seconds, waits 1.5 seconds, then
 * increments the bear's textsequence. Starttypetext runs it as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class rudetext : MonoBehaviour {

	public IEnumerator TypeText (string Chosenstring)
	{
		GetComponent<TextMesh>().text=string.Empty;
		foreach (char letter in Chosenstring.ToCharArray ())
		{
			GetComponent<TextMesh>().text+=letter;
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(1.5f);
		RudeBear.Bear.GetComponent<RudeBear>().textsequence+=1;
    }
	
	public void Starttypetext(string chosenstring)
	{
		StartCoroutine(TypeText(chosenstring));
	}
}
