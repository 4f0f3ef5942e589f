// Stand-in for the CAD host's Tekla.Structures API: walking a solid's faces, loops and vertices.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Solid
{
    /// <summary>
    /// Walks a solid stored as arrays of corner points, one array per face and a single loop per
    /// face. Each enumerator starts before its first item, so MoveNext must be called before
    /// Current, and Current gives null outside the range.
    /// </summary>
    public class FaceEnumerator
    {
        private readonly List<Point[]> mFaces;
        private int mIndex = -1;

        internal FaceEnumerator(List<Point[]> faces)
        {
            mFaces = faces;
        }

        public Face Current
        {
            get { return mIndex >= 0 && mIndex < mFaces.Count ? new Face(mFaces[mIndex]) : null; }
        }

        public bool MoveNext()
        {
            if (mIndex < mFaces.Count)
            {
                mIndex++;
            }
            return mIndex < mFaces.Count;
        }
    }

    /// <summary>
    /// A planar face with one loop (the stand-in's solids have no holes in their faces).
    /// </summary>
    public class Face
    {
        private readonly Point[] mLoop;

        internal Face(Point[] loop)
        {
            mLoop = loop;
        }

        public LoopEnumerator GetLoopEnumerator()
        {
            return new LoopEnumerator(new List<Point[]> { mLoop });
        }
    }

    public class LoopEnumerator
    {
        private readonly List<Point[]> mLoops;
        private int mIndex = -1;

        internal LoopEnumerator(List<Point[]> loops)
        {
            mLoops = loops;
        }

        public Loop Current
        {
            get { return mIndex >= 0 && mIndex < mLoops.Count ? new Loop(mLoops[mIndex]) : null; }
        }

        public bool MoveNext()
        {
            if (mIndex < mLoops.Count)
            {
                mIndex++;
            }
            return mIndex < mLoops.Count;
        }
    }

    /// <summary>
    /// A closed loop of corners, clockwise when seen from outside the solid.
    /// </summary>
    public class Loop
    {
        private readonly Point[] mVertices;

        internal Loop(Point[] vertices)
        {
            mVertices = vertices;
        }

        public VertexEnumerator GetVertexEnumerator()
        {
            return new VertexEnumerator(mVertices);
        }
    }

    public class VertexEnumerator
    {
        private readonly Point[] mVertices;
        private int mIndex = -1;

        internal VertexEnumerator(Point[] vertices)
        {
            mVertices = vertices;
        }

        public Point Current
        {
            get { return mIndex >= 0 && mIndex < mVertices.Length ? mVertices[mIndex] : null; }
        }

        public bool MoveNext()
        {
            if (mIndex < mVertices.Length)
            {
                mIndex++;
            }
            return mIndex < mVertices.Length;
        }
    }
}
