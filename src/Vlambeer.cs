/*
 * Handles hit-pause, slow motion and camera shake. Sleep saves the time scale, sets it to 0 and
 * counts down Update frames until it is restored. SlowSequence sets a target scale that
 * FixedUpdate eases toward. Start must run before SlowSequence is called, because it sets the
 * static instance.
 */
using UnityEngine;
using System.Collections;

public class Vlambeer : MonoBehaviour 
{
	static bool asleep;
	static int frames;
	public static Vlambeer vlambeer;

	static float timescaletemp;
	float desiredtimescale;

	public static void Sleep(int Frames)
	{
		// Calls made while frozen are ignored, so the saved scale is never overwritten with 0.
		if (!asleep)
		{
			asleep=true;
			timescaletemp=Time.timeScale;
			frames=Frames;
			Time.timeScale=0;
		}
	}

	public void SlowSequence(float time, float timescale, float returnscale)
	{
		PlayerPrefs.SetInt("C",1);
		if (PlayerPrefs.GetInt("G",0)==1)
		{
			PlayerPrefs.SetInt("W",1);
		}
		Fade.fade.End ();
		StartCoroutine(slowsequence(time,timescale,returnscale));
	}

	IEnumerator slowsequence(float time, float timescale, float returnscale)
	{
		desiredtimescale=timescale;

		yield return new WaitForSeconds(time);
		desiredtimescale=returnscale;
	}

	static IEnumerator GoSleep(float s)
	{
		asleep=true;
		timescaletemp=Time.timeScale;
		Time.timeScale=0;
		yield return new WaitForSeconds(s);
		Time.timeScale=timescaletemp;
		asleep=false;
	}
	
	public static void Screenshake(Vector3 position, float magnitude)
	{
		Vector2 direction = (position-Camera.main.transform.position).normalized;
		Camera.main.transform.position-= (Vector3)direction*magnitude;
		Camera.main.transform.Rotate(0,0,((direction.x>0)?1:-1)*magnitude*3);
		
		Camera.main.GetComponent<Camerapan>().pan=true;
	}

	void Start()
	{
		vlambeer=this;
		desiredtimescale=1;
		Time.timeScale=1;
	}

	void FixedUpdate () 
	{
		// Closes 10% of the remaining gap each physics step; easing from 1 toward 0.5 gives 0.95,
		// then 0.905.
		Time.timeScale+=(desiredtimescale-Time.timeScale)*0.1f;
	}

	void Update()
	{
		if (asleep)
		{
			// Update still runs at time scale 0, so this counts rendered frames.
			frames-=1;
			if (frames<=0)
			{
				asleep=false;
				Time.timeScale=timescaletemp;
			}
		}
	}
}
