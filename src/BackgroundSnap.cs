/*
 * Marks background sprites static and draws them at sorting order -2, behind default-order
 * sprites, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BackgroundSnap : MonoBehaviour {

    public static float scale = 1.25f;

    void Start () {
        this.gameObject.isStatic = true;
        this.GetComponent<SpriteRenderer>().sortingOrder = -2;
    }
	

	void Update () {
	}
}
