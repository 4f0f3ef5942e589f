// Stand-in for the CAD host's Tekla.Structures API: parts, assemblies and part solids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// A part: a Beam (start and end point) or a ContourPlate (polygon and thickness).
    /// </summary>
    public abstract class Part : ModelObject
    {
        /// <summary>
        /// Steel density used for WEIGHT: 7850 kg/m³ = 7.85e-6 kg/mm³.
        /// </summary>
        internal const double KilogramsPerCubicMillimetre = 7.85e-6;

        public enum CastUnitTypeEnum
        {
            CAST_IN_PLACE = 0,
            PRECAST = 1
        }

        internal Part()
        {
        }

        public Profile Profile
        {
            get { return new Profile { ProfileString = Text("Profile") ?? string.Empty }; }
        }

        public CastUnitTypeEnum CastUnitType
        {
            get { return Values.Enum(Element, "CastUnitType", CastUnitTypeEnum.CAST_IN_PLACE); }
        }

        internal override bool HasPhase
        {
            get { return true; }
        }

        internal ProfileInfo ProfileInfo
        {
            get { return ProfileInfo.Find(Store.Document, Text("Profile")); }
        }

        /// <summary>
        /// The part's local frame in global coordinates.
        /// </summary>
        internal abstract Frame LocalFrame { get; }

        /// <summary>
        /// The part's body in global coordinates; null when its profile is unknown.
        /// </summary>
        internal abstract Prism GetPrism();

        internal abstract double ReportLength { get; }

        internal abstract double ReportWidth { get; }

        internal abstract double ReportHeight { get; }

        /// <summary>
        /// The assembly named by Assembly="id", else the assembly whose main part this is; null
        /// when there is none.
        /// </summary>
        public Assembly GetAssembly()
        {
            XElement assembly = AssemblyElement();
            return assembly == null ? null : (Assembly)Store.Create(assembly);
        }

        /// <summary>
        /// The bolt groups that bolt this part (as part to bolt to, part to be bolted or another part).
        /// </summary>
        public ModelObjectEnumerator GetBolts()
        {
            int id = Identifier.ID;
            var bolts = Store.Elements("BoltGroup").Where(e =>
                Values.Int(e, "PartToBoltTo", 0) == id ||
                Values.Int(e, "PartToBeBolted", 0) == id ||
                Values.Ids(e, "OtherParts").Contains(id));
            return new ModelObjectEnumerator(Store.CreateAll(bolts));
        }

        /// <summary>
        /// The reinforcement whose Father is this part.
        /// </summary>
        public ModelObjectEnumerator GetReinforcements()
        {
            int id = Identifier.ID;
            return new ModelObjectEnumerator(Store.CreateAll(Store.Elements("Reinforcement").Where(e => Values.Int(e, "Father", 0) == id)));
        }

        /// <summary>
        /// The part's body in the current work plane; a solid without faces when the profile is
        /// unknown.
        /// </summary>
        public Solid GetSolid()
        {
            Prism prism = GetPrism();
            return prism == null ? new Solid(new List<Point[]>()) : prism.ToSolid(Store.CurrentPlane);
        }

        public override CoordinateSystem GetCoordinateSystem()
        {
            return Store.CurrentPlane.ToLocal(LocalFrame);
        }

        internal XElement AssemblyElement()
        {
            int assemblyId = Values.Int(Element, "Assembly", 0);
            if (assemblyId != 0)
            {
                XElement assembly = Store.FindById(assemblyId);
                return assembly != null && assembly.Name.LocalName == "Assembly" ? assembly : null;
            }
            return Store.Elements("Assembly").FirstOrDefault(e => Values.Int(e, "MainPart", 0) == Identifier.ID);
        }

        internal override object ComputeReportProperty(string name)
        {
            ProfileInfo profile;
            Prism prism;
            double value;
            switch (name)
            {
                case "NAME":
                    return Text("Name");
                case "CLASS":
                    return Text("Class");
                case "MATERIAL":
                    return Text("Material");
                case "FINISH":
                    return Text("Finish");
                case "PROFILE":
                    return Text("Profile");
                case "PART_POS":
                    return Text("PartPos");
                case "ASSEMBLY_POS":
                    XElement assembly = AssemblyElement();
                    return assembly == null ? null : Values.Text(assembly, "AssemblyPos");
                case "PROFILE_TYPE":
                    profile = ProfileInfo;
                    return profile == null ? null : profile.ReportType;
                case "LENGTH":
                    return ReportLength;
                case "WIDTH":
                    return ProfileInfo == null ? null : (object)ReportWidth;
                case "HEIGHT":
                    return ProfileInfo == null ? null : (object)ReportHeight;
                case "AREA":
                    prism = GetPrism();
                    return prism == null ? null : (object)prism.SurfaceArea;
                case "VOLUME":
                    prism = GetPrism();
                    return prism == null ? null : (object)prism.Volume;
                case "WEIGHT":
                    prism = GetPrism();
                    return prism == null ? null : (object)(prism.Volume * KilogramsPerCubicMillimetre);
                case "PROFILE.PLATE_THICKNESS":
                    profile = ProfileInfo;
                    return profile != null && profile.IsPlate && profile.TryGet("t", out value) ? (object)value : null;
                case "PROFILE.FLANGE_THICKNESS":
                    profile = ProfileInfo;
                    return profile != null && !profile.IsPlate && profile.TryGet("t", out value) ? (object)value : null;
                case "PROFILE.WEB_THICKNESS":
                    profile = ProfileInfo;
                    return profile != null && !profile.IsPlate && profile.TryGet("s", out value) ? (object)value : null;
                default:
                    return base.ComputeReportProperty(name);
            }
        }
    }

    /// <summary>
    /// A straight part from Start to End. Its local frame: origin at Start, AxisX along the beam,
    /// AxisY the profile's height direction (global Z when the beam is horizontal).
    /// </summary>
    public class Beam : Part
    {
        internal Beam()
        {
        }

        internal Point GlobalStart
        {
            get { return Values.Point(Element, "Start") ?? new Point(0, 0, 0); }
        }

        internal Point GlobalEnd
        {
            get { return Values.Point(Element, "End") ?? new Point(0, 0, 0); }
        }

        internal override Frame LocalFrame
        {
            get
            {
                Point start = GlobalStart;
                Vector axisX = new Vector(GlobalEnd - start).GetNormal();
                var up = new Vector(0, 0, 1);
                Vector axisY = Math.Abs(Vector.Dot(axisX, up)) < 0.999999
                    ? new Vector(up - Vector.Dot(up, axisX) * axisX)
                    : new Vector(1, 0, 0);
                return new Frame(start, axisX, axisY);
            }
        }

        internal override double ReportLength
        {
            get { return Distance.PointToPoint(GlobalStart, GlobalEnd); }
        }

        internal override double ReportWidth
        {
            get { return ProfileInfo.SectionWidth; }
        }

        internal override double ReportHeight
        {
            get { return ProfileInfo.SectionHeight; }
        }

        /// <summary>
        /// The box x in [0, L], y in [-h/2, h/2], z in [-b/2, b/2] of the beam's frame.
        /// </summary>
        internal override Prism GetPrism()
        {
            ProfileInfo profile = ProfileInfo;
            double length = ReportLength;
            if (profile == null || length <= 0.0 || profile.SectionHeight <= 0.0 || profile.SectionWidth <= 0.0)
            {
                return null;
            }
            double h = profile.SectionHeight / 2.0;
            double b = profile.SectionWidth / 2.0;
            Frame frame = LocalFrame;
            var section = new[]
            {
                frame.ToGlobal(0, -h, -b),
                frame.ToGlobal(0, h, -b),
                frame.ToGlobal(0, h, b),
                frame.ToGlobal(0, -h, b)
            };
            return new Prism(section, length * frame.X);
        }
    }

    /// <summary>
    /// A plate given by its polygon (Points) and a plate profile (PL10, PLT10*250: thickness t).
    /// Its local frame: origin at the first point, AxisX toward the second, AxisY in the plate.
    /// The body reaches t/2 to each side of the polygon.
    /// </summary>
    public class ContourPlate : Part
    {
        internal ContourPlate()
        {
        }

        internal List<Point> GlobalPoints
        {
            get { return Values.Points(Element, "Points"); }
        }

        internal double Thickness
        {
            get
            {
                ProfileInfo profile = ProfileInfo;
                return profile == null ? 0.0 : profile.Get("t");
            }
        }

        internal override Frame LocalFrame
        {
            get
            {
                List<Point> points = GlobalPoints;
                if (points.Count < 2)
                {
                    return new Frame(points.Count == 1 ? points[0] : new Point(0, 0, 0), new Vector(1, 0, 0), new Vector(0, 1, 0));
                }
                Vector axisX = new Vector(points[1] - points[0]).GetNormal();
                Vector axisY = Frame.AnyPerpendicular(axisX);
                for (int i = 2; i < points.Count; i++)
                {
                    var toPoint = new Vector(points[i] - points[0]);
                    var across = new Vector(toPoint - Vector.Dot(toPoint, axisX) * axisX);
                    if (Math.Sqrt(Vector.Dot(across, across)) > 1e-6)
                    {
                        axisY = across;
                        break;
                    }
                }
                return new Frame(points[0], axisX, axisY);
            }
        }

        internal override double ReportLength
        {
            get
            {
                double x, y;
                Extents(out x, out y);
                return Math.Max(x, y);
            }
        }

        internal override double ReportWidth
        {
            get
            {
                double x, y;
                Extents(out x, out y);
                return Math.Min(x, y);
            }
        }

        internal override double ReportHeight
        {
            get { return Thickness; }
        }

        internal override Prism GetPrism()
        {
            List<Point> points = GlobalPoints;
            double thickness = Thickness;
            if (points.Count < 3 || thickness <= 0.0)
            {
                return null;
            }
            Vector normal = LocalFrame.Z;
            Vector half = (thickness / 2.0) * normal;
            return new Prism(points.Select(p => p - half).ToList(), thickness * normal);
        }

        /// <summary>
        /// The polygon's extents along the plate's AxisX and AxisY.
        /// </summary>
        private void Extents(out double alongX, out double alongY)
        {
            Frame frame = LocalFrame;
            List<Point> local = GlobalPoints.Select(frame.ToLocal).ToList();
            alongX = local.Count == 0 ? 0.0 : local.Max(p => p.X) - local.Min(p => p.X);
            alongY = local.Count == 0 ? 0.0 : local.Max(p => p.Y) - local.Min(p => p.Y);
        }
    }

    /// <summary>
    /// An assembly: the parts with Assembly="id", its main part and its child assemblies
    /// (Parent="id").
    /// </summary>
    public class Assembly : ModelObject
    {
        public enum AssemblyTypeEnum
        {
            STEEL_ASSEMBLY = 0,
            PRECAST_ASSEMBLY = 1,
            IN_SITU_ASSEMBLY = 2,
            TIMBER_ASSEMBLY = 3,
            UNKNOWN_ASSEMBLY = 4
        }

        internal Assembly()
        {
        }

        internal override bool HasPhase
        {
            get { return true; }
        }

        /// <summary>
        /// The part named by MainPart="id", else the first part of the assembly; null when it has
        /// no parts.
        /// </summary>
        public ModelObject GetMainPart()
        {
            XElement main = MainPartElement();
            return main == null ? null : Store.Create(main);
        }

        /// <summary>
        /// The assembly's parts other than the main part.
        /// </summary>
        public ArrayList GetSecondaries()
        {
            XElement main = MainPartElement();
            return new ArrayList(Store.CreateAll(MemberParts().Where(e => e != main)));
        }

        public ArrayList GetSubAssemblies()
        {
            int id = Identifier.ID;
            return new ArrayList(Store.CreateAll(Store.Elements("Assembly").Where(e => Values.Int(e, "Parent", 0) == id)));
        }

        /// <summary>
        /// Type="..." in the file; STEEL_ASSEMBLY when not given.
        /// </summary>
        public AssemblyTypeEnum GetAssemblyType()
        {
            return Values.Enum(Element, "Type", AssemblyTypeEnum.STEEL_ASSEMBLY);
        }

        internal override object ComputeReportProperty(string name)
        {
            switch (name)
            {
                case "NAME":
                    return Text("Name");
                case "ASSEMBLY_POS":
                    return Text("AssemblyPos");
                default:
                    return base.ComputeReportProperty(name);
            }
        }

        private IEnumerable<XElement> MemberParts()
        {
            int id = Identifier.ID;
            return Store.Elements("Beam|ContourPlate").Where(e => Values.Int(e, "Assembly", 0) == id);
        }

        private XElement MainPartElement()
        {
            int mainId = Values.Int(Element, "MainPart", 0);
            if (mainId != 0)
            {
                XElement main = Store.FindById(mainId);
                if (main != null && (main.Name.LocalName == "Beam" || main.Name.LocalName == "ContourPlate"))
                {
                    return main;
                }
            }
            return MemberParts().FirstOrDefault();
        }
    }

    /// <summary>
    /// A convex body as faces of corner points, in the work plane of the part it came from.
    /// </summary>
    public class Solid
    {
        private readonly List<Point[]> mLoops = new List<Point[]>();
        private readonly List<Vector> mNormals = new List<Vector>();
        private readonly List<Point> mFacePoints = new List<Point>();

        /// <summary>
        /// Faces given counter-clockwise seen from outside. They are handed out the other way
        /// round (clockwise from outside), so each edge runs once in each direction.
        /// </summary>
        internal Solid(List<Point[]> outwardFaces)
        {
            foreach (Point[] face in outwardFaces)
            {
                mNormals.Add(Prism.Newell(face).GetNormal());
                mFacePoints.Add(face[0]);
                mLoops.Add(face.Reverse().ToArray());
            }
        }

        public global::Tekla.Structures.Solid.FaceEnumerator GetFaceEnumerator()
        {
            return new global::Tekla.Structures.Solid.FaceEnumerator(mLoops);
        }

        /// <summary>
        /// Where the infinite line through both points enters and leaves the solid, ordered along
        /// the line from point1 toward point2; empty when the line misses it.
        /// </summary>
        public ArrayList Intersect(Point point1, Point point2)
        {
            return Clip(point1, point2, double.NegativeInfinity, double.PositiveInfinity);
        }

        /// <summary>
        /// Where the segment enters and leaves the solid, from Point1 on; an end of the segment
        /// inside the solid stands for the entry or exit. Empty when the segment misses it.
        /// </summary>
        public ArrayList Intersect(LineSegment lineSegment)
        {
            return Clip(lineSegment.Point1, lineSegment.Point2, 0.0, 1.0);
        }

        private ArrayList Clip(Point point1, Point point2, double tMin, double tMax)
        {
            var result = new ArrayList();
            var direction = new Vector(point2 - point1);
            double directionLength = Math.Sqrt(Vector.Dot(direction, direction));
            if (mLoops.Count == 0 || directionLength == 0.0)
            {
                return result;
            }
            double enter = tMin;
            double leave = tMax;
            for (int i = 0; i < mNormals.Count; i++)
            {
                Vector normal = mNormals[i];
                double height = Vector.Dot(normal, new Vector(point1 - mFacePoints[i]));
                double rate = Vector.Dot(normal, direction);
                if (Math.Abs(rate) < 1e-12 * directionLength)
                {
                    if (height > 1e-9)
                    {
                        return result;
                    }
                    continue;
                }
                double t = -height / rate;
                if (rate < 0.0)
                {
                    enter = Math.Max(enter, t);
                }
                else
                {
                    leave = Math.Min(leave, t);
                }
            }
            if (double.IsInfinity(enter) || double.IsInfinity(leave) || enter > leave)
            {
                return result;
            }
            result.Add(point1 + enter * direction);
            result.Add(point1 + leave * direction);
            return result;
        }
    }
}
