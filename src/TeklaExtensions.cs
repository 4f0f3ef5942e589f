/*
 * Geometry helpers for Tekla vectors: the unit normal of a coordinate system's XY plane,
 * point-to-vector conversion, and vector length from components.
 */
using System;
using Tekla.Structures.Geometry3d;

namespace BIMReview
{
    static class TeklaExtensions
    {
        internal static Vector AxisZ(this CoordinateSystem coords)
        {
            return coords.AxisX.Cross(coords.AxisY).GetNormal();
        }

        internal static Vector ToVector(this Point point)
        {
            return new Vector(point);
        }

        /// <summary>
        /// Skips the square root, which is enough for comparing lengths; vector (3,4,0) gives 25
        /// here and 5 from Length.
        /// </summary>
        internal static double LengthSquared(this Vector vector)
        {
            return vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
        }

        internal static double Length(this Vector vector)
        {
            return Math.Sqrt((vector.X * vector.X) + (vector.Y * vector.Y) + (vector.Z * vector.Z));
        }
    }
}
