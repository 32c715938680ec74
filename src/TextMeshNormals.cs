/*
 * Copies the TextMesh font's texture onto this object's renderer material at start.
 */
using UnityEngine;

public class TextMeshNormals : MonoBehaviour {

	TextMesh textMesh;
	// Use this for initialization
	void Start () {
		textMesh = transform.GetComponent<TextMesh>();
			renderer.material.mainTexture = textMesh.font.material.mainTexture;

	}
}
