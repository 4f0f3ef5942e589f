// Replacement for a library that cannot be had: internal helpers of the solid model that turn
// loops into polygons (arcs become 24 segments per full turn) and build closed, outward-facing
// polyhedra between two matching sets of polygons.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AC.Shared.Geometry.SolidModel
{
    internal static class SolidBuilder
    {
        internal const int SegmentsPerCircle = 24;
        private const double Tolerance = 1e-9;

        /// <summary>
        /// Newell's normal of a polygon (not normalized; its length is twice the area).
        /// </summary>
        internal static Vector3 PolygonNormal(IList<Vector3> points)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 a = points[i];
                Vector3 b = points[(i + 1) % points.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// The loop's corner points in order; arc edges are replaced by their polygon.
        /// </summary>
        internal static List<Vector3> LoopPolygon(Loop loop)
        {
            var points = new List<Vector3>();
            foreach (var coedge in loop.CoedgeList)
            {
                if (coedge.Edge == null)
                {
                    continue;
                }
                Arc arc = coedge.Edge.Arc;
                if (arc == null)
                {
                    points.Add(coedge.StartVertex.Position);
                }
                else
                {
                    var arcPoints = ArcPoints(arc, coedge.Edge.StartVertex, coedge.Edge.EndVertex);
                    if (coedge.Sense == Coedge.Direction.Reverse)
                    {
                        // From the edge's end back towards its start, leaving the start to the
                        // next coedge.
                        points.Add(coedge.Edge.EndVertex.Position);
                        for (int i = arcPoints.Count - 1; i >= 1; i--)
                        {
                            points.Add(arcPoints[i]);
                        }
                    }
                    else
                    {
                        points.AddRange(arcPoints);
                    }
                }
            }
            return RemoveRepeats(points);
        }

        /// <summary>
        /// The points of the arc from start to end (the end left out), turning positively about
        /// the arc's axis; a full turn when start and end coincide.
        /// </summary>
        private static List<Vector3> ArcPoints(Arc arc, Vertex start, Vertex end)
        {
            Vector3 axis = arc.Axis.GetNormalizedCopy();
            Vector3 fromCentre = start.Position - arc.Centre;
            Vector3 axial = (fromCentre % axis) * axis;
            Vector3 u = fromCentre - axial;
            Vector3 v = axis * u;
            double sweep = 2 * Math.PI;
            if (!ReferenceEquals(start, end) && (end.Position - start.Position).LengthSquared() > Tolerance * Tolerance)
            {
                Vector3 toEnd = end.Position - arc.Centre;
                Vector3 ue = toEnd - (toEnd % axis) * axis;
                sweep = Math.Atan2((u * ue) % axis, u % ue);
                if (sweep <= 0)
                {
                    sweep += 2 * Math.PI;
                }
            }
            int segments = Math.Max(1, (int)Math.Ceiling(SegmentsPerCircle * sweep / (2 * Math.PI) - 1e-9));
            var points = new List<Vector3>();
            for (int i = 0; i < segments; i++)
            {
                double angle = sweep * i / segments;
                points.Add(arc.Centre + axial + Math.Cos(angle) * u + Math.Sin(angle) * v);
            }
            return points;
        }

        internal static List<Vector3> RemoveRepeats(List<Vector3> points)
        {
            var result = new List<Vector3>();
            foreach (var point in points)
            {
                if (result.Count == 0 || (point - result[result.Count - 1]).LengthSquared() > Tolerance * Tolerance)
                {
                    result.Add(point);
                }
            }
            while (result.Count > 1 && (result[0] - result[result.Count - 1]).LengthSquared() <= Tolerance * Tolerance)
            {
                result.RemoveAt(result.Count - 1);
            }
            return result;
        }

        /// <summary>
        /// Points on a circle in the plane of the unit vectors x and y, turning from x towards y.
        /// </summary>
        internal static List<Vector3> CirclePoints(Vector3 centre, Vector3 x, Vector3 y, double radius)
        {
            var points = new List<Vector3>();
            for (int i = 0; i < SegmentsPerCircle; i++)
            {
                double angle = 2 * Math.PI * i / SegmentsPerCircle;
                points.Add(centre + (radius * Math.Cos(angle)) * x + (radius * Math.Sin(angle)) * y);
            }
            return points;
        }

        /// <summary>
        /// An orthonormal frame from two axes; false when they are zero or parallel.
        /// </summary>
        internal static bool MakeFrame(Vector3 axisX, Vector3 axisY, out Vector3 x, out Vector3 y, out Vector3 z)
        {
            x = axisX.GetNormalizedCopy();
            z = (x * axisY).GetNormalizedCopy();
            y = z * x;
            return x.LengthSquared() > 0.5 && z.LengthSquared() > 0.5;
        }

        /// <summary>
        /// A planar face with one loop per ring (the first ring is the outer boundary).
        /// </summary>
        internal static Face MakeFace(IList<List<Vector3>> rings)
        {
            var edges = new EdgeBook();
            var vertexRings = rings.Select(ring => ring.Select(point => new Vertex(point)).ToList()).ToList();
            return edges.MakeFace(vertexRings);
        }

        /// <summary>
        /// The closed solid between the polygons in <paramref name="bottom"/> and the matching
        /// polygons in <paramref name="top"/> (same counts, point i to point i). When
        /// <paramref name="apex"/> is given, the top is that single point instead (a cone).
        /// The first polygon is the outer boundary; the others are holes through the solid.
        /// Faces are oriented outwards whatever the input winding.
        /// </summary>
        internal static BrepSolid Loft(List<List<Vector3>> bottom, List<List<Vector3>> top, Vector3? apex)
        {
            bottom = bottom.Select(ring => new List<Vector3>(ring)).ToList();
            top = top == null ? null : top.Select(ring => new List<Vector3>(ring)).ToList();

            Vector3 outerNormal = PolygonNormal(bottom[0]);
            Vector3 towardsTop = (apex.HasValue ? apex.Value : Centroid(top[0])) - Centroid(bottom[0]);
            // The bottom cap must face away from the top.
            if (outerNormal % towardsTop > 0)
            {
                bottom[0].Reverse();
                if (top != null)
                {
                    top[0].Reverse();
                }
                outerNormal = -outerNormal;
            }
            for (int i = 1; i < bottom.Count; i++)
            {
                if (PolygonNormal(bottom[i]) % outerNormal > 0)
                {
                    bottom[i].Reverse();
                    if (top != null)
                    {
                        top[i].Reverse();
                    }
                }
            }

            var edges = new EdgeBook();
            var bottomVertices = bottom.Select(ring => ring.Select(point => new Vertex(point)).ToList()).ToList();
            List<List<Vertex>> topVertices = null;
            Vertex apexVertex = null;
            if (apex.HasValue)
            {
                apexVertex = new Vertex(apex.Value);
            }
            else
            {
                topVertices = top.Select(ring => ring.Select(point => new Vertex(point)).ToList()).ToList();
            }

            var faces = new List<Face>();
            faces.Add(edges.MakeFace(bottomVertices));
            if (topVertices != null)
            {
                faces.Add(edges.MakeFace(topVertices.Select(ring => Enumerable.Reverse(ring).ToList()).ToList()));
            }
            for (int i = 0; i < bottomVertices.Count; i++)
            {
                var ring = bottomVertices[i];
                for (int j = 0; j < ring.Count; j++)
                {
                    int next = (j + 1) % ring.Count;
                    var side = new List<Vertex> { ring[next], ring[j] };
                    if (apexVertex != null)
                    {
                        side.Add(apexVertex);
                    }
                    else
                    {
                        side.Add(topVertices[i][j]);
                        side.Add(topVertices[i][next]);
                    }
                    faces.Add(edges.MakeFace(new List<List<Vertex>> { side }));
                }
            }
            var shell = new Shell(faces.ToArray());
            return new BrepSolid(new Lump(new Shell[] { shell }));
        }

        private static Vector3 Centroid(IList<Vector3> points)
        {
            Vector3 sum = Vector3.Zero;
            foreach (var point in points)
            {
                sum = sum + point;
            }
            return (1.0 / points.Count) * sum;
        }

        /// <summary>
        /// Keeps one edge per pair of vertices, so that the two faces meeting at an edge share it
        /// (one uses it Forward, the other Reverse).
        /// </summary>
        private sealed class EdgeBook
        {
            private readonly Dictionary<Tuple<Vertex, Vertex>, Edge> mEdges = new Dictionary<Tuple<Vertex, Vertex>, Edge>();

            internal Face MakeFace(List<List<Vertex>> rings)
            {
                var loops = new List<Loop>();
                foreach (var ring in rings)
                {
                    var coedges = new Coedge[ring.Count];
                    for (int i = 0; i < ring.Count; i++)
                    {
                        coedges[i] = MakeCoedge(ring[i], ring[(i + 1) % ring.Count]);
                    }
                    loops.Add(new Loop(coedges));
                }
                var outer = rings[0].Select(vertex => vertex.Position).ToList();
                var plane = new Plane(outer[0], PolygonNormal(outer));
                return new Face(plane, loops.ToArray());
            }

            private Coedge MakeCoedge(Vertex from, Vertex to)
            {
                Edge edge;
                if (mEdges.TryGetValue(Tuple.Create(to, from), out edge))
                {
                    return new Coedge(null, edge, Coedge.Direction.Reverse);
                }
                edge = new Edge(from, to);
                mEdges[Tuple.Create(from, to)] = edge;
                return new Coedge(null, edge, Coedge.Direction.Forward);
            }
        }
    }
}
