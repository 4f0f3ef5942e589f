// Replacement for a library that cannot be had: the boundary-representation parts of the viewer's
// solid model (AC.Shared.Geometry.SolidModel): vertices, edges (straight or along an arc), coedges
// (an edge used Forward or Reverse by one loop), loops, faces, shells and lumps.
using System.Collections.Generic;
using System.Linq;

namespace AC.Shared.Geometry.SolidModel
{
    public class Vertex
    {
        public Vertex(Vector3 position)
        {
            Position = position;
        }

        /// <summary>
        /// A vertex with a tag; the tag is kept with the vertex and written to the file.
        /// </summary>
        public Vertex(Vector3 position, int tag)
        {
            Position = position;
            Tag = tag;
        }

        public Vector3 Position { get; }

        internal int Tag { get; }
    }

    /// <summary>
    /// A circular arc about Centre, turning positively about Axis (right-hand rule).
    /// </summary>
    public class Arc
    {
        public Arc(Vector3 centre, Vector3 axis, double radius)
        {
            Centre = centre;
            Axis = axis;
            Radius = radius;
        }

        public Vector3 Centre { get; }

        public Vector3 Axis { get; }

        public double Radius { get; }
    }

    /// <summary>
    /// A straight edge, or with an Arc a curved one; Edge(v, v, arc) is a full circle.
    /// </summary>
    public class Edge
    {
        public Edge(Vertex start, Vertex end)
        {
            StartVertex = start;
            EndVertex = end;
        }

        public Edge(Vertex start, Vertex end, Arc arc)
        {
            StartVertex = start;
            EndVertex = end;
            Arc = arc;
        }

        public Vertex StartVertex { get; }

        public Vertex EndVertex { get; }

        /// <summary>
        /// Null for a straight edge.
        /// </summary>
        public Arc Arc { get; }
    }

    public class Coedge
    {
        public enum Direction
        {
            Forward,
            Reverse
        }

        /// <summary>
        /// The loop may be null; Loop.AddCoedge or the Loop constructor sets it.
        /// </summary>
        public Coedge(Loop loop, Edge edge, Direction direction)
        {
            Loop = loop;
            Edge = edge;
            Sense = direction;
        }

        public Loop Loop { get; internal set; }

        public Edge Edge { get; }

        public Direction Sense { get; }

        /// <summary>
        /// Where this coedge starts: the edge's start when Forward, its end when Reverse.
        /// </summary>
        public Vertex StartVertex
        {
            get { return Sense == Direction.Forward ? Edge.StartVertex : Edge.EndVertex; }
        }

        internal Vertex EndVertex
        {
            get { return Sense == Direction.Forward ? Edge.EndVertex : Edge.StartVertex; }
        }
    }

    public class Loop
    {
        private readonly List<Coedge> mCoedges = new List<Coedge>();

        internal Loop()
        {
        }

        public Loop(Coedge[] coedges)
        {
            if (coedges != null)
            {
                foreach (var coedge in coedges)
                {
                    AddCoedge(coedge);
                }
            }
        }

        public IEnumerable<Coedge> CoedgeList
        {
            get { return mCoedges.AsReadOnly(); }
        }

        internal int CoedgeCount
        {
            get { return mCoedges.Count; }
        }

        /// <summary>
        /// Appends the coedge to the loop and makes this loop its owner.
        /// </summary>
        public void AddCoedge(Coedge coedge)
        {
            if (coedge == null)
            {
                return;
            }
            coedge.Loop = this;
            mCoedges.Add(coedge);
        }
    }

    /// <summary>
    /// The plane Normal · x = Distance, with a unit normal.
    /// </summary>
    public class Plane
    {
        /// <summary>
        /// The plane through <paramref name="point"/> with the given normal.
        /// </summary>
        public Plane(Vector3 point, Vector3 normal)
        {
            Normal = normal.GetNormalizedCopy();
            Distance = Normal % point;
        }

        /// <summary>
        /// The plane normal · x = d.
        /// </summary>
        public Plane(Vector3 normal, double d)
        {
            double length = normal.Length();
            Normal = normal.GetNormalizedCopy();
            Distance = length > 0 ? d / length : d;
        }

        public Vector3 Normal { get; }

        public double Distance { get; }
    }

    public class Face
    {
        private readonly List<Loop> mLoops = new List<Loop>();

        /// <summary>
        /// A face bounded by the loops; the first is the outer boundary, the others are holes.
        /// </summary>
        public Face(Plane plane, Loop[] loops)
        {
            Plane = plane;
            if (loops != null)
            {
                mLoops.AddRange(loops.Where(loop => loop != null));
            }
        }

        public Face(Plane plane)
        {
            Plane = plane;
        }

        public Plane Plane { get; }

        public IList<Loop> Loops
        {
            get { return mLoops.AsReadOnly(); }
        }

        /// <summary>
        /// Adds a new empty loop to the face and returns it.
        /// </summary>
        public Loop AddLoop()
        {
            var loop = new Loop();
            mLoops.Add(loop);
            return loop;
        }
    }

    public class Shell
    {
        private readonly List<Face> mFaces = new List<Face>();

        public Shell(Face[] faces)
        {
            if (faces != null)
            {
                mFaces.AddRange(faces.Where(face => face != null));
            }
        }

        public IList<Face> Faces
        {
            get { return mFaces.AsReadOnly(); }
        }
    }

    public class Lump
    {
        private readonly List<Shell> mShells = new List<Shell>();

        public Lump(Shell[] shells)
        {
            if (shells != null)
            {
                mShells.AddRange(shells.Where(shell => shell != null));
            }
        }

        public IList<Shell> Shells
        {
            get { return mShells.AsReadOnly(); }
        }
    }
}
