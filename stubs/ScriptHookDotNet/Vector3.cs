// Stand-in for ScriptHookDotNet and GTA IV: the game's 3D vector, with only what the mod's scripts use.
using System;

namespace GTA
{
	public struct Vector3
	{
		private static Random random = new Random();

		public static readonly Vector3 WorldUp = new Vector3(0.0f, 0.0f, 1.0f);

		public float X;

		public float Y;

		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static Vector3 operator *(Vector3 a, float f)
		{
			return new Vector3(a.X * f, a.Y * f, a.Z * f);
		}

		public float DistanceTo(Vector3 other)
		{
			Vector3 d = this - other;

			return (float)Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z);
		}

		// A random point within radius of this one, on the ground plane.
		public Vector3 Around(float radius)
		{
			double angle = random.NextDouble() * 2.0 * Math.PI;
			float distance = (float)(Math.Sqrt(random.NextDouble()) * radius);

			return new Vector3(X + distance * (float)Math.Cos(angle), Y + distance * (float)Math.Sin(angle), Z);
		}

		// A random unit vector.
		public static Vector3 RandomXYZ()
		{
			double z = random.NextDouble() * 2.0 - 1.0;
			double angle = random.NextDouble() * 2.0 * Math.PI;
			double r = Math.Sqrt(1.0 - z * z);

			return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
		}
	}
}
