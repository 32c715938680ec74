/// <summary>
/// Server regions a connection can target, stored as numeric codes.
/// </summary>
public enum CloudServerRegion
{
	EU = 0,
	US = 1,
	Asia = 2,
	Japan = 3
}
