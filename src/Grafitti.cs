using UnityEngine;

[ExecuteInEditMode]
public class Grafitti : MonoBehaviour {
	public int trigger;
	public bool oneline;
	public bool death;
	/// <summary>
	/// Shows, for example, "Name was here", or "Name died here" on one line when oneline is set.
	/// </summary>
	public void Activate(string playername) {
		GetComponent<TextMesh>().text = playername + (oneline?" ":"\n")+(death?"died":"was")+" here";
		renderer.enabled = true;
	}
	// Use this for initialization
	void Start () {
		renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The object is renamed every frame, even in the editor, so the name always follows
		// trigger.
		name = "&Grafitti" + trigger;
	}
}
