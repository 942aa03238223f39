// Stand-in for Unity's Quaternion: real rotation math, as Unity computes it (left-handed, Euler order Z, X, Y)
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		const double Deg2Rad = Math.PI / 180.0;
		const double Rad2Deg = 180.0 / Math.PI;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Degrees: rotates around Z first, then X, then Y (q = Qy * Qx * Qz).
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Deg2Rad * 0.5;
			double hy = y * Deg2Rad * 0.5;
			double hz = z * Deg2Rad * 0.5;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// Degrees, each in [0, 360) (Unity lets values within 0.0057 degrees below 0 stay negative).
		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
			set { this = Euler(value.x, value.y, value.z); }
		}

		static Vector3 ToEuler(Quaternion q)
		{
			double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
			double n = qx * qx + qy * qy + qz * qz + qw * qw;
			if (n <= 0.0)
				return Vector3.zero;
			double s = 2.0 / n;
			// Rotation matrix R = Ry * Rx * Rz; only the elements needed are built.
			double m00 = 1.0 - s * (qy * qy + qz * qz);
			double m02 = s * (qx * qz + qw * qy);
			double m10 = s * (qx * qy + qw * qz);
			double m11 = 1.0 - s * (qx * qx + qz * qz);
			double m12 = s * (qy * qz - qw * qx);
			double m20 = s * (qx * qz - qw * qy);
			double m22 = 1.0 - s * (qx * qx + qy * qy);

			double ex, ey, ez;
			if (m12 < 0.999999 && m12 > -0.999999)
			{
				ex = Math.Asin(-m12);
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				// Looking straight up or down: roll is folded into yaw.
				ex = m12 <= -0.999999 ? Math.PI * 0.5 : -Math.PI * 0.5;
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}
			return new Vector3(MakePositive(ex * Rad2Deg), MakePositive(ey * Rad2Deg), MakePositive(ez * Rad2Deg));
		}

		static float MakePositive(double degrees)
		{
			const double negativeFlip = -0.0001 * Rad2Deg;
			const double positiveFlip = 360.0 + negativeFlip;
			if (degrees < negativeFlip)
				degrees += 360.0;
			else if (degrees > positiveFlip)
				degrees -= 360.0;
			return (float)degrees;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// Rotation whose Z axis points along forward and whose Y axis is as close to upwards as possible.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double fx = forward.x, fy = forward.y, fz = forward.z;
			double fm = Math.Sqrt(fx * fx + fy * fy + fz * fz);
			if (fm < 1e-5)
				return identity; // Unity logs "Look rotation viewing vector is zero"
			fx /= fm; fy /= fm; fz /= fm;

			// right = Cross(up, forward)
			double rx = upwards.y * fz - upwards.z * fy;
			double ry = upwards.z * fx - upwards.x * fz;
			double rz = upwards.x * fy - upwards.y * fx;
			double rm = Math.Sqrt(rx * rx + ry * ry + rz * rz);
			if (rm < 1e-5)
				return FromForwardTo(fx, fy, fz); // up is parallel to forward
			rx /= rm; ry /= rm; rz /= rm;

			// up = Cross(forward, right)
			double ux = fy * rz - fz * ry;
			double uy = fz * rx - fx * rz;
			double uz = fx * ry - fy * rx;

			return FromBasis(rx, ry, rz, ux, uy, uz, fx, fy, fz);
		}

		// Quaternion of the rotation matrix whose columns are the axes X=(r), Y=(u), Z=(f).
		static Quaternion FromBasis(double rx, double ry, double rz, double ux, double uy, double uz, double fx, double fy, double fz)
		{
			double m00 = rx, m01 = ux, m02 = fx;
			double m10 = ry, m11 = uy, m12 = fy;
			double m20 = rz, m21 = uz, m22 = fz;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		// Shortest rotation taking Vector3.forward to the unit vector (tx, ty, tz).
		static Quaternion FromForwardTo(double tx, double ty, double tz)
		{
			double d = tz; // Dot(forward, t)
			if (d < -0.999999)
				return new Quaternion(0f, 1f, 0f, 0f); // half turn around Y
			// Cross(forward, t) = (-ty, tx, 0)
			double qx = -ty, qy = tx, qz = 0.0, qw = 1.0 + d;
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		// Shortest rotation taking the direction fromDirection to toDirection.
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			double fx = fromDirection.x, fy = fromDirection.y, fz = fromDirection.z;
			double tx = toDirection.x, ty = toDirection.y, tz = toDirection.z;
			double fm = Math.Sqrt(fx * fx + fy * fy + fz * fz);
			double tm = Math.Sqrt(tx * tx + ty * ty + tz * tz);
			if (fm < 1e-6 || tm < 1e-6)
				return identity;
			fx /= fm; fy /= fm; fz /= fm;
			tx /= tm; ty /= tm; tz /= tm;
			double d = fx * tx + fy * ty + fz * tz;
			if (d < -0.999999)
			{
				// Opposite directions: half turn around any axis perpendicular to from.
				double px, py, pz;
				if (Math.Abs(fx) < 0.9)
				{
					px = 0.0; py = fz; pz = -fy; // Cross(from, (1,0,0))
				}
				else
				{
					px = -fz; py = 0.0; pz = fx; // Cross(from, (0,1,0))
				}
				double pm = Math.Sqrt(px * px + py * py + pz * pz);
				return new Quaternion((float)(px / pm), (float)(py / pm), (float)(pz / pm), 0f);
			}
			double qx = fy * tz - fz * ty;
			double qy = fz * tx - fx * tz;
			double qz = fx * ty - fy * tx;
			double qw = 1.0 + d;
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
			if (n <= 0f)
				return identity;
			float inv = 1f / n;
			return new Quaternion(-rotation.x * inv, -rotation.y * inv, -rotation.z * inv, rotation.w * inv);
		}

		// Clamped t, shortest way round, normalized result (as Unity's Lerp).
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			if (t < 0f)
				t = 0f;
			else if (t > 1f)
				t = 1f;
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b.x = -b.x; b.y = -b.y; b.z = -b.z; b.w = -b.w;
			}
			float rx = a.x + (b.x - a.x) * t;
			float ry = a.y + (b.y - a.y) * t;
			float rz = a.z + (b.z - a.z) * t;
			float rw = a.w + (b.w - a.w) * t;
			float n = (float)Math.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
			if (n < 1e-10f)
				return identity;
			return new Quaternion(rx / n, ry / n, rz / n, rw / n);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 res;
			res.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return res;
		}

		public bool Equals(Quaternion other)
		{
			return x == other.x && y == other.y && z == other.z && w == other.w;
		}

		public override bool Equals(object other)
		{
			return other is Quaternion && Equals((Quaternion)other);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
		}
	}
}
