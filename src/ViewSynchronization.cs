/// <summary>
/// How an observed object's state is sent: off, reliable delta-compressed, or unreliable.
/// </summary>
public enum ViewSynchronization
{
	Off = 0,
	ReliableDeltaCompressed = 1,
	Unreliable = 2,
	UnreliableOnChange = 3
}
