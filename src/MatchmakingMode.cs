/// <summary>
/// Byte-coded rules for how matchmaking picks a room.
/// </summary>
public enum MatchmakingMode : byte
{
	FillRoom = 0,
	SerialMatching = 1,
	RandomMatching = 2
}
