// Replacement for a library that cannot be had: the viewer's solid (AC.Shared.Geometry.SolidModel):
// ISolid and BrepSolid, a set of lumps plus the holes drilled into it.
using System.Collections.Generic;
using System.Linq;

namespace AC.Shared.Geometry.SolidModel
{
    /// <summary>
    /// A solid that a body can show.
    /// </summary>
    public interface ISolid
    {
    }

    public class BrepSolid : ISolid
    {
        private readonly List<Lump> mLumps = new List<Lump>();
        private readonly List<Drill.DrilledHole> mDrilledHoles = new List<Drill.DrilledHole>();

        public BrepSolid()
        {
        }

        public BrepSolid(Lump lump)
        {
            if (lump != null)
            {
                mLumps.Add(lump);
            }
        }

        public IList<Lump> Lumps
        {
            get { return mLumps.AsReadOnly(); }
        }

        /// <summary>
        /// The holes recorded by Drill.DrillHole, in drilling order.
        /// </summary>
        public IList<Drill.DrilledHole> DrilledHoles
        {
            get { return mDrilledHoles.AsReadOnly(); }
        }

        /// <summary>
        /// Moves the other solid's lumps (and recorded holes) into this one; the other is left empty.
        /// </summary>
        public void MoveLumps(BrepSolid other)
        {
            if (other == null || ReferenceEquals(other, this))
            {
                return;
            }
            mLumps.AddRange(other.mLumps);
            other.mLumps.Clear();
            mDrilledHoles.AddRange(other.mDrilledHoles);
            other.mDrilledHoles.Clear();
        }

        internal void AddLump(Lump lump)
        {
            mLumps.Add(lump);
        }

        internal void AddDrilledHole(Drill.DrilledHole hole)
        {
            mDrilledHoles.Add(hole);
        }

        /// <summary>
        /// A deep copy that keeps the sharing of vertices and edges between faces.
        /// </summary>
        internal BrepSolid Copy()
        {
            var vertexMap = new Dictionary<Vertex, Vertex>();
            var edgeMap = new Dictionary<Edge, Edge>();
            var copy = new BrepSolid();
            foreach (var lump in mLumps)
            {
                var shells = new List<Shell>();
                foreach (var shell in lump.Shells)
                {
                    var faces = new List<Face>();
                    foreach (var face in shell.Faces)
                    {
                        var loops = new List<Loop>();
                        foreach (var loop in face.Loops)
                        {
                            var coedges = loop.CoedgeList
                                .Select(coedge => new Coedge(null, CopyEdge(coedge.Edge, edgeMap, vertexMap), coedge.Sense))
                                .ToArray();
                            loops.Add(new Loop(coedges));
                        }
                        Plane plane = face.Plane == null ? null : new Plane(face.Plane.Normal, face.Plane.Distance);
                        faces.Add(new Face(plane, loops.ToArray()));
                    }
                    shells.Add(new Shell(faces.ToArray()));
                }
                copy.mLumps.Add(new Lump(shells.ToArray()));
            }
            foreach (var drilled in mDrilledHoles)
            {
                copy.mDrilledHoles.Add(new Drill.DrilledHole(drilled.Entry.Copy(), drilled.Exit.Copy(), drilled.ThroughAll));
            }
            return copy;
        }

        private static Edge CopyEdge(Edge edge, Dictionary<Edge, Edge> edgeMap, Dictionary<Vertex, Vertex> vertexMap)
        {
            Edge copy;
            if (!edgeMap.TryGetValue(edge, out copy))
            {
                Arc arc = edge.Arc == null ? null : new Arc(edge.Arc.Centre, edge.Arc.Axis, edge.Arc.Radius);
                copy = new Edge(CopyVertex(edge.StartVertex, vertexMap), CopyVertex(edge.EndVertex, vertexMap), arc);
                edgeMap.Add(edge, copy);
            }
            return copy;
        }

        private static Vertex CopyVertex(Vertex vertex, Dictionary<Vertex, Vertex> vertexMap)
        {
            Vertex copy;
            if (!vertexMap.TryGetValue(vertex, out copy))
            {
                copy = new Vertex(vertex.Position, vertex.Tag);
                vertexMap.Add(vertex, copy);
            }
            return copy;
        }
    }
}
