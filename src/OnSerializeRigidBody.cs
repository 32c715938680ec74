/// <summary>
/// Which rigidbody values are serialized: velocity, angular velocity, or both.
/// </summary>
public enum OnSerializeRigidBody
{
	OnlyVelocity = 0,
	OnlyAngularVelocity = 1,
	All = 2
}
