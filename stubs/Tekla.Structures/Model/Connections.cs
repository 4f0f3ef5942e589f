// Stand-in for the CAD host's Tekla.Structures API: bolt groups and welds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// Bolts at the given positions, which lie mid-way through the joint. Its coordinate system:
    /// origin at the first position, AxisX toward the second (or global X), AxisY in the plane of
    /// the positions; AxisX="..." / AxisY="..." in the file replace the derived axes. The bolt axis
    /// is AxisX × AxisY.
    /// </summary>
    public class BoltGroup : ModelObject
    {
        public enum BoltHoleTypeEnum
        {
            HOLE_TYPE_OVERSIZED = 0,
            HOLE_TYPE_SLOTTED = 1
        }

        public enum BoltRotateSlotsEnum
        {
            ROTATE_SLOTS_PARALLEL = 0,
            ROTATE_SLOTS_EVEN = 1,
            ROTATE_SLOTS_ODD = 2
        }

        /// <summary>
        /// In Tekla Structures, BoltGroup is abstract, and the bolts that are created are
        /// BoltArray, BoltCircle or BoltXYList. In this stub, BoltGroup itself stands for every
        /// bolt group read from a &lt;BoltGroup&gt; element, and only library code can construct
        /// one.
        /// </summary>
        internal BoltGroup()
        {
        }

        internal override bool HasPhase
        {
            get { return true; }
        }

        /// <summary>
        /// The bolt positions (Points) in the object's work plane.
        /// </summary>
        public ArrayList BoltPositions
        {
            get { return new ArrayList(Values.Points(Element, "Positions").Select(ToPlane).ToList()); }
        }

        /// <summary>
        /// In this stub, this property and the other bolt settings below have only a getter and are
        /// read from the file. In Tekla Structures, BoltSize, Tolerance, Length, the hole settings,
        /// PartToBoltTo and PartToBeBolted can also be set.
        /// </summary>
        public double BoltSize
        {
            get { return Values.Double(Element, "BoltSize", 0.0); }
        }

        public double Tolerance
        {
            get { return Values.Double(Element, "Tolerance", 0.0); }
        }

        public string BoltStandard
        {
            get { return Text("BoltStandard") ?? string.Empty; }
        }

        /// <summary>
        /// The bolt length.
        /// </summary>
        public double Length
        {
            get { return Values.Double(Element, "Length", 0.0); }
        }

        public double CutLength
        {
            get { return Values.Double(Element, "CutLength", 0.0); }
        }

        public double SlottedHoleX
        {
            get { return Values.Double(Element, "SlottedHoleX", 0.0); }
        }

        public double SlottedHoleY
        {
            get { return Values.Double(Element, "SlottedHoleY", 0.0); }
        }

        public BoltHoleTypeEnum HoleType
        {
            get { return Values.Enum(Element, "HoleType", BoltHoleTypeEnum.HOLE_TYPE_OVERSIZED); }
        }

        public BoltRotateSlotsEnum RotateSlots
        {
            get { return Values.Enum(Element, "RotateSlots", BoltRotateSlotsEnum.ROTATE_SLOTS_PARALLEL); }
        }

        public bool Hole1
        {
            get { return Values.Bool(Element, "Hole1", false); }
        }

        public bool Hole2
        {
            get { return Values.Bool(Element, "Hole2", false); }
        }

        public bool Hole3
        {
            get { return Values.Bool(Element, "Hole3", false); }
        }

        public bool Hole4
        {
            get { return Values.Bool(Element, "Hole4", false); }
        }

        public bool Hole5
        {
            get { return Values.Bool(Element, "Hole5", false); }
        }

        public Part PartToBoltTo
        {
            get { return Store.CreateById(Values.Int(Element, "PartToBoltTo", 0)) as Part; }
        }

        public Part PartToBeBolted
        {
            get { return Store.CreateById(Values.Int(Element, "PartToBeBolted", 0)) as Part; }
        }

        /// <summary>
        /// The parts listed in OtherParts="id id ...".
        /// </summary>
        public ArrayList GetOtherPartsToBolt()
        {
            return new ArrayList(Store.CreateByIds(Values.Ids(Element, "OtherParts")).OfType<Part>().ToList());
        }

        public override CoordinateSystem GetCoordinateSystem()
        {
            return Store.CurrentPlane.ToLocal(GlobalFrame());
        }

        internal override object ComputeReportProperty(string name)
        {
            switch (name)
            {
                case "HOLE.DIAMETER":
                    return BoltSize + Tolerance;
                case "LENGTH":
                    return Length;
                default:
                    return base.ComputeReportProperty(name);
            }
        }

        private Frame GlobalFrame()
        {
            List<Point> positions = Values.Points(Element, "Positions");
            Point origin = positions.Count > 0 ? positions[0] : new Point(0, 0, 0);
            Vector axisX = Values.Point(Element, "AxisX") != null ? new Vector(Values.Point(Element, "AxisX")) : null;
            if (axisX == null)
            {
                axisX = new Vector(1, 0, 0);
                for (int i = 1; i < positions.Count; i++)
                {
                    var toPosition = new Vector(positions[i] - origin);
                    if (Math.Sqrt(Vector.Dot(toPosition, toPosition)) > 1e-6)
                    {
                        axisX = toPosition;
                        break;
                    }
                }
            }
            axisX = axisX.GetNormal();
            Vector axisY = Values.Point(Element, "AxisY") != null ? new Vector(Values.Point(Element, "AxisY")) : null;
            if (axisY == null)
            {
                foreach (Point position in positions)
                {
                    var toPosition = new Vector(position - origin);
                    var across = new Vector(toPosition - Vector.Dot(toPosition, axisX) * axisX);
                    if (Math.Sqrt(Vector.Dot(across, across)) > 1e-6)
                    {
                        axisY = across;
                        break;
                    }
                }
            }
            if (axisY == null)
            {
                // Positions on one line: AxisY is chosen so that the bolt axis is as near global Z
                // as it can be.
                var up = new Vector(0, 0, 1);
                axisY = Math.Abs(Vector.Dot(axisX, up)) < 0.999999 ? Vector.Cross(up, axisX) : new Vector(0, 1, 0);
            }
            return new Frame(origin, axisX, axisY);
        }
    }

    /// <summary>
    /// A weld between a main and a secondary part. Element &lt;Weld&gt; in the file.
    /// </summary>
    public class BaseWeld : ModelObject
    {
        public enum WeldTypeEnum
        {
            WELD_TYPE_NONE = 0,
            WELD_TYPE_EDGE_FLANGE,
            WELD_TYPE_SQUARE_GROOVE_SQUARE_BUTT,
            WELD_TYPE_BEVEL_GROOVE_SINGLE_V_BUTT,
            WELD_TYPE_BEVEL_GROOVE_SINGLE_BEVEL_BUTT,
            WELD_TYPE_SINGLE_V_BUTT_WITH_BROAD_ROOT_FACE,
            WELD_TYPE_SINGLE_BEVEL_BUTT_WITH_BROAD_ROOT_FACE,
            WELD_TYPE_U_GROOVE_SINGLE_U_BUTT,
            WELD_TYPE_J_GROOVE_J_BUTT,
            WELD_TYPE_BEVEL_BACKING,
            WELD_TYPE_FILLET,
            WELD_TYPE_PLUG,
            WELD_TYPE_SPOT,
            WELD_TYPE_SEAM,
            WELD_TYPE_SLOT,
            WELD_TYPE_FLARE_BEVEL_GROOVE,
            WELD_TYPE_FLARE_V_GROOVE,
            WELD_TYPE_CORNER_FLANGE,
            WELD_TYPE_PARTIAL_PENETRATION_SINGLE_BEVEL_BUTT_PLUS_FILLET,
            WELD_TYPE_PARTIAL_PENETRATION_SQUARE_GROOVE_PLUS_FILLET,
            WELD_TYPE_MELT_THROUGH,
            WELD_TYPE_STEEP_FLANKED_BEVEL_GROOVE_SINGLE_V_BUTT,
            WELD_TYPE_STEEP_FLANKED_BEVEL_GROOVE_SINGLE_BEVEL_BUTT,
            WELD_TYPE_EDGE,
            WELD_TYPE_ISO_SURFACING,
            WELD_TYPE_FOLD,
            WELD_TYPE_INCLINED
        }

        public enum WeldContourEnum
        {
            WELD_CONTOUR_TYPE_NONE = 0,
            WELD_CONTOUR_TYPE_FLUSH,
            WELD_CONTOUR_TYPE_CONVEX,
            WELD_CONTOUR_TYPE_CONCAVE
        }

        public enum WeldFinishEnum
        {
            FINISH_NONE = 0,
            FINISH_CHIP_AND_GRIND_FLUSH,
            FINISH_HAM,
            FINISH_MACHINED,
            FINISH_SHARPENED,
            FINISH_SQUARE_HEAD_BACK
        }

        public enum WeldProcessTypeEnum
        {
            WELD_PROCESS_TYPE_MANUAL = 0,
            WELD_PROCESS_TYPE_MIG,
            WELD_PROCESS_TYPE_TIG,
            WELD_PROCESS_TYPE_SUBMERGED,
            WELD_PROCESS_TYPE_FLUX,
            WELD_PROCESS_TYPE_FOLD
        }

        public enum WeldNDTInspectionEnum
        {
            WELD_NDT_TYPE_SINGLE = 0,
            WELD_NDT_TYPE_LIQUID,
            WELD_NDT_TYPE_RADIATION,
            WELD_NDT_TYPE_ULTRA_SONIC,
            WELD_NDT_TYPE_MAGNETIC
        }

        public enum WeldElectrodeClassificationEnum
        {
            WELD_ELECTRODE_CLASSIFICATION_TYPE_E38 = 0,
            WELD_ELECTRODE_CLASSIFICATION_TYPE_E43,
            WELD_ELECTRODE_CLASSIFICATION_TYPE_E48,
            WELD_ELECTRODE_CLASSIFICATION_TYPE_E49,
            WELD_ELECTRODE_CLASSIFICATION_TYPE_E55,
            WELD_ELECTRODE_CLASSIFICATION_TYPE_E57,
            WELD_ELECTRODE_CLASSIFICATION_TYPE_E62
        }

        /// <summary>
        /// In Tekla Structures, BaseWeld is abstract, and the welds that are created are Weld or
        /// PolygonWeld. In this stub, a &lt;Weld&gt; element becomes a BaseWeld directly, and only
        /// library code can construct one.
        /// </summary>
        internal BaseWeld()
        {
        }

        internal override bool HasPhase
        {
            get { return true; }
        }

        /// <summary>
        /// MainObject and SecondaryObject have only getters here and come from the MainPart and
        /// SecondaryPart ids in the file. In Tekla Structures they can be set before the weld is
        /// inserted.
        /// </summary>
        public ModelObject MainObject
        {
            get { return Store.CreateById(Values.Int(Element, "MainPart", 0)); }
        }

        public ModelObject SecondaryObject
        {
            get { return Store.CreateById(Values.Int(Element, "SecondaryPart", 0)); }
        }

        /// <summary>
        /// The weld type, size, contour, finish and process settings from here on are also
        /// read-only in this stub. Tekla Structures lets them be set.
        /// </summary>
        public WeldTypeEnum TypeAbove
        {
            get { return Values.Enum(Element, "TypeAbove", WeldTypeEnum.WELD_TYPE_NONE); }
        }

        public WeldTypeEnum TypeBelow
        {
            get { return Values.Enum(Element, "TypeBelow", WeldTypeEnum.WELD_TYPE_NONE); }
        }

        public double SizeAbove
        {
            get { return Values.Double(Element, "SizeAbove", 0.0); }
        }

        public double SizeBelow
        {
            get { return Values.Double(Element, "SizeBelow", 0.0); }
        }

        public WeldContourEnum ContourAbove
        {
            get { return Values.Enum(Element, "ContourAbove", WeldContourEnum.WELD_CONTOUR_TYPE_NONE); }
        }

        public WeldContourEnum ContourBelow
        {
            get { return Values.Enum(Element, "ContourBelow", WeldContourEnum.WELD_CONTOUR_TYPE_NONE); }
        }

        public WeldFinishEnum FinishAbove
        {
            get { return Values.Enum(Element, "FinishAbove", WeldFinishEnum.FINISH_NONE); }
        }

        public WeldFinishEnum FinishBelow
        {
            get { return Values.Enum(Element, "FinishBelow", WeldFinishEnum.FINISH_NONE); }
        }

        public WeldProcessTypeEnum ProcessType
        {
            get { return Values.Enum(Element, "ProcessType", WeldProcessTypeEnum.WELD_PROCESS_TYPE_MANUAL); }
        }

        public WeldNDTInspectionEnum NDTInspection
        {
            get { return Values.Enum(Element, "NDTInspection", WeldNDTInspectionEnum.WELD_NDT_TYPE_SINGLE); }
        }

        public WeldElectrodeClassificationEnum ElectrodeClassification
        {
            get { return Values.Enum(Element, "ElectrodeClassification", WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E38); }
        }

        /// <summary>
        /// LENGTH is the weld length Length="..." from the file.
        /// </summary>
        internal override object ComputeReportProperty(string name)
        {
            if (name == "LENGTH")
            {
                string length = Text("Length");
                return length == null ? null : (object)Values.ParseDouble(length);
            }
            return base.ComputeReportProperty(name);
        }
    }
}
