/// <summary>
/// Which transform parts are serialized, alone or in combination.
/// </summary>
public enum OnSerializeTransform
{
	OnlyPosition = 0,
	OnlyRotation = 1,
	OnlyScale = 2,
	PositionAndRotation = 3,
	All = 4
}
