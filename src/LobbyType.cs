/// <summary>
/// Lobby kinds stored as bytes; SqlLobby takes the next value, 2.
/// </summary>
public enum LobbyType : byte
{
	Default = 1,
	SqlLobby
}
