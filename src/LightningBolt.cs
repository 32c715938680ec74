using UnityEngine;

public class LightningBolt : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Reading renderer.material gives this object its own material instance, so each bolt gets
		// a separate seed.
		Material mat = renderer.material;
		mat.SetFloat("_StartSeed", Random.value*1000f);
		renderer.material = mat;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
