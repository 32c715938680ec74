/*
 * Hits any Baddy that enters this trigger, but only while the bear's allowedtokill check passes.
 */
using UnityEngine;

public class Aura : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D Hit) {
        if (Hit.gameObject.GetComponent<Baddy>()!=null && RudeBear.Bear.allowedtokill()) {
            Hit.gameObject.GetComponent<Baddy>().Hit();
        }
    }
}
