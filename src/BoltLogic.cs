/*
 * Builds solids for bolt parts (shaft, washer, hex nut, countersunk bolt and cup head) in a given
 * coordinate system. Most are made by creating a face in the XY plane at the origin and sweeping
 * it along the Z axis. The sweep-based methods return null when the face cannot be built, so
 * callers must check the result.
 */
using System;
using AC.Shared.Geometry;
using AC.Shared.Geometry.SolidModel;

namespace BIMReview
{
    internal class BoltLogic
    {
        #region Constructors
        internal BoltLogic()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// The shaft is swept along negative Z, so it extends from the origin backwards by
        /// boltLength, while washers and nuts are swept along positive Z.
        /// </summary>
        internal BrepSolid CreateBoltShaft(CoordinateSystem coords, double boltDiameter, double boltLength)
        {
            var boltSolid = default(BrepSolid);
            var borderFace = default(Face);
            if (Construct.MakeCircleFace(0.5 * boltDiameter, coords.Origin, coords.AxisX, coords.AxisY, out borderFace))
            {
                Sweep.SweepFace(borderFace, (-boltLength) * coords.AxisZ, out boltSolid);
            }
            return boltSolid;
        }

        internal BrepSolid CreateWasher(CoordinateSystem coords, double washerThickness, double outerDiameter, double innerDiameter)
        {
            var washerSolid = default(BrepSolid);
            var borderFace = default(Face);
            // Builds a ring between the outer and inner radii, giving a hollow washer.
            if (Construct.MakeCircleHollowFace(0.5 * outerDiameter, 0.5 * innerDiameter, coords.Origin, coords.AxisX, coords.AxisY, out borderFace))
            {
                Sweep.SweepFace(borderFace, washerThickness * coords.AxisZ, out washerSolid);
            }
            return washerSolid;
        }

        internal BrepSolid CreateHexNut(CoordinateSystem coords, double height, double spanSize)
        {
            var nutSolid = default(BrepSolid);
            // Converts across-flats size to corner radius: a span of 30 gives 15 / 0.866 = 17.32.
            // The six vertices at 60° steps start on AxisX, so the span is measured along AxisY.
            var circumscribedCircleRadius = 0.5 * spanSize / Math.Sin(Math.PI / 3.0);
            var borderVertices = new Vector3[6];
            for (int i = 0; i < 6; i++)
            {
                var angle = Math.PI * i / 3.0;
                borderVertices[i] = coords.Origin + circumscribedCircleRadius * (Math.Cos(angle) * coords.AxisX + Math.Sin(angle) * coords.AxisY);
            }
            var borderFace = default(Face);
            if (Construct.MakePolygonFace(borderVertices, out borderFace))
            {
                Sweep.SweepFace(borderFace, height * coords.AxisZ, out nutSolid);
            }
            return nutSolid;
        }

        internal BrepSolid CreateCSKBolt(CoordinateSystem coords, double boltDiameter, double headDiameter, double length)
        {
            var boltSolid = default(BrepSolid);
            Construct.MakeCSKBoltSolid(coords.Origin, coords.AxisX, coords.AxisY, boltDiameter, headDiameter, length, out boltSolid);
            return boltSolid;
        }

        internal BrepSolid CreateCupHead(CoordinateSystem coords, double headHeight, double headDiameter)
        {
            var headSolid = default(BrepSolid);
            // Passes 0.5 and 0.2 times the head diameter as the two cone radii; a 40 mm head gives
            // 20 and 8 over headHeight.
            Construct.MakeConeSolid(coords.Origin, coords.AxisX, coords.AxisY, 0.5 * headDiameter, 0.2 * headDiameter, headHeight, out headSolid);
            return headSolid;
        }
        #endregion
    }
}
