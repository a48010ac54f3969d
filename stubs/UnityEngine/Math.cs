// Stand-in for Unity's math types, Random and Screen: only the members the game's scripts call.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity's Vector3 also has an == that allows a tiny tolerance. This one has none, and its
	/// Equals compares fields exactly, as Unity's does.
	/// </summary>
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + -b;
		public static Vector3 operator - (Vector3 a) => a * -1;
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		public override string ToString () => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			float half = angle * MathF.PI / 360;
			var v = axis * (MathF.Sin(half) / axis.magnitude);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}

		/// <summary>
		/// Rotates about z, then x, then y, as Unity does.
		/// </summary>
		public static Quaternion Euler (Vector3 euler) => AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, Vector3.forward);

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	/// <summary>
	/// Holds just the four values. Unity's Rect also offers members such as xMin, center and
	/// Contains, which this one lacks.
	/// </summary>
	public record struct Rect (float x, float y, float width, float height);

	public static class Mathf {
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public static class Random {
		static System.Random source = new System.Random();

		/// <summary>
		/// The maximum is excluded.
		/// </summary>
		public static int Range (int min, int max) => source.Next(min, max);

		/// <summary>
		/// Both ends are included.
		/// </summary>
		public static float Range (float min, float max) => min + (max - min) * source.Next(1000001) / 1000000f;
	}

	/// <summary>
	/// A fixed landscape screen.
	/// </summary>
	public static class Screen {
		public const int width = 1280, height = 720;
	}
}
