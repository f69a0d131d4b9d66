// Stand-in for Unity's value types (vectors, rects, bounds, colours, Mathf) and the attributes the game's files use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		/// <summary>
		/// Exact comparison; Unity's Vector2 and Vector3 == count vectors within a tiny distance of
		/// each other as equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public override bool Equals(object o) => o is Vector2 v && v == this;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		/// <summary>
		/// Prints floats in full; Unity's ToString rounds to a fixed count of decimals.
		/// </summary>
		public override string ToString() => "(" + x + ", " + y + ")";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && v == this;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) {}
		public Vector2 min => new Vector2(x, y);
		public Vector2 max => new Vector2(x + width, y + height);
		public Vector2 size => new Vector2(width, height);
		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size / 2;
		public Vector3 max => center + size / 2;
		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
			center = (lo + hi) / 2;
			size = hi - lo;
		}
		public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.size == b.size;
		public static bool operator !=(Bounds a, Bounds b) => !(a == b);
		public override bool Equals(object o) => o is Bounds b && b == this;
		public override int GetHashCode() => HashCode.Combine(center, size);
	}

	/// <summary>Only translations: the stand-in's transforms neither rotate nor scale space.</summary>
	public struct Matrix4x4
	{
		public Vector3 offset;
		public Vector3 MultiplyPoint3x4(Vector3 p) => p + offset;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
		public static Color white => new Color(1, 1, 1);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Min(float a, float b) => Math.Min(a, b);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Abs(float f) => Math.Abs(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Clamp01(float f) => f < 0 ? 0 : f > 1 ? 1 : f;
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);

		/// <summary>Critically damped spring towards target, reaching it in about smoothTime.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			// Unity's SmoothDamp also takes a maxSpeed that limits the change; this one has none,
			// and always steps by the fixed Time.deltaTime.
			smoothTime = Math.Max(0.0001f, smoothTime);
			float dt = Time.deltaTime, omega = 2f / smoothTime, x = omega * dt;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if ((target - current > 0) == (output > target))
			{
				output = target;
				currentVelocity = (output - target) / dt;
			}
			return output;
		}
	}

	public enum KeyCode { Escape }
	/// <summary>
	/// Three of Unity's nine TextAnchor values, so their numbers differ from Unity's.
	/// </summary>
	public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }

	public class SerializeField : Attribute {}
	public class HideInInspector : Attribute {}
	public class SelectionBaseAttribute : Attribute {}
	public class ExecuteInEditMode : Attribute {}
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu, int order = 0) {} }
	public class RequireComponent : Attribute { public RequireComponent(Type type) {} }
}

namespace UnityEngine.Serialization
{
	public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string name) {} }
}
