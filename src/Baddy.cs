/*
 * Counts an enemy's hits and, at zero hit points, destroys it with an explosion and screen shake.
 * For doesntcount enemies, death goes to an attached WizardRopes or a parent WizardOrb or
 * WizardInnerOrb instead, limited by a static timestamp that all Baddy instances share. When rentz
 * is set, the parent object is destroyed instead of this one.
 */
using UnityEngine;

public class Baddy : MonoBehaviour {
    
    private int hp;

    public int maxhp;

    public GameObject explosion;

    public bool rentz;

    public static float immune;

    public bool doesntcount;

    void Start () {
        hp = maxhp;
        // Every Start resets the shared time, so spawning any enemy also blocks doesntcount deaths
        // for 0.1 s.
        immune = Time.time;
    }

    void Die() {
        if (doesntcount) {
            // A death within 0.1 s of the last one is ignored while hp stays at or below zero, so
            // the next Hit tries again.
            if (Time.time - immune > 0.1f) {
                bool explode = true;
                immune = Time.time;
                if (this.GetComponent<WizardRopes>() != null) {
                    explode = false;
                    this.GetComponent<WizardRopes>().Die();
                }
                else if (this.transform.parent.GetComponent<WizardOrb>()!=null) {
                    this.transform.parent.GetComponent<WizardOrb>().Die();
                }
                else if (this.transform.parent.GetComponent<WizardInnerOrb>()!=null) {
                    this.transform.parent.GetComponent<WizardInnerOrb>().Die();
                }
                if (explode) {
                    Vlambeer.Screenshake(transform.position, 0.4f);
                    Instantiate(explosion,transform.position,explosion.transform.rotation);
                    Destroy((rentz?this.transform.parent:this.transform).gameObject);
                }
            }
        }
        else {
            EasterEgg.easter.Check();
            Vlambeer.Screenshake(transform.position, 0.4f);
            Instantiate(explosion,transform.position,explosion.transform.rotation);
            Destroy((rentz?this.transform.parent:this.transform).gameObject);
        }
    }

    public void Hit() {
        hp--;
        if (hp<=0) {
            Die ();
        }
    }
}
