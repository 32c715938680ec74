/*
 * As text, sizes its font to the screen and at start may send a web request with saved values,
 * remove itself or change its wording; as a texture, sizes its box and on click clears saved keys,
 * sets "G" and loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class Resizetext : MonoBehaviour {
    public int type;
    public bool tex;
	// Use this for initialization
	void Start () {
        if (!tex)
        {
			if(type == 0){
				if(PlayerPrefs.GetString("n", "0") == "0"){
					string a = string.Empty;
					// Builds a ten-digit id from digits 0 to 9 and stores it under "n"; it can
					// never equal the "0" default, so it is made only once.
					for(int i = 0; i<10; i++){
						a = a+string.Empty+Random.Range(0, 10);
					}
					PlayerPrefs.SetString("n",a);
				}
				new WWW("http://games.example/rude-bear-revengeance/analytics.php?won="+PlayerPrefs.GetInt("C", 0)+"&whip="+PlayerPrefs.GetInt("W", 0)+"&id="+PlayerPrefs.GetString("n", "0"));
			}
            if (type == 2 && PlayerPrefs.GetInt("C", 0) == 0)
            {
                Destroy(this.gameObject);
            }
            else if (type == 0 && PlayerPrefs.GetInt("W", 0) == 1)
            {
                this.guiText.text = "AND MY AXE";
            }
        }
	}
	
	System.Collections.IEnumerator postinfo() {
         WWW ScorePost = new WWW("http://games.example/rude-bear-revengeance/analytics.php?won="+PlayerPrefs.GetInt("C", 0)+"&whip="+PlayerPrefs.GetInt("W", 0));
         yield return ScorePost;
    }
	void FixedUpdate ()
    {
        if (tex)
        {
            // A box half the screen wide and 1/12.5 of its height tall, offset by half its size so
            // that it is centred on the object.
            guiTexture.pixelInset = new Rect(-Screen.width/4f, -Screen.height/25f, Screen.width/2f, Screen.height/12.5f);
            if (Input.GetMouseButtonDown(0) && guiTexture.HitTest(Input.mousePosition))
            {
                // Both types set keys "0" to "8" to 0; type 0 then sets "G" to 0 and type 2 sets
                // it to 1.
                if (type == 0)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        PlayerPrefs.SetInt(string.Empty + i, 0);
                    }
                    PlayerPrefs.SetInt("G", 0);
                }
                else if (type == 2)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        PlayerPrefs.SetInt(string.Empty + i, 0);
                    }
                     PlayerPrefs.SetInt("G", 1);
                }
                print("WTFFF");
                Application.LoadLevel(1);
            }
        }
        else
        {
            // At 1080 pixels high this gives a size of 72.
            guiText.fontSize = Screen.height/15;
        }
	}
}
