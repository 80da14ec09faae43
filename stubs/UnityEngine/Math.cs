// stand-in for unity's math: vectors, quaternions in unity's euler order, mathf and random
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float _x, float _y) { x = _x; y = _y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
		public static Vector3 operator -(Vector3 _a, Vector3 _b) => _a + -_b;
		public static Vector3 operator -(Vector3 _a) => _a * -1;
		public static Vector3 operator *(Vector3 _a, float _f) => new Vector3(_a.x * _f, _a.y * _f, _a.z * _f);
		public static Vector3 operator *(float _f, Vector3 _a) => _a * _f;
		public static bool operator ==(Vector3 _a, Vector3 _b) => (_a - _b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 _a, Vector3 _b) => !(_a == _b);
		public static float Dot(Vector3 _a, Vector3 _b) => _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;
		public static Vector3 Cross(Vector3 _a, Vector3 _b) => new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
		public static float Distance(Vector3 _a, Vector3 _b) => (_a - _b).magnitude;
		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) => _a + (_b - _a) * Mathf.Clamp(_t, 0, 1);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		private static Quaternion AngleAxis(float _degrees, Vector3 _axis) {
			float half = _degrees * Mathf.Deg2Rad / 2;
			Vector3 v = _axis * MathF.Sin(half);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}

		// z first, then x, then y
		public static Quaternion Euler(float _x, float _y, float _z) => AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
		public static Quaternion Euler(Vector3 _angles) => Euler(_angles.x, _angles.y, _angles.z);
		public static Quaternion Inverse(Quaternion _q) => new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);

		public static Quaternion operator *(Quaternion _a, Quaternion _b) => new Quaternion(
			_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
			_a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
			_a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
			_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);

		public static Vector3 operator *(Quaternion _q, Vector3 _v) {
			Vector3 u = new Vector3(_q.x, _q.y, _q.z);
			Vector3 t = Vector3.Cross(u, _v) * 2;
			return _v + t * _q.w + Vector3.Cross(u, t);
		}

		private static Quaternion Normalize(Quaternion _q) {
			float m = MathF.Sqrt(_q.x * _q.x + _q.y * _q.y + _q.z * _q.z + _q.w * _q.w);
			return new Quaternion(_q.x / m, _q.y / m, _q.z / m, _q.w / m);
		}

		public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t) {
			_t = Mathf.Clamp(_t, 0, 1);
			// the shorter way round
			float s = _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w < 0 ? -_t : _t;
			return Normalize(new Quaternion(_a.x * (1 - _t) + _b.x * s, _a.y * (1 - _t) + _b.y * s, _a.z * (1 - _t) + _b.z * s, _a.w * (1 - _t) + _b.w * s));
		}

		public static Quaternion FromToRotation(Vector3 _from, Vector3 _to) {
			Vector3 axis = Vector3.Cross(_from, _to);
			return Normalize(new Quaternion(axis.x, axis.y, axis.z, _from.magnitude * _to.magnitude + Vector3.Dot(_from, _to)));
		}

		public Vector3 eulerAngles => new Vector3(
			Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

		private static float Degrees(float _radians) => (_radians * Mathf.Rad2Deg + 360) % 360;
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
	}

	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Clamp(float _value, float _min, float _max) => Math.Clamp(_value, _min, _max);
		public static float Lerp(float _a, float _b, float _t) => _a + (_b - _a) * Clamp(_t, 0, 1);
		public static float Cos(float _f) => MathF.Cos(_f);
	}

	public static class Random {
		private static System.Random random = new System.Random();
		/// <summary>
		/// Here _max is reached only if the cast to float rounds NextDouble up to 1, whereas
		/// Unity's float Range includes both ends.
		/// </summary>
		public static float Range(float _min, float _max) => _min + (float)random.NextDouble() * (_max - _min);
		public static int Range(int _min, int _max) => random.Next(_min, _max);
	}

}
