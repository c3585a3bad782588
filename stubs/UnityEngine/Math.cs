// Stand-in for the Unity engine: vectors, rotations, colours and the small value types the screens use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float pX, float pY)
		{
			x = pX;
			y = pY;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float pX, float pY, float pZ)
		{
			x = pX;
			y = pY;
			z = pZ;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 operator + (Vector3 pA, Vector3 pB)
		{
			return new Vector3 (pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
		}

		public static Vector3 operator - (Vector3 pA, Vector3 pB)
		{
			return new Vector3 (pA.x - pB.x, pA.y - pB.y, pA.z - pB.z);
		}

		internal static Vector3 scale (Vector3 pA, Vector3 pB)
		{
			return new Vector3 (pA.x * pB.x, pA.y * pB.y, pA.z * pB.z);
		}
	}

	// Rotations in the engine's order: z, then x, then y.
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float pX, float pY, float pZ, float pW)
		{
			x = pX;
			y = pY;
			z = pZ;
			w = pW;
		}

		public static Quaternion Euler (float pX, float pY, float pZ)
		{
			double r = Math.PI / 360;
			double cx = Math.Cos (pX * r), sx = Math.Sin (pX * r);
			double cy = Math.Cos (pY * r), sy = Math.Sin (pY * r);
			double cz = Math.Cos (pZ * r), sz = Math.Sin (pZ * r);
			return new Quaternion ((float) (cy * sx * cz + sy * cx * sz), (float) (sy * cx * cz - cy * sx * sz),
				(float) (cy * cx * sz - sy * sx * cz), (float) (cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler (Vector3 pAngles)
		{
			return Euler (pAngles.x, pAngles.y, pAngles.z);
		}

		public Vector3 eulerAngles {
			get {
				double d = 180 / Math.PI;
				double ax = Math.Asin (Math.Clamp (2 * (w * x - y * z), -1, 1));
				double ay = Math.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double az = Math.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3 (degrees (ax * d), degrees (ay * d), degrees (az * d));
			}
		}

		private static float degrees (double pAngle)
		{
			return (float) ((pAngle % 360 + 360) % 360);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
	}

	/// <summary>
	/// Only the conversion to int is given here, while Unity's LayerMask also converts implicitly
	/// from an int.
	/// </summary>
	public struct LayerMask
	{
		public int value;

		public static implicit operator int (LayerMask pMask)
		{
			return pMask.value;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}
}
