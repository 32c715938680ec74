using UnityEngine;

/// <summary>
/// Every particle that touches this object takes ten percent off through HP.ReducePercent.
/// </summary>
public class RudeCube : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	void OnParticleCollision() {
		HP.ReducePercent(10f);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
