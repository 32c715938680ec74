// The level's PhotonManager joins the multiplayer room on the Photon stand-in.
using UnityEngine;
using Xunit;

/// <summary>
/// Activates a level with no extra objects, runs it for 0.1 s, then checks the PhotonNetwork state
/// left by the level's manager.
/// </summary>
public class PhotonTests : EngineTest {
	static void Join() {
		new Level().Activate();
		EngineHost.Run(0.1f);
	}

	[Fact]
	public void JoinsOrCreatesTheRoomUnderAMadeUpName() {
		// Reset clears earlier state. automaticallySyncScene starts false so the test can see the
		// manager turn it on.
		PhotonNetwork.Reset();
		PhotonNetwork.automaticallySyncScene = false;
		Join();

		Assert.True(PhotonNetwork.automaticallySyncScene);
		// The name is "Rude Bear " followed by a number from 1 to 9999 with no leading zero.
		Assert.Matches("^Rude Bear [1-9][0-9]{0,3}$", PhotonNetwork.playerName);
		Assert.Equal("v0.1", PhotonNetwork.gameVersion);
		Assert.Equal(new object[] { "Lobby", LobbyType.Default }, new object[] { PhotonNetwork.lobby.Name, PhotonNetwork.lobby.Type });
		Assert.Equal(PeerState.Joined, PhotonNetwork.connectionStateDetailed);
		Assert.Equal("Blah", PhotonNetwork.roomName);
		Assert.Equal(new object[] { 2, true, true }, new object[] { PhotonNetwork.roomOptions.maxPlayers, PhotonNetwork.roomOptions.isVisible, PhotonNetwork.roomOptions.isOpen });
	}

	[Fact]
	public void AGivenPlayerNameIsKept() {
		PhotonNetwork.Reset();
		// A name set before joining must survive the join and appear in the log line.
		PhotonNetwork.playerName = "Ann";
		Join();

		Assert.Equal("Ann", PhotonNetwork.playerName);
		Assert.Contains("Log: Photon: joined room Blah as Ann (max 2 players)", EngineHost.log);
	}
}
