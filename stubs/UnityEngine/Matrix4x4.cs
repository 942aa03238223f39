// Stand-in for Unity's Matrix4x4: real 4x4 transform matrices (row, column), as Unity computes them
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
				return m;
			}
		}

		// Translation, then rotation, then scale: TRS(p, q, s) * v == p + q * Scale(s, v).
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
			float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			Matrix4x4 m;
			m.m00 = (1f - (yy + zz)) * s.x; m.m01 = (xy - wz) * s.y; m.m02 = (xz + wy) * s.z; m.m03 = pos.x;
			m.m10 = (xy + wz) * s.x; m.m11 = (1f - (xx + zz)) * s.y; m.m12 = (yz - wx) * s.z; m.m13 = pos.y;
			m.m20 = (xz - wy) * s.x; m.m21 = (yz + wx) * s.y; m.m22 = (1f - (xx + yy)) * s.z; m.m23 = pos.z;
			m.m30 = 0f; m.m31 = 0f; m.m32 = 0f; m.m33 = 1f;
			return m;
		}

		// The inverse matrix; all zeros when the matrix is singular.
		public Matrix4x4 inverse
		{
			get
			{
				double a00 = m00, a01 = m01, a02 = m02, a03 = m03;
				double a10 = m10, a11 = m11, a12 = m12, a13 = m13;
				double a20 = m20, a21 = m21, a22 = m22, a23 = m23;
				double a30 = m30, a31 = m31, a32 = m32, a33 = m33;

				double b00 = a00 * a11 - a01 * a10;
				double b01 = a00 * a12 - a02 * a10;
				double b02 = a00 * a13 - a03 * a10;
				double b03 = a01 * a12 - a02 * a11;
				double b04 = a01 * a13 - a03 * a11;
				double b05 = a02 * a13 - a03 * a12;
				double b06 = a20 * a31 - a21 * a30;
				double b07 = a20 * a32 - a22 * a30;
				double b08 = a20 * a33 - a23 * a30;
				double b09 = a21 * a32 - a22 * a31;
				double b10 = a21 * a33 - a23 * a31;
				double b11 = a22 * a33 - a23 * a32;

				double det = b00 * b11 - b01 * b10 + b02 * b09 + b03 * b08 - b04 * b07 + b05 * b06;
				if (Math.Abs(det) < 1e-30)
					return new Matrix4x4();
				double inv = 1.0 / det;

				Matrix4x4 r;
				r.m00 = (float)((a11 * b11 - a12 * b10 + a13 * b09) * inv);
				r.m01 = (float)((a02 * b10 - a01 * b11 - a03 * b09) * inv);
				r.m02 = (float)((a31 * b05 - a32 * b04 + a33 * b03) * inv);
				r.m03 = (float)((a22 * b04 - a21 * b05 - a23 * b03) * inv);
				r.m10 = (float)((a12 * b08 - a10 * b11 - a13 * b07) * inv);
				r.m11 = (float)((a00 * b11 - a02 * b08 + a03 * b07) * inv);
				r.m12 = (float)((a32 * b02 - a30 * b05 - a33 * b01) * inv);
				r.m13 = (float)((a20 * b05 - a22 * b02 + a23 * b01) * inv);
				r.m20 = (float)((a10 * b10 - a11 * b08 + a13 * b06) * inv);
				r.m21 = (float)((a01 * b08 - a00 * b10 - a03 * b06) * inv);
				r.m22 = (float)((a30 * b04 - a31 * b02 + a33 * b00) * inv);
				r.m23 = (float)((a21 * b02 - a20 * b04 - a23 * b00) * inv);
				r.m30 = (float)((a11 * b07 - a10 * b09 - a12 * b06) * inv);
				r.m31 = (float)((a00 * b09 - a01 * b07 + a02 * b06) * inv);
				r.m32 = (float)((a31 * b01 - a30 * b03 - a32 * b00) * inv);
				r.m33 = (float)((a20 * b03 - a21 * b01 + a22 * b00) * inv);
				return r;
			}
		}

		// Affine transform of a point (ignores the bottom row).
		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return new Vector3(
				m00 * point.x + m01 * point.y + m02 * point.z + m03,
				m10 * point.x + m11 * point.y + m12 * point.z + m13,
				m20 * point.x + m21 * point.y + m22 * point.z + m23);
		}

		// Transforms a direction (no translation).
		public Vector3 MultiplyVector(Vector3 vector)
		{
			return new Vector3(
				m00 * vector.x + m01 * vector.y + m02 * vector.z,
				m10 * vector.x + m11 * vector.y + m12 * vector.z,
				m20 * vector.x + m21 * vector.y + m22 * vector.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 r;
			r.m00 = lhs.m00 * rhs.m00 + lhs.m01 * rhs.m10 + lhs.m02 * rhs.m20 + lhs.m03 * rhs.m30;
			r.m01 = lhs.m00 * rhs.m01 + lhs.m01 * rhs.m11 + lhs.m02 * rhs.m21 + lhs.m03 * rhs.m31;
			r.m02 = lhs.m00 * rhs.m02 + lhs.m01 * rhs.m12 + lhs.m02 * rhs.m22 + lhs.m03 * rhs.m32;
			r.m03 = lhs.m00 * rhs.m03 + lhs.m01 * rhs.m13 + lhs.m02 * rhs.m23 + lhs.m03 * rhs.m33;
			r.m10 = lhs.m10 * rhs.m00 + lhs.m11 * rhs.m10 + lhs.m12 * rhs.m20 + lhs.m13 * rhs.m30;
			r.m11 = lhs.m10 * rhs.m01 + lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31;
			r.m12 = lhs.m10 * rhs.m02 + lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32;
			r.m13 = lhs.m10 * rhs.m03 + lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33;
			r.m20 = lhs.m20 * rhs.m00 + lhs.m21 * rhs.m10 + lhs.m22 * rhs.m20 + lhs.m23 * rhs.m30;
			r.m21 = lhs.m20 * rhs.m01 + lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31;
			r.m22 = lhs.m20 * rhs.m02 + lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32;
			r.m23 = lhs.m20 * rhs.m03 + lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33;
			r.m30 = lhs.m30 * rhs.m00 + lhs.m31 * rhs.m10 + lhs.m32 * rhs.m20 + lhs.m33 * rhs.m30;
			r.m31 = lhs.m30 * rhs.m01 + lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31;
			r.m32 = lhs.m30 * rhs.m02 + lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32;
			r.m33 = lhs.m30 * rhs.m03 + lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33;
			return r;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}
}
