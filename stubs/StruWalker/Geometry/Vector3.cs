// Replacement for a library that cannot be had: the viewer's 3D vector (AC.Shared.Geometry.Vector3).
// On this type `*` is the cross product and `%` the dot product.
using System;

namespace AC.Shared.Geometry
{
    public struct Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Vector3 Zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 XAxis
        {
            get { return new Vector3(1, 0, 0); }
        }

        public static Vector3 YAxis
        {
            get { return new Vector3(0, 1, 0); }
        }

        public static Vector3 ZAxis
        {
            get { return new Vector3(0, 0, 1); }
        }

        /// <summary>
        /// |v|².
        /// </summary>
        public double LengthSquared()
        {
            return X * X + Y * Y + Z * Z;
        }

        /// <summary>
        /// The unit vector in the same direction; the zero vector stays zero.
        /// </summary>
        public Vector3 GetNormalizedCopy()
        {
            double length = Math.Sqrt(LengthSquared());
            if (length == 0)
            {
                return this;
            }
            return new Vector3(X / length, Y / length, Z / length);
        }

        internal double Length()
        {
            return Math.Sqrt(LengthSquared());
        }

        /// <summary>
        /// Cross product.
        /// </summary>
        public static Vector3 operator *(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// Dot product.
        /// </summary>
        public static double operator %(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3 operator *(double s, Vector3 v)
        {
            return new Vector3(s * v.X, s * v.Y, s * v.Z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 operator -(Vector3 v)
        {
            return new Vector3(-v.X, -v.Y, -v.Z);
        }
    }
}
