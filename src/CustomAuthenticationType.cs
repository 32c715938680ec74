/// <summary>
/// Authentication providers as byte codes; None takes 255, the byte maximum.
/// </summary>
public enum CustomAuthenticationType : byte
{
	Custom = 0,
	Steam = 1,
	Facebook = 2,
	None = 255
}
