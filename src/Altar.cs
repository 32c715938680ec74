/*
 * Lights a shrine when the bear enters its trigger and saves a 1 under its index, so Start
 * relights it in later sessions.
 */
using UnityEngine;

public class Altar : MonoBehaviour {

    public int index;
    public Sprite Lit;
    public bool lit;

    void Start () {
        // The key is the index as text, and a key that was never set reads as 0.
        if (PlayerPrefs.GetInt(""+index,0) == 1)
            Light ();
    }

    void Light() {
        this.transform.parent.GetComponent<SpriteRenderer>().sprite = Lit;
        lit = true;
    }

    void OnTriggerEnter2D(Collider2D Hit) {
        if (!lit && Hit.gameObject == RudeBear.Bear.gameObject) {
            PlayerPrefs.SetInt("" + index,1);
            Light();
        }
    }
}
