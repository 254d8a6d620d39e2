/*
 * Small helpers that return a changed copy of a Vector3 (one component replaced, offset or
 * scaled), set a Transform's world position from three floats, and find a value's index in an
 * array.
 */
using UnityEngine;


static class ExtensionMethods {
	public static Vector3 SetZ(this Vector3 Vector, float Z) {
		return new Vector3(Vector.x, Vector.y, Z);
	}

	public static Vector3 AddY(this Vector3 Vector, float Y) {
		return new Vector3(Vector.x, Vector.y + Y, Vector.z);
	}

	public static Vector3 AddZ(this Vector3 Vector, float Z) {
		return new Vector3(Vector.x, Vector.y, Vector.z + Z);
	}

	public static Vector3 MulVec(this Vector3 Vector, float X, float Y, float Z) {
		return new Vector3(Vector.x * X, Vector.y * Y, Vector.z * Z);
	}

	public static void SetPosition(this Transform Transform, float X, float Y, float Z) {
		Transform.position = new Vector3(X, Y, Z);
	}

	/// <summary>
	/// System.Array.IndexOf returns -1 when the value is absent, so callers can test for -1.
	/// </summary>
	public static int IndexOf<T>(this T[] Array, T Value) {
		return System.Array.IndexOf(Array, Value);
	}
}
