using UnityEngine;

/// <summary>
/// While the parent WizardRopes is alive, calls HP.ReducePercent(20) on the bear each trigger-stay
/// step.
/// </summary>
public class WizardAxe : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	public void OnTriggerStay2D(Collider2D Hit)
	{
		if (Hit.gameObject==RudeBear.Bear.gameObject && transform.parent.GetComponent<WizardRopes>().alive)
		{
			HP.ReducePercent(20);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
