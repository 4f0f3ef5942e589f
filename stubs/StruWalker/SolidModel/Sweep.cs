// Replacement for a library that cannot be had: sweeping of the viewer's solid model
// (AC.Shared.Geometry.SolidModel.Sweep): a planar face pushed along a vector gives a prism.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AC.Shared.Geometry.SolidModel
{
    public static class Sweep
    {
        /// <summary>
        /// Sweeps the face (outer loop and holes; arc edges become polygons) along
        /// <paramref name="extrusion"/>. False, with a null solid, when the face has no usable
        /// loop, the extrusion is zero or lies in the face's plane.
        /// </summary>
        public static bool SweepFace(Face face, Vector3 extrusion, out BrepSolid solid)
        {
            solid = null;
            if (face == null || face.Loops.Count == 0)
            {
                return false;
            }
            var bottom = face.Loops.Select(SolidBuilder.LoopPolygon).ToList();
            if (bottom.Any(ring => ring.Count < 3))
            {
                return false;
            }
            Vector3 normal = SolidBuilder.PolygonNormal(bottom[0]);
            double normalLength = Math.Sqrt(normal.LengthSquared());
            double extrusionLength = Math.Sqrt(extrusion.LengthSquared());
            if (normalLength < 1e-12 || extrusionLength < 1e-9)
            {
                return false;
            }
            if (Math.Abs(normal % extrusion) < 1e-9 * normalLength * extrusionLength)
            {
                return false;
            }
            var top = bottom.Select(ring => ring.Select(point => point + extrusion).ToList()).ToList();
            solid = SolidBuilder.Loft(bottom, top, null);
            return true;
        }
    }
}
