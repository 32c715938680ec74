/// <summary>
/// The kinds of server a client connection can point to.
/// </summary>
public enum ServerConnection
{
	MasterServer = 0,
	GameServer = 1,
	NameServer = 2
}
