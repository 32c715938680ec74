using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhotonManager : MonoBehaviour {
	#region Variables

	bool connected;
	#endregion

	#region connection intro's
	IEnumerator Connect(){
		yield return PhotonNetwork.ConnectUsingSettings("v0.1");
		connected = true;
		RoomOptions Option = new RoomOptions ();
		Option.maxPlayers = 2;
		Option.isVisible = true;
		Option.isOpen = true;
		TypedLobby Lobby = new TypedLobby ();
		Lobby.Name = "Lobby";
		Lobby.Type = LobbyType.Default;
		yield return PhotonNetwork.JoinLobby (Lobby);
		yield return PhotonNetwork.JoinOrCreateRoom ("Blah", Option, Lobby);
	}

	// Use this for initialization
	void Awake () {
		PhotonNetwork.automaticallySyncScene = true;
		if(PhotonNetwork.connectionStateDetailed==PeerState.PeerCreated){
			PhotonNetwork.ConnectUsingSettings("v0.1");
		}
		
		// generate a name for this player, if none is assigned yet
		if (string.IsNullOrEmpty(PhotonNetwork.playerName)) {
			PhotonNetwork.playerName = "Rude Bear " + Random.Range(1, 9999);
		}
	}

	// Use this for initialization
	void Start () {
		connected=false;
		StartCoroutine(Connect());
	}
	#endregion
	
	#region update
	// Update is called once per frame
	void Update () {
	}
	#endregion
}
