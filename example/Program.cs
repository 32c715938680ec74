/*
 * The start. No scene is shipped, so this builds the title screen (Title.cs), prints its texts and
 * clicks its first button; when the game asks for level 1, it empties the scene and builds the
 * level that the scripts expect (Level.cs), wakes it as Unity would load it, runs the intro and a
 * short scripted walk and jump, and prints what happened: the lines typed by Claire and the bear,
 * the bear's position and health, what the online handler loaded and the multiplayer room joined.
 */
using System;
using UnityEngine;

public static class Program {
	public static void Main() {
		EngineHost.echo = false;
		PlayerPrefs.DeleteAll();
		Title title = new Title();
		title.Activate();
		EngineHost.Run(0.5f);
		foreach (GameObject text in title.Texts) {
			Console.WriteLine(text == null ? "title: a text that shows once the game is won is gone" : "title: \"" + text.guiText.text + "\" at size " + text.guiText.fontSize);
		}
		// The player clicks the first button, again until a physics step has seen the click.
		Vector3 button = title.Buttons[0].transform.position;
		for (int i = 0; i < 10 && Application.requestedLevel != "1"; i++) {
			EngineHost.Click(new Vector3(button.x * Screen.width, button.y * Screen.height, 0));
			EngineHost.Frame();
		}
		if (Application.requestedLevel != "1") {
			return;
		}
		Console.WriteLine("title: the first button loads level 1");
		EngineHost.Reset();
		Level level = new Level(true);
		level.Activate();
		Typed claire = new Typed("Claire", level.Claire.transform.GetChild(0).GetComponent<TextMesh>());
		Typed bear = new Typed("Bear", level.Bear.GetComponent<RudeBear>().rudetext.GetComponent<TextMesh>());
		bool hinted = false;
		// Frames run at the pace of the clock, as the game's would, so the web has time to answer.
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 0; Time.time < 22; frame++) {
			System.Threading.Thread.Sleep(Math.Max(0, (int)(Time.time * 1000 - clock.ElapsedMilliseconds)));
			float t = Time.time;
			if (t > 16 && !hinted) {
				// A hint from the bear, as the level's triggers would start one.
				hinted = true;
				level.Bear.GetComponent<RudeBear>().textsequence = 0;
			}
			EngineHost.SetAxis("Horizontal", t > 14 && t < 14.5f ? -1 : 0);
			EngineHost.SetAxis("A", t > 15 && t < 15.3f ? 1 : 0);
			level.Step();
			claire.Check();
			bear.Check();
			if (frame % 60 == 0) {
				Console.WriteLine("t={0,4:F1}s  bear at {1}  health {2}", t, level.Bear.transform.position, HP.hp);
			}
		}
		foreach (string line in EngineHost.log) {
			if ((line.Contains("web") || line.Contains("connect") || line.Contains("Getting")) && !line.Contains("Photon")) {
				Console.WriteLine("online: " + line);
			}
		}
		Console.WriteLine("corpses loaded: " + UnityEngine.Object.FindObjectsOfType(typeof(Corpse)).Length);
		Console.WriteLine("multiplayer room: " + PhotonNetwork.roomName + " (" + PhotonNetwork.connectionStateDetailed + ") as " + PhotonNetwork.playerName);
	}

	/// <summary>Prints a text once it has stood unchanged for a sixth of a second.</summary>
	class Typed {
		readonly string who;
		readonly TextMesh text;
		string last = "", printed = "";
		int still;

		public Typed(string who, TextMesh text) {
			this.who = who;
			this.text = text;
		}

		public void Check() {
			still = text.text == last ? still + 1 : 0;
			last = text.text;
			if (still == 10 && last.Length > 0 && last != printed) {
				printed = last;
				Console.WriteLine(who + ": " + last.Replace("\n", " "));
			}
		}
	}
}
