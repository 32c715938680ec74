// Stand-in for the Photon client and its cloud: a plain, one-process model that keeps the
// connection state, lobby and room as they are asked for, and logs each step. Compiled with the
// game, so TypedLobby.Type is the game's LobbyType.
using UnityEngine;

public enum PeerState { PeerCreated, ConnectedToMaster, JoinedLobby, Joined }

public class RoomOptions {
	public int maxPlayers;
	public bool isVisible = true;
	public bool isOpen = true;
}

public class TypedLobby {
	public string Name = "";
	public LobbyType Type = LobbyType.Default;
}

public static class PhotonNetwork {
	public static bool automaticallySyncScene;
	public static string playerName = "";
	public static PeerState connectionStateDetailed = PeerState.PeerCreated;
	public static string gameVersion;
	public static TypedLobby lobby;
	public static string roomName;
	public static RoomOptions roomOptions;

	public static bool ConnectUsingSettings(string version) {
		if (connectionStateDetailed != PeerState.PeerCreated) {
			Debug.LogWarning("Photon: no new connection, the client is already " + connectionStateDetailed);
			return false;
		}
		gameVersion = version;
		connectionStateDetailed = PeerState.ConnectedToMaster;
		Debug.Log("Photon: connected to master, version " + version);
		return true;
	}

	public static bool JoinLobby(TypedLobby typedLobby) {
		if (connectionStateDetailed != PeerState.ConnectedToMaster) {
			Debug.LogWarning("Photon: no lobby to join while the client is " + connectionStateDetailed);
			return false;
		}
		lobby = typedLobby;
		connectionStateDetailed = PeerState.JoinedLobby;
		Debug.Log("Photon: joined lobby " + typedLobby.Name + " (" + typedLobby.Type + ")");
		return true;
	}

	public static bool JoinOrCreateRoom(string name, RoomOptions options, TypedLobby typedLobby) {
		if (connectionStateDetailed != PeerState.ConnectedToMaster && connectionStateDetailed != PeerState.JoinedLobby) {
			Debug.LogWarning("Photon: no room to join while the client is " + connectionStateDetailed);
			return false;
		}
		roomName = name;
		roomOptions = options;
		lobby = typedLobby;
		connectionStateDetailed = PeerState.Joined;
		Debug.Log("Photon: joined room " + name + " as " + playerName + " (max " + options.maxPlayers + " players)");
		return true;
	}

	/// <summary>Host side: back to a fresh client, as at the start of a run.</summary>
	public static void Reset() {
		connectionStateDetailed = PeerState.PeerCreated;
		playerName = "";
		lobby = null;
		roomName = null;
		roomOptions = null;
	}
}
