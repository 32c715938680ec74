using UnityEngine;

/// <summary>
/// Spins the weapon sprite while the holder is not kinematic, and hits Baddy objects it touches;
/// with PlayerPrefs "W" set to 1 it becomes a pink axe that also reaches Baddy children of BigEye
/// or Shieldy.
/// </summary>
public class Sword : MonoBehaviour {
	
	public GameObject spriteything;
	public Sprite axe;

	void Awake() {
		// If several children have a SpriteRenderer, the last one wins.
		foreach (Transform trans in transform) {
			if (trans.GetComponent<SpriteRenderer>() != null) {
				spriteything = trans.gameObject;
				if (PlayerPrefs.GetInt("W", 0) == 1) {
					spriteything.GetComponent<SpriteRenderer>().sprite = axe;
					spriteything.renderer.material.color = new Color32(255, 82, 193, 255);
				}
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D Hit) {
		// Hits register only while the sprite is visible.
		if (spriteything.renderer.enabled) {
			if (Hit.gameObject.GetComponent<Baddy>() != null) {
				Hit.gameObject.GetComponent<Baddy>().Hit();
			}
			else if (PlayerPrefs.GetInt("W", 0) == 1) {
				if (Hit.gameObject.GetComponent<BigEye>() != null || Hit.gameObject.GetComponent<Shieldy>() != null) {
					// Only the first Baddy child is hit.
					foreach (Transform trans in Hit.transform) {
						if (trans.GetComponent<Baddy>()!= null) {
							trans.GetComponent<Baddy>().Hit();
							break;
						}
					}
				}

			}
		}
	}
	
	void FixedUpdate() {
		if (!transform.parent.rigidbody2D.isKinematic) {	
			// 30 degrees per fixed step.
			spriteything.transform.Rotate(new Vector3(0,0,30));
		}
	}
}
