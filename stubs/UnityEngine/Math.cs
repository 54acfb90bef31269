// Unity engine stand-in: vectors, rectangles, colours, matrices and Mathf, with the real arithmetic
// of what the scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float yMin
        {
            get { return y; }
        }

        public float xMax
        {
            get { return x + width; }
        }

        public float yMax
        {
            get { return y + height; }
        }

        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
        }

        public bool Contains(Vector3 point)
        {
            return point.x >= x && point.x < xMax && point.y >= y && point.y < yMax;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity
        {
            get { return new Quaternion { w = 1f }; }
        }
    }

    /// <summary>A 4 x 4 matrix, row by row; the default value is all zeros, as Unity's.</summary>
    public struct Matrix4x4
    {
        float[] m;

        public float this[int row, int column]
        {
            // Indices are not range-checked: the default matrix reads 0 for any pair, and a filled
            // matrix reads element row * 4 + column, so [0, 5] gives the element at index 5,
            // whereas Unity throws for a row or column outside 0 to 3.
            get { return m == null ? 0f : m[row * 4 + column]; }
        }

        public static Matrix4x4 identity
        {
            get { return new Matrix4x4 { m = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 } }; }
        }

        /// <summary>Scales by s, then rotates by q, then moves by pos.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z, wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            return new Matrix4x4
            {
                m = new float[]
                {
                    (1 - 2 * (yy + zz)) * s.x, 2 * (xy - wz) * s.y, 2 * (xz + wy) * s.z, pos.x,
                    2 * (xy + wz) * s.x, (1 - 2 * (xx + zz)) * s.y, 2 * (yz - wx) * s.z, pos.y,
                    2 * (xz - wy) * s.x, 2 * (yz + wx) * s.y, (1 - 2 * (xx + yy)) * s.z, pos.z,
                    0, 0, 0, 1
                }
            };
        }

        /// <summary>Gauss-Jordan elimination; a singular matrix gives zeros, as Unity's does.</summary>
        public static Matrix4x4 Inverse(Matrix4x4 matrix)
        {
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                    a[r, c] = matrix[r, c];
                a[r, r + 4] = 1;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        pivot = r;
                }
                if (Math.Abs(a[pivot, col]) < 1e-12)
                    return new Matrix4x4 { m = new float[16] };
                for (int c = 0; c < 8; c++)
                {
                    double swap = a[col, c];
                    a[col, c] = a[pivot, c];
                    a[pivot, c] = swap;
                }
                double scale = a[col, col];
                for (int c = 0; c < 8; c++)
                    a[col, c] /= scale;
                for (int r = 0; r < 4; r++)
                {
                    double factor = a[r, col];
                    if (r == col || factor == 0)
                        continue;
                    for (int c = 0; c < 8; c++)
                        a[r, c] -= factor * a[col, c];
                }
            }
            float[] inverse = new float[16];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                    inverse[r * 4 + c] = (float)a[r, c + 4];
            }
            return new Matrix4x4 { m = inverse };
        }

        public Vector3 MultiplyPoint(Vector3 v)
        {
            float w = this[3, 0] * v.x + this[3, 1] * v.y + this[3, 2] * v.z + this[3, 3];
            return new Vector3(
                (this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z + this[0, 3]) / w,
                (this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z + this[1, 3]) / w,
                (this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z + this[2, 3]) / w);
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Max(1E-06f * Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
        }
    }
}
