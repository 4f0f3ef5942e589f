// Stand-in for the CAD host's Tekla.Structures API: points, vectors, lines and planes in 3D.
using System;
using System.Globalization;

namespace Tekla.Structures.Geometry3d
{
    /// <summary>
    /// A point in millimetres. Points are equal when their coordinates are equal, so equal corners
    /// can share a dictionary entry.
    /// </summary>
    public class Point
    {
        public double X;
        public double Y;
        public double Z;

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point(Point point)
        {
            X = point.X;
            Y = point.Y;
            Z = point.Z;
        }

        public static Point operator +(Point p1, Point p2)
        {
            return new Point(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);
        }

        public static Point operator -(Point p1, Point p2)
        {
            return new Point(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Point;
            return other != null && other.X == X && other.Y == Y && other.Z == Z;
        }

        public override int GetHashCode()
        {
            // Adding 0.0 turns -0.0 into 0.0, which compares equal and must hash the same.
            unchecked
            {
                int hash = (X + 0.0).GetHashCode();
                hash = hash * 397 ^ (Y + 0.0).GetHashCode();
                hash = hash * 397 ^ (Z + 0.0).GetHashCode();
                return hash;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
        }
    }

    /// <summary>
    /// A direction. It derives from Point, so Point + Vector and Point - Vector give a Point.
    /// </summary>
    public class Vector : Point
    {
        public Vector(double x, double y, double z)
            : base(x, y, z)
        {
        }

        public Vector(Point point)
            : base(point)
        {
        }

        public static Vector operator *(double multiplier, Vector vector)
        {
            return new Vector(multiplier * vector.X, multiplier * vector.Y, multiplier * vector.Z);
        }

        public Vector Cross(Vector vector)
        {
            return Cross(this, vector);
        }

        public static Vector Cross(Vector v1, Vector v2)
        {
            return new Vector(v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X);
        }

        public static double Dot(Vector v1, Vector v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        /// <summary>
        /// A unit vector in the same direction; a zero vector stays zero.
        /// </summary>
        public Vector GetNormal()
        {
            double length = Math.Sqrt(X * X + Y * Y + Z * Z);
            if (length == 0.0)
            {
                return new Vector(0.0, 0.0, 0.0);
            }
            return new Vector(X / length, Y / length, Z / length);
        }

        /// <summary>
        /// Makes this vector unit length in place; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            Vector normal = GetNormal();
            X = normal.X;
            Y = normal.Y;
            Z = normal.Z;
        }
    }

    public class CoordinateSystem
    {
        /// <summary>
        /// The global system: origin (0,0,0), X axis (1,0,0), Y axis (0,1,0).
        /// </summary>
        public CoordinateSystem()
            : this(new Point(0.0, 0.0, 0.0), new Vector(1.0, 0.0, 0.0), new Vector(0.0, 1.0, 0.0))
        {
        }

        public CoordinateSystem(Point origin, Vector axisX, Vector axisY)
        {
            Origin = origin;
            AxisX = axisX;
            AxisY = axisY;
        }

        public Point Origin { get; set; }

        public Vector AxisX { get; set; }

        public Vector AxisY { get; set; }
    }

    /// <summary>
    /// An infinite line through Origin along Direction.
    /// </summary>
    public class Line
    {
        public Line(Point point1, Point point2)
        {
            Origin = new Point(point1);
            Direction = new Vector(point2 - point1);
        }

        public Line(Point point, Vector direction)
        {
            Origin = new Point(point);
            Direction = new Vector(direction);
        }

        public Point Origin { get; set; }

        public Vector Direction { get; set; }
    }

    public class LineSegment
    {
        public LineSegment(Point point1, Point point2)
        {
            Point1 = point1;
            Point2 = point2;
        }

        public Point Point1 { get; set; }

        public Point Point2 { get; set; }
    }

    /// <summary>
    /// A plane through Origin with the normal Normal.
    /// </summary>
    public class GeometricPlane
    {
        public GeometricPlane(Point origin, Vector normal)
        {
            Origin = origin;
            Normal = normal;
        }

        public Point Origin { get; set; }

        public Vector Normal { get; set; }
    }

    public static class Projection
    {
        /// <summary>
        /// The foot of the perpendicular from the point to the line.
        /// </summary>
        public static Point PointToLine(Point point, Line line)
        {
            Vector direction = line.Direction;
            double lengthSquared = Vector.Dot(direction, direction);
            if (lengthSquared == 0.0)
            {
                return new Point(line.Origin);
            }
            double t = Vector.Dot(new Vector(point - line.Origin), direction) / lengthSquared;
            return line.Origin + t * direction;
        }
    }

    public static class Distance
    {
        public static double PointToPoint(Point point1, Point point2)
        {
            double dx = point1.X - point2.X;
            double dy = point1.Y - point2.Y;
            double dz = point1.Z - point2.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// The distance to the nearest point of the segment, end points included.
        /// </summary>
        public static double PointToLineSegment(Point point, LineSegment lineSegment)
        {
            var direction = new Vector(lineSegment.Point2 - lineSegment.Point1);
            double lengthSquared = Vector.Dot(direction, direction);
            if (lengthSquared == 0.0)
            {
                return PointToPoint(point, lineSegment.Point1);
            }
            double t = Vector.Dot(new Vector(point - lineSegment.Point1), direction) / lengthSquared;
            t = Math.Max(0.0, Math.Min(1.0, t));
            return PointToPoint(point, lineSegment.Point1 + t * direction);
        }
    }

    public static class Parallel
    {
        /// <summary>
        /// True when the line runs parallel to the plane (its direction is perpendicular to the
        /// plane's normal), within a small angle.
        /// </summary>
        public static bool LineToPlane(Line line, GeometricPlane plane)
        {
            double dot = Vector.Dot(line.Direction.GetNormal(), plane.Normal.GetNormal());
            return Math.Abs(dot) < 1e-6;
        }
    }
}
