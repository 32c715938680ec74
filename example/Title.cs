/*
 * Builds the title screen, level 0, as its scene would hold it, since no scene is shipped: the main
 * camera, the title's two texts (type 0, the title, and type 2, kept once the game is won) and its
 * two buttons (type 0 and type 2), each a Resizetext placed on the screen. The texts
 * hold placeholder words. Everything starts inactive; Activate wakes it.
 */
using UnityEngine;

public class Title {

	public GameObject Camera;
	public GameObject[] Texts = new GameObject[2], Buttons = new GameObject[2];

	public Title() {
		Camera = Level.Make("Main Camera", new Vector3(0, 0, -10), typeof(UnityEngine.Camera));
		Camera.tag = "MainCamera";
		for (int i = 0; i < 2; i++) {
			Texts[i] = Level.Make("Text" + i * 2, new Vector3(0.5f, 0.8f - 0.15f * i, 0), typeof(GUIText), typeof(Resizetext));
			Texts[i].guiText.text = i == 0 ? "Title" : "Won";
			Texts[i].GetComponent<Resizetext>().type = i * 2;
			Buttons[i] = Level.Make("Button" + i * 2, new Vector3(0.5f, 0.35f - 0.15f * i, 0), typeof(GUITexture), typeof(Resizetext));
			Buttons[i].GetComponent<Resizetext>().type = i * 2;
			Buttons[i].GetComponent<Resizetext>().tex = true;
			// A button's size is its pixel inset alone.
			Buttons[i].transform.localScale = Vector3.zero;
		}
	}

	/// <summary>Wakes the screen: the camera, the texts, then the buttons.</summary>
	public void Activate() {
		Camera.SetActive(true);
		foreach (GameObject go in new GameObject[] { Texts[0], Texts[1], Buttons[0], Buttons[1] }) {
			go.SetActive(true);
		}
	}
}
