using UnityEngine;

public static class MathUtils
{
	/// <summary>
	/// Degrees between two unit vectors.
	/// </summary>
	public static float QuickAngle(Vector3 a_from, Vector3 a_to)
	{
		return Mathf.Acos(Mathf.Clamp(Vector3.Dot(a_from, a_to), -1.0f, 1.0f)) * Mathf.Rad2Deg;
	}
}
