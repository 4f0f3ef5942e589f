// Replacement for a library that cannot be had: ready-made faces and solids of the viewer's solid
// model (AC.Shared.Geometry.SolidModel.Construct). Circles are 24-sided polygons.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AC.Shared.Geometry.SolidModel
{
    public static class Construct
    {
        /// <summary>
        /// A circle of the radius about origin in the plane of axisX and axisY.
        /// </summary>
        public static bool MakeCircleFace(double radius, Vector3 origin, Vector3 axisX, Vector3 axisY, out Face face)
        {
            face = null;
            Vector3 x, y, z;
            if (!(radius > 0) || !SolidBuilder.MakeFrame(axisX, axisY, out x, out y, out z))
            {
                return false;
            }
            face = SolidBuilder.MakeFace(new List<List<Vector3>> { SolidBuilder.CirclePoints(origin, x, y, radius) });
            return true;
        }

        /// <summary>
        /// A ring: an outer circle with an inner circle as a hole.
        /// </summary>
        public static bool MakeCircleHollowFace(double outerRadius, double innerRadius, Vector3 origin, Vector3 axisX, Vector3 axisY, out Face face)
        {
            face = null;
            Vector3 x, y, z;
            if (!(innerRadius > 0) || !(outerRadius > innerRadius) || !SolidBuilder.MakeFrame(axisX, axisY, out x, out y, out z))
            {
                return false;
            }
            var outer = SolidBuilder.CirclePoints(origin, x, y, outerRadius);
            var inner = SolidBuilder.CirclePoints(origin, x, y, innerRadius);
            inner.Reverse();
            face = SolidBuilder.MakeFace(new List<List<Vector3>> { outer, inner });
            return true;
        }

        /// <summary>
        /// A face bounded by the polygon through the vertices, in their order.
        /// </summary>
        public static bool MakePolygonFace(Vector3[] vertices, out Face face)
        {
            face = null;
            if (vertices == null)
            {
                return false;
            }
            var points = SolidBuilder.RemoveRepeats(vertices.ToList());
            if (points.Count < 3 || SolidBuilder.PolygonNormal(points).LengthSquared() < 1e-18)
            {
                return false;
            }
            face = SolidBuilder.MakeFace(new List<List<Vector3>> { points });
            return true;
        }

        /// <summary>
        /// A cone (frustum) from radius1 at origin to radius2 at origin + height·Z, where
        /// Z = axisX × axisY; a radius of 0 gives a pointed cone.
        /// </summary>
        public static bool MakeConeSolid(Vector3 origin, Vector3 axisX, Vector3 axisY, double radius1, double radius2, double height, out BrepSolid solid)
        {
            solid = null;
            Vector3 x, y, z;
            if (!SolidBuilder.MakeFrame(axisX, axisY, out x, out y, out z))
            {
                return false;
            }
            solid = MakeCone(origin, x, y, z, radius1, radius2, height);
            return solid != null;
        }

        /// <summary>
        /// A countersunk bolt along −Z (Z = axisX × axisY) from origin: a 90° cone head from the
        /// head diameter down to the bolt diameter, then the shaft, over the whole length.
        /// </summary>
        public static bool MakeCSKBoltSolid(Vector3 origin, Vector3 axisX, Vector3 axisY, double boltDiameter, double headDiameter, double length, out BrepSolid solid)
        {
            solid = null;
            Vector3 x, y, z;
            if (!(boltDiameter > 0) || !(length > 0) || headDiameter < boltDiameter || !SolidBuilder.MakeFrame(axisX, axisY, out x, out y, out z))
            {
                return false;
            }
            double headRadius = 0.5 * headDiameter;
            double boltRadius = 0.5 * boltDiameter;
            double headHeight = Math.Min(headRadius - boltRadius, length);
            var bolt = new BrepSolid();
            if (headHeight > 0)
            {
                bolt.MoveLumps(MakeCone(origin, x, y, z, headRadius, headRadius - headHeight, -headHeight));
            }
            if (length > headHeight)
            {
                Vector3 shaftTop = origin - headHeight * z;
                var ring = SolidBuilder.CirclePoints(shaftTop, x, y, boltRadius);
                var bottom = new List<List<Vector3>> { ring };
                var top = new List<List<Vector3>> { ring.Select(point => point - (length - headHeight) * z).ToList() };
                bolt.MoveLumps(SolidBuilder.Loft(bottom, top, null));
            }
            solid = bolt;
            return true;
        }

        private static BrepSolid MakeCone(Vector3 origin, Vector3 x, Vector3 y, Vector3 z, double radius1, double radius2, double height)
        {
            if (radius1 < 0 || radius2 < 0 || !(radius1 + radius2 > 0) || height == 0 || double.IsNaN(height))
            {
                return null;
            }
            Vector3 end = origin + height * z;
            if (radius1 == 0)
            {
                var ring = new List<List<Vector3>> { SolidBuilder.CirclePoints(end, x, y, radius2) };
                return SolidBuilder.Loft(ring, null, origin);
            }
            var bottom = new List<List<Vector3>> { SolidBuilder.CirclePoints(origin, x, y, radius1) };
            if (radius2 == 0)
            {
                return SolidBuilder.Loft(bottom, null, end);
            }
            var top = new List<List<Vector3>> { SolidBuilder.CirclePoints(end, x, y, radius2) };
            return SolidBuilder.Loft(bottom, top, null);
        }
    }
}
