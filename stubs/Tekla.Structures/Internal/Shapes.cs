// Stand-in for the CAD host's Tekla.Structures API: frames, profiles and the prisms that model parts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Internal
{
    /// <summary>
    /// A right-handed orthonormal frame in global coordinates.
    /// </summary>
    internal sealed class Frame
    {
        internal static readonly Frame Global = new Frame(new Point(0, 0, 0), new Vector(1, 0, 0), new Vector(0, 1, 0));

        internal readonly Point Origin;
        internal readonly Vector X;
        internal readonly Vector Y;
        internal readonly Vector Z;

        /// <summary>
        /// X along axisX; Y the part of axisY perpendicular to X; Z = X × Y.
        /// </summary>
        internal Frame(Point origin, Vector axisX, Vector axisY)
        {
            Origin = new Point(origin);
            X = axisX.GetNormal();
            if (Dot(X, X) == 0.0)
            {
                X = new Vector(1, 0, 0);
            }
            Vector z = Vector.Cross(X, axisY).GetNormal();
            if (Dot(z, z) == 0.0)
            {
                z = Vector.Cross(X, AnyPerpendicular(X)).GetNormal();
            }
            Z = z;
            Y = Vector.Cross(Z, X).GetNormal();
        }

        internal static double Dot(Vector a, Vector b)
        {
            return Vector.Dot(a, b);
        }

        internal static Vector AnyPerpendicular(Vector v)
        {
            Vector other = Math.Abs(v.Z) < 0.9 ? new Vector(0, 0, 1) : new Vector(1, 0, 0);
            return new Vector(other - Dot(other, v) * v).GetNormal();
        }

        internal Point ToGlobal(double x, double y, double z)
        {
            return new Point(
                Origin.X + x * X.X + y * Y.X + z * Z.X,
                Origin.Y + x * X.Y + y * Y.Y + z * Z.Y,
                Origin.Z + x * X.Z + y * Y.Z + z * Z.Z);
        }

        internal Point ToLocal(Point global)
        {
            var d = new Vector(global - Origin);
            return new Point(Dot(d, X), Dot(d, Y), Dot(d, Z));
        }

        internal Vector DirectionToLocal(Vector global)
        {
            return new Vector(Dot(global, X), Dot(global, Y), Dot(global, Z));
        }
    }

    /// <summary>
    /// A catalogue profile (from &lt;Profile&gt; in model.xml) or a plate profile read from its
    /// name (PL10, PLT10*250: t = 10, b = 250).
    /// </summary>
    internal sealed class ProfileInfo
    {
        private static readonly Regex PlatePattern = new Regex(@"^(PLT|PL)(\d+(?:\.\d+)?)(?:\*(\d+(?:\.\d+)?))?$", RegexOptions.IgnoreCase);

        internal string Name;
        internal string Type;
        internal List<KeyValuePair<string, double>> Parameters = new List<KeyValuePair<string, double>>();

        internal static ProfileInfo Find(XDocument document, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            name = name.Trim();
            if (document != null)
            {
                XElement entry = document.Root.Descendants("Profile").FirstOrDefault(e => (string)e.Attribute("Name") == name);
                if (entry != null)
                {
                    var info = new ProfileInfo { Name = name, Type = ((string)entry.Attribute("Type") ?? string.Empty).Trim().ToUpperInvariant() };
                    foreach (XAttribute attribute in entry.Attributes())
                    {
                        string symbol = attribute.Name.LocalName;
                        if (symbol != "Name" && symbol != "Type")
                        {
                            info.Parameters.Add(new KeyValuePair<string, double>(symbol, Values.ParseDouble(attribute.Value)));
                        }
                    }
                    return info;
                }
            }
            Match match = PlatePattern.Match(name);
            if (match.Success)
            {
                var plate = new ProfileInfo { Name = name, Type = "B" };
                plate.Parameters.Add(new KeyValuePair<string, double>("t", Values.ParseDouble(match.Groups[2].Value)));
                if (match.Groups[3].Success)
                {
                    plate.Parameters.Add(new KeyValuePair<string, double>("b", Values.ParseDouble(match.Groups[3].Value)));
                }
                return plate;
            }
            return null;
        }

        internal bool TryGet(string symbol, out double value)
        {
            foreach (KeyValuePair<string, double> parameter in Parameters)
            {
                if (parameter.Key == symbol)
                {
                    value = parameter.Value;
                    return true;
                }
            }
            value = 0.0;
            return false;
        }

        internal double Get(string symbol)
        {
            double value;
            TryGet(symbol, out value);
            return value;
        }

        internal bool IsPlate
        {
            get { return Type == "B"; }
        }

        /// <summary>
        /// The report PROFILE_TYPE: the catalogue type, with PD (round tube) reported as RO.
        /// </summary>
        internal string ReportType
        {
            get { return Type == "PD" ? "RO" : Type; }
        }

        /// <summary>
        /// The section's extent along the beam's AxisY: h; d for round tubes; b for plates.
        /// </summary>
        internal double SectionHeight
        {
            get
            {
                if (Type == "PD")
                {
                    return Get("d");
                }
                return IsPlate ? Get("b") : Get("h");
            }
        }

        /// <summary>
        /// The section's extent across: b (h when a tube has no b); d for round tubes; t for plates.
        /// </summary>
        internal double SectionWidth
        {
            get
            {
                if (Type == "PD")
                {
                    return Get("d");
                }
                if (IsPlate)
                {
                    return Get("t");
                }
                double b;
                return TryGet("b", out b) ? b : Get("h");
            }
        }
    }

    /// <summary>
    /// A polygon (global coordinates) swept along a vector: the body of every part.
    /// </summary>
    internal sealed class Prism
    {
        internal readonly Point[] Bottom;
        internal readonly Vector Extrusion;

        /// <summary>
        /// The polygon is turned so that its normal points along the extrusion.
        /// </summary>
        internal Prism(IList<Point> polygon, Vector extrusion)
        {
            Extrusion = extrusion;
            Point[] points = polygon.ToArray();
            if (Frame.Dot(Newell(points), extrusion) < 0.0)
            {
                Array.Reverse(points);
            }
            Bottom = points;
        }

        /// <summary>
        /// Twice the signed area vector of a polygon (right-hand rule over its order).
        /// </summary>
        internal static Vector Newell(IList<Point> polygon)
        {
            double x = 0.0, y = 0.0, z = 0.0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point a = polygon[i];
                Point b = polygon[(i + 1) % polygon.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new Vector(x, y, z);
        }

        private static double Length(Vector v)
        {
            return Math.Sqrt(Frame.Dot(v, v));
        }

        internal double BaseArea
        {
            get { return Length(Newell(Bottom)) / 2.0; }
        }

        internal double Volume
        {
            get { return Math.Abs(Frame.Dot(Newell(Bottom), Extrusion)) / 2.0; }
        }

        /// <summary>
        /// The surface: both ends plus every side face.
        /// </summary>
        internal double SurfaceArea
        {
            get
            {
                double area = 2.0 * BaseArea;
                for (int i = 0; i < Bottom.Length; i++)
                {
                    var edge = new Vector(Bottom[(i + 1) % Bottom.Length] - Bottom[i]);
                    area += Length(Vector.Cross(edge, Extrusion));
                }
                return area;
            }
        }

        /// <summary>
        /// The solid in the given plane's coordinates. Each corner is one Point instance shared by
        /// its faces.
        /// </summary>
        internal Model.Solid ToSolid(Model.TransformationPlane plane)
        {
            int n = Bottom.Length;
            var bottom = new Point[n];
            var top = new Point[n];
            for (int i = 0; i < n; i++)
            {
                bottom[i] = plane.ToLocal(Bottom[i]);
                top[i] = plane.ToLocal(Bottom[i] + Extrusion);
            }
            // Faces listed counter-clockwise seen from outside.
            var faces = new List<Point[]>();
            faces.Add(bottom.Reverse().ToArray());
            faces.Add(top.ToArray());
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                faces.Add(new[] { bottom[i], bottom[j], top[j], top[i] });
            }
            return new Model.Solid(faces);
        }
    }
}
