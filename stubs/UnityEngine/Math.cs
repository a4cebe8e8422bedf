// Stand-in for Unity's engine (UnityEngine): it renders nothing, plays no sound and loads no scene.
// Here: the vector, matrix, colour and Mathf members that the scripts call.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Deg2Rad = PI / 180f;

		public static float Sqrt(float f) { return MathF.Sqrt(f); }
		public static float Exp(float power) { return MathF.Exp(power); }

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		public Vector3 normalized { get { return this * (1f / Magnitude(this)); } }

		public void Normalize() { this = normalized; }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Magnitude(Vector3 a) { return MathF.Sqrt(Dot(a, a)); }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		// Angle in degrees between the two directions, 0 to 180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			return MathF.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) / Mathf.Deg2Rad;
		}

		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Matrix4x4
	{
		// Element (row, column) of this matrix is element (row + 1, column + 1) of m_Value, so the
		// product below is the plain matrix product.
		System.Numerics.Matrix4x4 m_Value;

		Matrix4x4(System.Numerics.Matrix4x4 a_Value) { m_Value = a_Value; }

		public Matrix4x4 transpose { get { return new Matrix4x4(System.Numerics.Matrix4x4.Transpose(m_Value)); } }

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) { return new Matrix4x4(a.m_Value * b.m_Value); }

		// Projection for column vectors looking down -z, with depth from -1 at zNear to 1 at zFar.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / MathF.Tan(fov * Mathf.Deg2Rad / 2f);
			return new Matrix4x4(new System.Numerics.Matrix4x4(
				f / aspect, 0f, 0f, 0f,
				0f, f, 0f, 0f,
				0f, 0f, (zFar + zNear) / (zNear - zFar), 2f * zFar * zNear / (zNear - zFar),
				0f, 0f, -1f, 0f));
		}

		// Rows are the local axes, so a world point maps to its offset from origin along each.
		internal static Matrix4x4 WorldToLocal(Vector3 right, Vector3 up, Vector3 forward, Vector3 origin)
		{
			return new Matrix4x4(new System.Numerics.Matrix4x4(
				right.x, right.y, right.z, -Vector3.Dot(right, origin),
				up.x, up.y, up.z, -Vector3.Dot(up, origin),
				forward.x, forward.y, forward.z, -Vector3.Dot(forward, origin),
				0f, 0f, 0f, 1f));
		}
	}
}
