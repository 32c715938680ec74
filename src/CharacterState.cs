/// <summary>
/// Movement states ranging from idle through walking, trotting and running to jumping.
/// </summary>
public enum CharacterState
{
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4
}
