using UnityEngine;

public static class QuaternionExtensions
{
	/// <summary>
	/// The rotation of radians about axis. q is only overwritten, as in the UnityScript original.
	/// </summary>
	public static Quaternion FromAxisAngle(this Quaternion q, Vector3 axis, float radians)
	{
		return Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis);
	}
}
