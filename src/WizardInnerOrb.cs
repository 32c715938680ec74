/*
 * On the sixth Die call, spawns FinalForm here and destroys itself. Each physics step it pushes
 * forward along its local x and spins according to which side the bear is on.
 */
using UnityEngine;

public class WizardInnerOrb : MonoBehaviour {

	public GameObject FinalForm;
	int hp;

	// Use this for initialization
	void Start () {
		hp=0;
	}

	public void Die()
	{
		hp+=1;
		if (hp==6)
		{
			Instantiate(FinalForm,transform.position,FinalForm.transform.rotation);
			Destroy(gameObject);
		}
	}
	
	void FixedUpdate () {

		rigidbody2D.AddForce(20*rigidbody2D.mass*transform.TransformDirection(1,0,0));
		rigidbody2D.angularVelocity = (RudeBear.Bear.transform.position - transform.position).normalized.x*200;
	}
}
