// Replacement for a library that cannot be had: an affine transform of the viewer's geometry
// (AC.Shared.Geometry.Matrix4): a linear part (Matrix3) followed by a translation.
using System;

namespace AC.Shared.Geometry
{
    public struct Matrix4
    {
        private readonly Matrix3 mLinear;
        private readonly Vector3 mTranslation;

        internal Matrix4(Matrix3 linear, Vector3 translation)
        {
            mLinear = linear;
            mTranslation = translation;
        }

        /// <summary>
        /// The map from the coordinate system's local frame to global: a local point p goes to
        /// origin + p.X·axisX + p.Y·axisY + p.Z·axisZ.
        /// </summary>
        public Matrix4(CoordinateSystem coords)
        {
            if (coords == null)
            {
                throw new ArgumentNullException("coords");
            }
            mLinear = Matrix3.FromColumns(coords.AxisX, coords.AxisY, coords.AxisZ);
            mTranslation = coords.Origin;
        }

        public static Matrix4 Identity
        {
            get { return new Matrix4(Matrix3.Identity, Vector3.Zero); }
        }

        /// <summary>
        /// The rotational (linear) part, which transforms directions.
        /// </summary>
        public Matrix3 Matrix3
        {
            get { return mLinear; }
        }

        internal Vector3 Translation
        {
            get { return mTranslation; }
        }

        /// <summary>
        /// The inverse transform; false (and the identity) when the linear part is singular.
        /// </summary>
        public bool GetInverseAffine(out Matrix4 inverse)
        {
            Matrix3 linearInverse;
            if (!mLinear.TryInvert(out linearInverse))
            {
                inverse = Identity;
                return false;
            }
            inverse = new Matrix4(linearInverse, -(linearInverse * mTranslation));
            return true;
        }

        /// <summary>
        /// Transforms a point.
        /// </summary>
        public static Vector3 operator *(Matrix4 m, Vector3 point)
        {
            return m.mLinear * point + m.mTranslation;
        }
    }
}
