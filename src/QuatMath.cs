using System;
using UnityEngine;

public static class QuatMath
{
	/// <summary>
	/// The rotation about z that turns the x axis toward v (in the xy plane).
	/// </summary>
	public static Quaternion RotateToVector(Vector3 v)
	{
		return Quaternion.AngleAxis((float)(Math.Atan2(v.y, v.x) * 180 / Math.PI), Vector3.forward);
	}
}
