// Stand-in for the Unity engine's maths, which is not rebuilt: only the members that src/ calls.
// Vector2, Vector3 and Quaternion keep only x, y, z and w as fields, as src/ sets them one by one;
// the rotations hand on to System.Numerics.
using System.Globalization;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static float Distance(Vector2 a, Vector2 b)
		{
			return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			return a + (b - a) * t;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}

		internal Numerics.Vector3 ToNumerics() { return new Numerics.Vector3(x, y, z); }
		internal static Vector3 From(Numerics.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		private Quaternion(Numerics.Quaternion q)
		{
			x = q.X;
			y = q.Y;
			z = q.Z;
			w = q.W;
		}

		private Numerics.Quaternion ToNumerics() { return new Numerics.Quaternion(x, y, z, w); }

		public static Quaternion identity { get { return new Quaternion(Numerics.Quaternion.Identity); } }

		// Unity turns about z, then x, then y, as yaw-pitch-roll does.
		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		// The rotation whose z axis points along forward with y up; a zero vector gives identity.
		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward.magnitude < 1e-5f)
				return identity;
			Numerics.Vector3 f = Numerics.Vector3.Normalize(forward.ToNumerics());
			Numerics.Vector3 right = Numerics.Vector3.Cross(Numerics.Vector3.UnitY, f);
			right = right.LengthSquared() < 1e-10f ? Numerics.Vector3.UnitX : Numerics.Vector3.Normalize(right);
			Numerics.Vector3 up = Numerics.Vector3.Cross(f, right);
			Numerics.Matrix4x4 m = new Numerics.Matrix4x4(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
			return new Quaternion(Numerics.Quaternion.CreateFromRotationMatrix(m));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(Numerics.Quaternion.Inverse(q.ToNumerics()));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.ToNumerics() * b.ToNumerics());
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			return Vector3.From(Numerics.Vector3.Transform(v.ToNumerics(), q.ToNumerics()));
		}
	}

	public struct Matrix4x4
	{
		private Numerics.Matrix4x4 m;

		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Matrix4x4 result;
			result.m = Numerics.Matrix4x4.CreateScale(scale.ToNumerics())
				* Numerics.Matrix4x4.CreateFromQuaternion(new Numerics.Quaternion(rotation.x, rotation.y, rotation.z, rotation.w))
				* Numerics.Matrix4x4.CreateTranslation(position.ToNumerics());
			return result;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)System.Math.PI / 180f;

		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0, 1);
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		// An int from min up to max, max left out.
		public static int Range(int min, int max)
		{
			// When min exceeds max, System.Random.Next throws ArgumentOutOfRangeException here,
			// whereas Unity's Random.Range does not throw.
			return random.Next(min, max);
		}
	}
}
