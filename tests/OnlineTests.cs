// Corpses, with the camera locking on one, and switch events: online against the stand-in server, offline through the files.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests for corpses and switch events across successive runs of the level, first with the local
/// GameServer answering and then with it stopped. Every test gets its own temp working folder, a
/// server on a free port, and an http_proxy pointing at that server.
/// </summary>
public class OnlineTests : EngineTest, IDisposable {
	/// <summary>
	/// home and proxy keep the values Dispose puts back. folder is a new temp directory, so
	/// whatever the game saves for offline use starts empty in each test and goes away after it.
	/// </summary>
	readonly string home = Directory.GetCurrentDirectory(), folder = Directory.CreateTempSubdirectory().FullName, proxy = Environment.GetEnvironmentVariable("http_proxy");
	/// <summary>
	/// Port 0 lets the server take any free port, which is read back through server.Port once Start
	/// has run.
	/// </summary>
	readonly GameServer.Server server = new GameServer.Server(0);

	public OnlineTests() {
		// The working directory moves to the temp folder before the server starts, so every file a
		// run reads or writes lives in that folder.
		Directory.SetCurrentDirectory(folder);
		server.Start();
		// The game's web requests reach the local server through this proxy. It has to be set
		// after Start, because the port is known only then.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
	}

	/// <summary>
	/// Hides the base Dispose and undoes the constructor's steps. The server stops before the
	/// folder is deleted, and base.Dispose runs last.
	/// </summary>
	public new void Dispose() {
		server.Stop();
		Directory.SetCurrentDirectory(home);
		// The recursive delete also removes the offline files the runs left behind.
		Directory.Delete(folder, true);
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		base.Dispose();
	}

	/// <summary>A fresh run of the level, with torches for switches 5 and 6 and a grafitti for 5.</summary>
	static Torch[] Run() {
		// Reset comes first, so each run starts from a new engine state. Only the server and the
		// files in the temp folder carry data from one run to the next.
		EngineHost.Reset();
		Level level = new Level();
		Torch[] torches = new Torch[2];
		for (int i = 0; i < 2; i++) {
			torches[i] = Level.Make("Torch", Vector3.zero, typeof(Torch), typeof(Trigger), typeof(SpriteRenderer), typeof(BoxCollider2D)).GetComponent<Torch>();
			// The torches carry switch ids 5 and 6. The grafitti below shares id 5, so only the
			// first torch's switch affects it.
			torches[i].GetComponent<Trigger>().trigger = 5 + i;
			// lit must be a real sprite, because AssertSwitched tells a lit torch by comparing
			// sprite references.
			torches[i].lit = new Sprite();
		}
		GameObject grafitti = Level.Make("Grafitti", Vector3.zero, typeof(Grafitti), typeof(TextMesh), typeof(Renderer));
		grafitti.GetComponent<Grafitti>().trigger = 5;
		level.Activate(torches[0].gameObject, torches[1].gameObject, grafitti);
		return torches;
	}

	/// <summary>Runs frames, letting wall time pass for the requests, until every line is logged.</summary>
	static void Until(params string[] lines) {
		// Runs at most 500 frames with a 17 ms sleep after each, about 8.5 s of wall time. It
		// stops early once every expected line matches a whole log entry, "Log: " plus the text.
		for (int i = 0; i < 500 && !lines.All(line => EngineHost.log.Contains("Log: " + line)); i++) {
			EngineHost.Frame();
			Thread.Sleep(17);
		}
		// Asserting after the loop makes a timeout fail on the exact line that never appeared.
		Assert.All(lines, line => Assert.Contains("Log: " + line, EngineHost.log));
	}

