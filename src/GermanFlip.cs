using UnityEngine;

public class GermanFlip : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Removed for good when the stored G flag is 1.
		if (PlayerPrefs.GetInt("G") == 1)
        {
            Destroy(gameObject);
		}
	}
}
