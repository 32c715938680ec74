/// <summary>
/// Connection lifecycle states, plus a state for initializing the application.
/// </summary>
public enum ConnectionState
{
	Disconnected = 0,
	Connecting = 1,
	Connected = 2,
	Disconnecting = 3,
	InitializingApplication = 4
}
