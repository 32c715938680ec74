// Entry, name and message entry, Corpse, on the level that example/Level.cs builds.
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class EntryTests : EngineTest, IDisposable {
	// The web requests go through http_proxy to the server stand-in, which records each one.
	readonly GameServer.Server server = new GameServer.Server(0);
	/// <summary>
	/// The proxy in force before the test, restored in Dispose.
	/// </summary>
	readonly string proxy = Environment.GetEnvironmentVariable("http_proxy");

	public EntryTests() {
		server.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
	}

	/// <summary>
	/// Because this class lists IDisposable itself, the interface call reaches this method rather
	/// than the base one. It stops the server and restores the proxy, then calls the base to delete
	/// the preferences file.
	/// </summary>
	public new void Dispose() {
		server.Stop();
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		base.Dispose();
	}

	Level level;
	/// <summary>
	/// Looked up again on each read, among the camera's direct children only.
	/// </summary>
	TextMesh Message { get { return Child(level.Camera, "Message").GetComponent<TextMesh>(); } }

	/// <summary>
	/// Searches direct children only and returns the first one with the name, or null when there is
	/// none.
	/// </summary>
	static GameObject Child(GameObject parent, string name) {
		foreach (Transform child in parent.transform) {
			if (child.name == name) {
				return child.gameObject;
			}
		}
		return null;
	}

	/// <summary>The level after a second of play, then the bear killed by a "Death" trigger.</summary>
	void Dead() {
		level = new Level();
		GameObject spike = Level.Make("Spike", level.Bear.transform.position, typeof(BoxCollider2D));
		spike.tag = "Death";
		spike.collider2D.isTrigger = true;
		level.Activate(spike);
		level.Run(1);
		// Checked before the kill, so the message shown afterwards is known to come from the
		// death.
		Assert.False(Message.renderer.enabled);
		EngineHost.Trigger(level.Bear, spike, "Enter");
		level.Step();
	}

	/// <summary>
	/// Types one character per step, so each key lands in its own frame.
	/// </summary>
	void Type(string text) {
		foreach (char c in text) {
			EngineHost.Type("" + c);
			level.Step();
		}
	}

	/// <summary>
	/// A key press spans two steps: the key is held for one and released for the next.
	/// </summary>
	void Press(KeyCode key) {
		EngineHost.SetKey(key, true);
		level.Step();
		EngineHost.SetKey(key, false);
		level.Step();
	}

	[Fact]
	public void DeathTakesTheNameAndSavesIt() {
		Dead();
		Assert.True(Message.renderer.enabled);
		Assert.True(Child(level.Camera, "Enter").renderer.enabled);
		// An empty name is shown as a single underscore.
		Assert.Equal("_", Message.text);
		Type("Bo b");
		Assert.Equal("Bo b", Message.text);
		Press(KeyCode.Return);
		Assert.False(Message.renderer.enabled);
		Assert.Equal("Bo b", level.Camera.GetComponent<OnlineHandler>().playerName);
		Assert.Equal("Bo b", PlayerPrefs.GetString("lastname"));
		Assert.True(level.Bear.GetComponent<RudeBear>().inputallowed);
	}

	[Fact]
	public void TheSavedNameIsThePlaceholderAndTheFirstKeyClearsIt() {
		Dead();
		// Return on an empty name keeps the entry open.
		Press(KeyCode.Return);
		Assert.True(Message.renderer.enabled);
		Assert.Equal("_", Message.text);
		PlayerPrefs.SetString("lastname", "Bob");
		TextEntry.textentry.Go(1);
		Assert.Equal("Bob", Message.text);
		Type("x");
		Assert.Equal("x", Message.text);
		// "Insomnia" is cleared by the first of several keys in one frame.
		PlayerPrefs.SetString("lastname", "Insomnia");
		TextEntry.textentry.Go(1);
		EngineHost.Type("Bob");
		level.Step();
		Assert.Equal("Bob", Message.text);
	}

	[Fact]
	public void NameTakesEightAndMessageTwentyFiveOfLettersDigitsUnderscoreAndSpace() {
		Dead();
		Type("ab!c_1 ?defgh");
		// The ! and ? are dropped and the rest is cut to eight, so "abc_1 defgh" becomes "abc_1
		// de". The message keeps the first 25 of its 36 characters.
		Assert.Equal("abc_1 de", Message.text);
		Press(KeyCode.Return);
		level.Run(0.5f);
		Type("0123456789abcdefghijklmnopqrstuvwxyz");
		Assert.Equal("0123456789abcdefghijklmno", Message.text);
	}

	[Fact]
	public void HeldBackspaceDeletesThenRepeats() {
		Dead();
		Type("abcdefg");
		EngineHost.SetKey(KeyCode.Backspace, true);
		level.Step();
		Assert.Equal("abcdef", Message.text);
		// The next two held steps delete nothing more, and within the following second the repeat
		// empties the text.
		level.Step();
		level.Step();
		Assert.Equal("abcdef", Message.text);
		level.Run(1);
		Assert.Equal("", Message.text);
	}

	[Fact]
	public void AfterTheNameTheMessageEntryStartsAndItsReturnAddsTheCorpseAndFadesIn() {
		Dead();
		Type("Bob");
		Press(KeyCode.Return);
		Assert.False(Message.renderer.enabled);
		level.Run(2);
		Assert.True(Message.renderer.enabled);
		Assert.Equal("_", Message.text);
		Assert.False(level.Fader.guiTexture.enabled);
		Press(KeyCode.Return);
		Assert.True(Message.renderer.enabled);
		Type("hi");
		// Return is held and not released, so the entry is expected to close on the key-down step.
		EngineHost.SetKey(KeyCode.Return, true);
		level.Step();
		Assert.False(Message.renderer.enabled);
		Assert.True(level.Fader.guiTexture.enabled);
		// The request is sent off the test thread, so the recorded list is polled under its lock
		// for up to five seconds.
		Assert.True(SpinWait.SpinUntil(() => { lock (server.requests) { return server.requests.Exists(r => r.Contains("addcorpse.php?") && r.Contains("&msg=hi&name=Bob")); } }, 5000));
		level.Run(1);
		Assert.False(Message.renderer.enabled);
	}

	[Fact]
	public void UpInsideAnEntryLoadsItsLevel() {
		level = new Level();
		GameObject door = Level.Make("Entry", level.Bear.transform.position, typeof(BoxCollider2D), typeof(Entry));
		door.collider2D.isTrigger = true;
		door.GetComponent<Entry>().level = "Crypt";
		level.Activate(door);
		level.Step();
		EngineHost.Trigger(level.Bear, door, "Stay");
		// Standing in the entry loads nothing until Vertical is pushed up.
		Assert.Null(Application.requestedLevel);
		EngineHost.SetAxis("Vertical", 1);
		EngineHost.Trigger(level.Bear, door, "Stay");
		Assert.Equal("Crypt", Application.requestedLevel);
	}

	[Fact]
	public void PulsingCorpseShowsItsMessageTintsAndFreesTheCamera() {
		level = new Level();
		level.Activate();
		level.Step();
		GameObject prefab = level.Camera.GetComponent<OnlineHandler>().BearCorpse;
		GameObject corpse = (GameObject)UnityEngine.Object.Instantiate(prefab, level.Bear.transform.position, Quaternion.identity);
		Corpse body = corpse.GetComponent<Corpse>();
		body.message = "hello";
		level.Run(0.2f);
		TextMesh text = Child(corpse, "Text").GetComponent<TextMesh>();
		Assert.False(text.renderer.enabled);
		Assert.Equal(Color.white, corpse.renderer.material.color);
		body.pulseon();
		level.Run(0.2f);
		Assert.Equal("hello", text.text);
		Assert.True(text.renderer.enabled);
		Assert.NotEqual(Color.white, corpse.renderer.material.color);
		// Destroying the corpse is expected to reset a lockedon of 1 back to 0.
		level.Camera.GetComponent<Camerapan>().lockedon = 1;
		UnityEngine.Object.Destroy(corpse);
		level.Step();
		Assert.Equal(0, level.Camera.GetComponent<Camerapan>().lockedon);
	}
}
