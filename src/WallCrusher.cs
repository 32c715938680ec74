using UnityEngine;

/// <summary>
/// Two crushing walls share static flags recording that the bear touches each side, and the
/// right-moving wall kills it when both are touched. ActivateTrigger starts constant horizontal
/// motion.
/// </summary>
public class WallCrusher : MonoBehaviour {
	static bool lefton;
	static bool righton;
	public bool goright;
	bool active;
	public float speed;

	void OnCollisionStay2D(Collision2D Hit)
	{
		if (Hit.gameObject==RudeBear.Bear.gameObject)
		{
			if (goright)
			{
				lefton=true;
			}
			else
			{
				righton=true;
			}
			// Only the goright wall makes this check, so each step gives one kill call.
			if (righton && lefton && goright)
			{
				RudeBear.Bear .squishdeath();
			}
		}
	}

	void OnCollisionExit2D(Collision2D Hit)
	{
		if (Hit.gameObject==RudeBear.Bear.gameObject)
		{
			if (goright)
			{
				lefton=false;
			}
			else
			{
				righton=false;
			}
		}
	}

	// Use this for initialization
	void Start () {
		active=false;
	}

	void ActivateTrigger()
	{
		active=true;
	}
	
	void FixedUpdate () {
		if (active)
		{
			rigidbody2D.velocity=new Vector2((goright)?speed:-speed,0);
		}
	}
}
