// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Matrix4x4, a 4x4 float matrix (column vectors,
// m<row><column>) with real maths.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 4x4 float matrix whose fields are laid out column by column. The two indexers turn (row,
	/// column) into the column-major index row + column * 4, and GetColumn, the matrix product and
	/// the inverse all read and write through them.
	/// </summary>
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
			m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
			m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
			m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
		}

		public static Matrix4x4 identity => new Matrix4x4(
			new Vector4(1f, 0f, 0f, 0f), new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, 1f, 0f), new Vector4(0f, 0f, 0f, 1f));
		public static Matrix4x4 zero => default;

		/// <summary>Element by row and column.</summary>
		public float this[int row, int column]
		{
			get => this[row + column * 4];
			set => this[row + column * 4] = value;
		}

		/// <summary>Element by column-major index (0..15).</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public Vector4 GetColumn(int index) => new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);

		/// <summary>Translation, then rotation, then scale, applied to a point read right to left (T * R * S).</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * Vector3.right * s.x, u = q * Vector3.up * s.y, f = q * Vector3.forward * s.z;
			return new Matrix4x4(new Vector4(r.x, r.y, r.z, 0f), new Vector4(u.x, u.y, u.z, 0f),
				new Vector4(f.x, f.y, f.z, 0f), new Vector4(pos.x, pos.y, pos.z, 1f));
		}

		/// <summary>The rotation part (the scale is divided out of the first three columns).</summary>
		public Quaternion rotation
		{
			get
			{
				Vector3 r = new Vector3(m00, m10, m20).normalized;
				Vector3 u = new Vector3(m01, m11, m21).normalized;
				Vector3 f = new Vector3(m02, m12, m22).normalized;
				return Quaternion.FromAxes(r, u, f);
			}
		}

		public Vector3 lossyScale => new Vector3(new Vector3(m00, m10, m20).magnitude, new Vector3(m01, m11, m21).magnitude, new Vector3(m02, m12, m22).magnitude);

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			w = 1f / w;
			return new Vector3(
				(m00 * p.x + m01 * p.y + m02 * p.z + m03) * w,
				(m10 * p.x + m11 * p.y + m12 * p.z + m13) * w,
				(m20 * p.x + m21 * p.y + m22 * p.z + m23) * w);
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			m00 * p.x + m01 * p.y + m02 * p.z + m03,
			m10 * p.x + m11 * p.y + m12 * p.z + m13,
			m20 * p.x + m21 * p.y + m22 * p.z + m23);

		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			m00 * v.x + m01 * v.y + m02 * v.z,
			m10 * v.x + m11 * v.y + m12 * v.z,
			m20 * v.x + m21 * v.y + m22 * v.z);

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var res = new Matrix4x4();
			for (int row = 0; row < 4; row++)
				for (int col = 0; col < 4; col++)
					res[row, col] = a[row, 0] * b[0, col] + a[row, 1] * b[1, col] + a[row, 2] * b[2, col] + a[row, 3] * b[3, col];
			return res;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
			m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
			m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
			m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
			m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);

		/// <summary>The general inverse (Gauss-Jordan with partial pivoting); a singular matrix gives the zero matrix, as Unity does.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				var a = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
					a[r, 4 + r] = 1.0;
				}
				for (int col = 0; col < 4; col++)
				{
					int pivot = col;
					for (int r = col + 1; r < 4; r++)
						if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
					if (Math.Abs(a[pivot, col]) < 1e-12) return zero;
					if (pivot != col)
						for (int c = 0; c < 8; c++) { double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t; }
					double d = a[col, col];
					for (int c = 0; c < 8; c++) a[col, c] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == col || a[r, col] == 0.0) continue;
						double f = a[r, col];
						for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
					}
				}
				var res = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++) res[r, c] = (float)a[r, 4 + c];
				return res;
			}
		}

		/// <summary>
		/// This stub's == calls Equals, so it matches only when every column is equal. In Unity, ==
		/// compares the columns with Vector4's ==, which lets nearly equal values through.
		/// </summary>
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);
		public bool Equals(Matrix4x4 o) => GetColumn(0).Equals(o.GetColumn(0)) && GetColumn(1).Equals(o.GetColumn(1))
			&& GetColumn(2).Equals(o.GetColumn(2)) && GetColumn(3).Equals(o.GetColumn(3));
		public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);
		public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));
		public override string ToString() =>
			$"{m00:F5}\t{m01:F5}\t{m02:F5}\t{m03:F5}\n{m10:F5}\t{m11:F5}\t{m12:F5}\t{m13:F5}\n{m20:F5}\t{m21:F5}\t{m22:F5}\t{m23:F5}\n{m30:F5}\t{m31:F5}\t{m32:F5}\t{m33:F5}\n";
	}
}