	static string Sha1(string text) {
		// Lowercase hex SHA-1 of the UTF-8 text, 40 characters, compared with the &hash= value in
		// the requests.
		return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	static void AssertCorpses(params string[] messages) {
		Corpse[] corpses = UnityEngine.Object.FindObjectsOfType(typeof(Corpse)) as Corpse[];
		// The messages must match in count and in the order FindObjectsOfType returns the corpses.
		Assert.Equal(messages, corpses.Select(corpse => corpse.message));
		Assert.All(corpses, corpse => Assert.Equal("Guest", corpse.name));
		// Every corpse is expected at (30, 199.25, 0), the position AddCorpse sent, which is why
		// the hash input starts "30199.25".
		Assert.All(corpses, corpse => Assert.Equal(new Vector3(30, 199.25f, 0), corpse.transform.position));
	}

	static void AssertSwitched(Torch[] torches, params bool[] switched) {
		for (int i = 0; i < torches.Length; i++) {
			Trigger trigger = torches[i].GetComponent<Trigger>();
			// A torch counts as switched only when its Trigger fired, the player was Guest and it
			// shows its lit sprite. For (true, false), torch 0 must meet all three and torch 1
			// must miss at least one.
			Assert.Equal(switched[i], trigger.triggered && trigger.playername == "Guest" && torches[i].GetComponent<SpriteRenderer>().sprite == torches[i].lit);
		}
		Grafitti grafitti = UnityEngine.Object.FindObjectOfType(typeof(Grafitti)) as Grafitti;
		// Torch 0 is switched in both tests that call this, so the grafitti on switch 5 always
		// shows the Guest text.
		Assert.Equal("Guest\nwas here", grafitti.GetComponent<TextMesh>().text);
		Assert.True(grafitti.renderer.enabled);
	}

	[Fact]
	public void CorpseAddedInOneRunIsSpawnedInTheNextOnlineThenFromTheFiles() {
		Run();
		Until("Getting Corpses");
		// AddCorpse is a coroutine, so it is started on the handler and advances through the
		// frames that Until drives.
		OnlineHandler.Handler.StartCoroutine(OnlineHandler.Handler.AddCorpse("hi there"));
		Until("Added corpse");
		// The hash covers x, y, message, name and the key string joined without separators: "30" +
		// "199.25" + "hi there" + "Guest" + key.
		Assert.EndsWith("&hash=" + Sha1("30199.25hi thereGuestYOUR_PRIVATE_KEY"), server.requests.Last());
		Run();
		Until("Getting Corpses");
		// In the second run the corpse comes back from the server.
		AssertCorpses("hi there");
		// With the server stopped, every later request fails, and the runs that follow depend on
		// the files alone.
		server.Stop();
		Run();
		Until("Failed to load from web.");
		OnlineHandler.Handler.StartCoroutine(OnlineHandler.Handler.AddCorpse("bye"));
		Until("Failed to add corpse on web");
		Run();
		Until("Failed to load from web.");
		// Offline, both corpses show: "hi there" kept from the earlier online load, and "bye",
		// which was saved locally when the web add failed.
		AssertCorpses("hi there", "bye");
	}

	[Fact]
	public void SwitchSetByATorchIsActivatedInTheNextRunOnlineThenFromTheFiles() {
		Torch[] torches = Run();
		Until("Getting Events");
		// The bear entering torch 0 sets switch 5, which is then saved online ("Events Saved").
		EngineHost.Trigger(torches[0].gameObject, RudeBear.Bear.gameObject, "Enter");
		Until("Events Saved");
		torches = Run();
		Until("Getting Events");
		// Only switch 5 was set, so the second torch stays unswitched.
		AssertSwitched(torches, true, false);
		server.Stop();
		torches = Run();
		Until("Couldn't connect");
		EngineHost.Trigger(torches[1].gameObject, RudeBear.Bear.gameObject, "Enter");
		// The save of switch 6 fails on the web, yet the next offline run still shows it switched,
		// so it must have been written to the files.
		Until("Event Save Error");
		torches = Run();
		Until("Couldn't connect");
		AssertSwitched(torches, true, true);
	}

	[Fact]
	public void AFirstOfflineStartLogsNoErrorAndSpawnsNoCorpse() {
		// The server stops before the first run, so neither the web nor the empty folder has
		// anything to load.
		server.Stop();
		Run();
		Until("Failed to load from web.", "Couldn't connect");
		// Both failures appear only as the log lines awaited above; no entry starts with "Error".
		Assert.DoesNotContain(EngineHost.log, line => line.StartsWith("Error"));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Corpse)));
	}

	/// <summary>A click at a point of the world, where the main camera shows it (36 pixels a unit).</summary>
	static void Click(Vector3 world) {
		Vector3 d = world - Camera.main.transform.position;
		// Maps the world point to a screen point around the centre (640, 360) at 36 pixels per
		// unit. For example, a point 1 unit right of the camera lands at x 676. The 0.1 s run that
		// follows lets the click take effect.
		EngineHost.Click(new Vector3(640 + 36 * d.x, 360 + 36 * d.y, 0));
		EngineHost.Run(0.1f);
	}

	[Fact]
	public void AClickedCorpseIsLockedOnPulsesAndBurnsUnderTheFairysLaser() {
		foreach (string[] c in new[] { new[] { "33", "202", "first", "Ann" }, new[] { "26", "203", "second", "Bob" } }) {
			// Queues a corpse reply on the server. The hash joins x, y, message and name with the
			// key, for example "33202firstAnn" + key.
			server.Answer("/addcorpse.php?x=" + c[0] + "&y=" + c[1] + "&msg=" + c[2] + "&name=" + c[3] + "&hash=" + Sha1(string.Concat(c) + "YOUR_PRIVATE_KEY"));
		}
		Run();
		Until("Getting Corpses");
		Corpse[] corpses = UnityEngine.Object.FindObjectsOfType(typeof(Corpse)) as Corpse[];
		Corpse first = corpses.Single(c => c.name == "Ann"), second = corpses.Single(c => c.name == "Bob");
		// Gravity is turned off so the corpses stay where the clicks aim.
		Array.ForEach(corpses, c => c.rigidbody2D.gravityScale = 0);
		Camerapan pan = Camera.main.GetComponent<Camerapan>();
		// Clicking at x 39, away from both corpses at 33 and 26, must lock on nothing.
		Click(new Vector3(39, 202, 0));
		Assert.True(pan.lockedon == 0 && pan.Target == null && !first.pulsing);
		Click(first.transform.position);
		TextMesh text = first.transform.GetChild(1).GetComponent<TextMesh>();
		// Child index 1 of a corpse holds its message text, which shows while the corpse is locked
		// on.
		Assert.True(first.pulsing && text.text == "first" && text.renderer.enabled && pan.lockedon == 1 && pan.Target == first.gameObject);
		Click(second.transform.position);
		// Clicking the second corpse moves the lock to it. The first corpse stops pulsing and
		// hides its text.
		Assert.True(second.pulsing && !first.pulsing && !text.renderer.enabled && pan.Target == second.gameObject);
		EngineHost.SetAxis("Lasery", 1);
		// The laser axis stays held for up to 100 frames, until Unity's overloaded == reports the
		// burned corpse as null.
		for (int i = 0; i < 100 && second != null; i++) {
			EngineHost.Frame();
		}
		Assert.True(second == null && first != null && pan.lockedon == 0 && pan.Target == null);
	}

	[Fact]
	public void ABadNumberInAReplyLoadsNothing() {
		// The corpse reply has "four" as y, and the event reply has "yes" where a switch state
		// belongs, so both replies fail to parse.
		server.Answer("/addcorpse.php?x=3&y=four&msg=m&name=n&hash=" + Sha1("3fourmnYOUR_PRIVATE_KEY"));
		server.Answer("/addevent.php?switch=5&switched=yes&name=n&hash=" + Sha1("5yesnYOUR_PRIVATE_KEY"));
		Torch[] torches = Run();
		Until("Failed to parse", "Couldn't load stuff");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(Corpse)));
		// The switch-5 torch stays untriggered, which shows the bad event reply loaded nothing.
		Assert.False(torches[0].GetComponent<Trigger>().triggered);
	}
}
