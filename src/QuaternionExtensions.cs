using UnityEngine;

public static class QuaternionExtensions
{
	/// <summary>
	/// The rotation of radians about axis. q is only overwritten.
	/// </summary>
	public static Quaternion FromAxisAngle(this Quaternion q, Vector3 axis, float radians)
	{
		return Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis);
	}
}
