using UnityEngine;

public class ParticleCollision : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Runs only when particles that send collision messages hit this object; it just logs.
	/// </summary>
	void OnParticleCollision(GameObject Hit) {
		print("Hit");
	}
	
	void FixedUpdate () {
	
	}
}
