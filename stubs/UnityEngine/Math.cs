// Stand-in for the Unity engine's maths types (UnityEngine), on System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
	public float x, y, z;

	public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 up => new Vector3(0, 1, 0);
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step) => Distance(from, to) <= step ? to : from + (to - from).normalized * step;
}

public struct Quaternion
{
	const float DEG = (float)(Math.PI / 180);
	N.Quaternion _q;

	Quaternion(N.Quaternion q) => _q = q;

	public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
	// Unity's order: about Z, then X, then Y.
	public static Quaternion Euler(Vector3 e) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * DEG, e.x * DEG, e.z * DEG));
	public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r._q));
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a._q * b._q);

	public static Vector3 operator *(Quaternion r, Vector3 point)
	{
		N.Vector3 v = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), r._q);
		return new Vector3(v.X, v.Y, v.Z);
	}

	public Vector3 eulerAngles
	{
		get
		{
			N.Quaternion q = _q;
			return new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1))),
				Degrees(Math.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y))),
				Degrees(Math.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z))));
		}
	}

	static float Degrees(double radians) => (float)((radians / DEG % 360 + 360) % 360);
}

public struct Color
{
	public float r, g, b, a;

	public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

	public static Color red => new Color(1, 0, 0);
	public static Color yellow => new Color(1, 0.92f, 0.016f);

	public static Color Lerp(Color from, Color to, float t) => new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t),
		Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
}

public static class Mathf
{
	public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float MoveTowards(float current, float target, float maxDelta) => Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
	/// <summary>
	/// For a negative t, the C# remainder keeps its sign, so the result can fall outside 0 to
	/// length; Unity wraps t into the positive range first.
	/// </summary>
	public static float PingPong(float t, float length) => length - Math.Abs(t % (length * 2) - length);
}

public static class Random
{
	static System.Random _random = new();

	public static int seed { set => _random = new System.Random(value); }
	/// <summary>
	/// The top is never returned here because NextDouble stays below 1, whereas Unity's float Range
	/// can return max.
	/// </summary>
	public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
	public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
}
