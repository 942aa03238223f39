// Stand-in for Unity's Random: a seedable xorshift128 generator with Unity's Range rules
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;

		static Random()
		{
			// Unity picks a new seed every run until InitState is called.
			InitState(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
		}

		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// In [0, 1], both ends included.
		static float NextFloat()
		{
			return (NextUInt() & 0x7FFFFFu) * (1f / 8388607f);
		}

		// In [min, max], both ends included.
		public static float Range(float min, float max)
		{
			float t = NextFloat();
			return min + (max - min) * t;
		}

		// In [min, max): max is excluded; min when they are equal; (max, min] when max < min.
		public static int Range(int min, int max)
		{
			if (min < max)
				return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
			if (min > max)
				return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
			return min;
		}

		// A uniformly distributed point on the sphere of radius 1.
		public static Vector3 onUnitSphere
		{
			get
			{
				double z = 2.0 * NextFloat() - 1.0;
				double phi = 2.0 * Math.PI * NextFloat();
				double r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
				return new Vector3((float)(r * Math.Cos(phi)), (float)(r * Math.Sin(phi)), (float)z);
			}
		}

		// A uniformly distributed point inside the ball of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 dir = onUnitSphere;
				float radius = (float)Math.Pow(NextFloat(), 1.0 / 3.0);
				return dir * radius;
			}
		}
	}
}
