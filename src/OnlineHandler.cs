using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class OnlineHandler : MonoBehaviour {
	const string corpsePath = "C:\\corpses.RBM";
	const string eventPath = "C:\\events.RBM";
	const int maxcorpses=100;
	private const string privateKey = "YOUR_PRIVATE_KEY"; 
	private const string AddCorpseURL = "http://game-server.example/super-rude-bear-resurrection/addcorpse.php?"; 
	private const string GetCorpseURL = "http://game-server.example/super-rude-bear-resurrection/getcorpses.php?"; //GET
	private const string AddEventURL = "http://game-server.example/super-rude-bear-resurrection/addevent.php?";
	private const string GetEventsURL = "http://game-server.example/super-rude-bear-resurrection/getevents.php";
	public GameObject BearCorpse;
	public static OnlineHandler Handler;
	public string playerName;
	
	void Awake(){
		Handler = this;
	}
	// Use this for initialization
	void Start () 
	{
		List<int> debug = new List<int>{};
		foreach(Trigger i in FindObjectsOfType(typeof(Trigger))){
			if(!debug.Contains(i.trigger)){
				debug.Add(i.trigger);	
			}
			else
			{
			}
		}
        playerName = "Guest";
        StartCoroutine(GetCorpses());
        StartCoroutine(GetEvent());
    }
    void SetTriggers(int[] ids, bool[] switched, string[] names)
    {
		foreach(Trigger j in FindObjectsOfType(typeof(Trigger)))
		{
			for(int i=0; i<ids.Length; i++)
			{
				if(j.trigger==ids[i])
				{
					j.triggered=switched[i];
					j.playername = names[i];
					if(switched[i]){
						j.SendMessage("ActivateTrigger");
						foreach(Grafitti grafitti in FindObjectsOfType(typeof(Grafitti))){
							if(grafitti.trigger == j.trigger){
								grafitti.Activate(names[i]);
							}
						}
					}
					break;
				}
			}
		}
	}

	void SetTrigger(int id, bool switched, string name)
	{
		if (switched) {
			print ("Switching " + id);
		}
		foreach(Trigger j in FindObjectsOfType(typeof(Trigger)))
		{
			if(j.trigger==id)
			{
				j.triggered=switched;
				j.playername = name;
				if(switched)
				{
					j.SendMessage("ActivateTrigger");
					foreach(Grafitti grafitti in FindObjectsOfType(typeof(Grafitti))){
						if(grafitti.trigger == j.trigger){
							grafitti.Activate(name);
						}
					}
				}
			}
		}
	}

    void SpawnCorpses(float[] x, float[] y, string[] message, string[] name)
    {
        for (int i = 0; i < x.Length; i++)
        {
            GameObject corpse = Instantiate(BearCorpse, new Vector3(x[i], y[i], 0), Quaternion.EulerAngles(0, 0, Mathf.PI + UnityEngine.Random.Range(-Mathf.PI / 2, Mathf.PI / 2))) as GameObject;
            corpse.GetComponent<Corpse>().message = message[i];
            corpse.name = name[i];
        } 
    }
    void SpawnCorpse(float x, float y, string message, string name)
    {
        GameObject corpse = Instantiate(BearCorpse, new Vector3(x, y, 0), Quaternion.EulerAngles(0, 0, Mathf.PI + UnityEngine.Random.Range(-Mathf.PI / 2, Mathf.PI / 2))) as GameObject;
        corpse.GetComponent<Corpse>().message = message; corpse.name = name;
    }

	// remember to use StartCoroutine when calling this function!
	public IEnumerator AddCorpse (string message) { 
		float x = RudeBear.Bear.transform.position.x;
		float y = RudeBear.Bear.transform.position.y;
		string hash = GetSHA1 ("" + x + "" + y + message + playerName + privateKey); 
		string webstring=AddCorpseURL+"x="+x+"&y="+y+"&msg="+WWW.EscapeURL(message)+"&name="+playerName+"&hash="+hash;
		WWW ScorePost = new WWW (webstring); 
		float starttime = Time.time; 
		while (!ScorePost.isDone) { 
			yield return new WaitForSeconds(0.1f); 
			if(Time.time-starttime>3){ 
				break; 
			}
		} 
		if (ScorePost.isDone && ScorePost.error == null) { 
			Debug.Log ("Added corpse"); 
		} else { 
			Debug.Log ("Failed to add corpse on web"); 
			if (!File.Exists (corpsePath))
			{ 
				using (FileStream fs = File.Create (corpsePath)) { 
				} 
			}
			string[] lines = File.ReadAllLines (corpsePath);
			string[] alllines = new string[Mathf.Min(maxcorpses,lines.Length+1)]; 
			int j = 0;
			for(int i=Mathf.Max(0,lines.Length-99); i<lines.Length;i++)
			{
				alllines[j]=lines[i];
				j++;
			}
			alllines[alllines.Length-1]=""+RudeBear.Bear.transform.position.x+","+RudeBear.Bear.transform.position.y+","+playerName+","+message; 
			File.WriteAllLines (corpsePath, alllines);
		}
    }
    public IEnumerator GetCorpses()
    {
		#if UNITY_WEBPLAYER
		yield return null;
		#else
        WWW GetScoresAttempt = new WWW(GetCorpseURL);
        float starttime = Time.time;
        while (!GetScoresAttempt.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            if (Time.time - starttime > 3)
            {
                break;
            }
        }
        if (!GetScoresAttempt.isDone || GetScoresAttempt.error != null)
        {
			Debug.Log ("Failed to load from web.");
            try{
                string[] lines = System.IO.File.ReadAllLines(corpsePath);
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] line = lines[i].Split(new char[] {','});
                    SpawnCorpse((float)double.Parse(line[0]), (float)double.Parse(line[1]), line[3], line[2]);
                }
            }catch (System.IO.IOException e){
                Debug.Log(e.Message);
            }
        }
        else
        {
            bool fuckedup = false;
            print("Getting Corpses");
            string[] textlist = GetScoresAttempt.text.Split(new string[] { "\n","\t"},StringSplitOptions.RemoveEmptyEntries);
            float[] x = new float[Mathf.FloorToInt(textlist.Length/4)];
            float[] y = new float[x.Length];
            string[] messages = new string[x.Length];
            string[] names = new string[x.Length];
            for (int i = 0; i < textlist.Length; i++)
            {
                if (i % 4 == 0)
                {
                    if(!float.TryParse(textlist[i], out x[Mathf.FloorToInt(i/4)])){
                       fuckedup = true;
                    }
                }
                else if (i % 4 == 1)
                {
                    if (!float.TryParse(textlist[i], out y[Mathf.FloorToInt(i/4)]))
                    {
                        fuckedup = true;
                    }
                }
                else if (i % 4 == 2)
                {
                    messages[Mathf.FloorToInt(i / 4)] = textlist[i]; 
                }
                else
                {
                    names[Mathf.FloorToInt(i / 4)] = textlist[i];
                }
            }
			if(!fuckedup)
			{
                SpawnCorpses(x, y, messages, names);
                if (!System.IO.File.Exists(corpsePath))
                {
                    using (System.IO.FileStream fs = System.IO.File.Create(corpsePath))
                    {
                        for (byte i = 0; i < maxcorpses; i++)
                        {
                            fs.WriteByte(i);
                        }
                    }
                }
                string[] alllines = new string[x.Length];
                for (int i = 0; i < x.Length; i++)
                {
                    alllines[i] = "" + x[i] + "," + y[i] + "," + names[i] + "," + messages[i];
                }
                System.IO.File.WriteAllLines(corpsePath, alllines);
			}
			else{
				Debug.Log ("Failed to parse");
			}
		}
		#endif
    }
	public IEnumerator AddEvent (int number) 
	{
        SetTrigger(number, true, playerName);
        string hash = GetSHA1("" + number + "1" + playerName + privateKey); 
		string webstring=AddEventURL+"switch="+number+"&switched=1&name="+WWW.EscapeURL(playerName)+"&hash="+hash;
		WWW ScorePost = new WWW (webstring); 
		float starttime = Time.time; 
		while (!ScorePost.isDone) { 
			yield return new WaitForSeconds(0.1f); 
			if(Time.time-starttime>3){ 
				break; 
			}
		} 
		if (ScorePost.isDone && ScorePost.error == null) { 
			Debug.Log ("Events Saved"); 
		} else { 
			Debug.Log ("Event Save Error"); 
			if (!File.Exists (eventPath)) { 
				using (FileStream fs = File.Create (eventPath)) { 
					for (byte i = 0; i < maxcorpses; i++) { 
						fs.WriteByte (i); 
					} 
				} 
			}
			Trigger[] Switches = FindObjectsOfType(typeof(Trigger)) as Trigger[]; 
			string[] lines = new string[Switches.Length]; 
			for(int i=0; i<lines.Length;i++) {
				lines[i] = (Switches[i].trigger+","+Switches[i].triggered+","+Switches[i].playername); 
				print (lines[i]); 
			}
			File.WriteAllLines (eventPath, lines);
		}
	}
    public IEnumerator GetEvent()
    {
		#if UNITY_WEBPLAYER
		yield return null;
		#else
        WWW GetScoresAttempt = new WWW(GetEventsURL);
        float starttime = Time.time; 
		while(!GetScoresAttempt.isDone){ 
			yield return new WaitForSeconds(0.1f); 
			if(Time.time-starttime>3){ 
				break; 
			}
		} 
		if(!GetScoresAttempt.isDone||GetScoresAttempt.error!=null){ 
			Debug.Log ("Couldn't connect"); 
			try{ 
				string[] lines = System.IO.File.ReadAllLines (eventPath); 
				for(int i=0; i<lines.Length; i++){
					string[] line = lines[i].Split (new char[]{','}); 
					SetTrigger(int.Parse(line[0]),line[1]=="True",line[2]); 
				} 
			}catch (System.IO.IOException e){ 
				Debug.Log (e.Message); 
			} 
		}else{ 
			bool fuckedup = false; 
			print ("Getting Events"); 
			string[] textlist=GetScoresAttempt.text.Split(new string[]{"\n","\t"},StringSplitOptions.RemoveEmptyEntries); 
			int[] ids = new int[Mathf.FloorToInt(textlist.Length/3)]; 
			bool[] switched = new bool[ids.Length];
			string[] names = new string[ids.Length]; 
			for(int i=0; i<textlist.Length; i++){ 
				if(i%3==0){ 
					if(!int.TryParse(textlist[i], out ids[Mathf.FloorToInt(i/3)])){ 
						fuckedup = true; 
					} 
				}else if (i%3==1) { 
					int truefalse=0; 
					if(!int.TryParse(textlist[i],out truefalse)){ 
						fuckedup=true; 
					}else if(truefalse==1){ 
						switched[Mathf.FloorToInt(i/3)]=true; 
					}else{ 
						switched[Mathf.FloorToInt(i/3)]=false; 
					} 
				}else{ 
					names[Mathf.FloorToInt(i/3)]=textlist[i]; 
				} 
			} 
			if(!fuckedup){
				SetTriggers (ids, switched, names); 
				if (!File.Exists (eventPath)) { 
					using (FileStream fs = File.Create (eventPath)) { 
						for (byte i = 0; i < maxcorpses; i++) { 
							fs.WriteByte (i); 
						} 
					} 
				} 
				string[] alllines = new string[ids.Length]; 
				for(int i=0; i<ids.Length; i++) {
					alllines[i] = "" + ids[i] + "," + switched[i] + "," + names[i]; 
				} 
				File.WriteAllLines (eventPath, alllines);
			} else { 
				Debug.Log ("Couldn't load stuff");
			} 
		} 
		#endif
    }
    public static byte[] GetHash(string inputString)
    {
        HashAlgorithm algorithm = SHA1.Create();
        return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
    }
	
    public static string GetSHA1(string inputString)
    {
		StringBuilder sb = new StringBuilder();
		foreach (byte b in GetHash(inputString)) {
			sb.Append(b.ToString ("x2"));
		}
		return sb.ToString ();
	}

	void FixedUpdate () 
	{

	}
}
