// Replacement for a library that cannot be had: hole drilling of the viewer's solid model
// (AC.Shared.Geometry.SolidModel.Drill). A hole is described by its entry and exit circles on a
// shared axis; DrillHole records it on the solid (no boolean cut is made).

namespace AC.Shared.Geometry.SolidModel
{
    public static class Drill
    {
        /// <summary>
        /// One end of a hole: a circle (or square) of Radius about Centre, perpendicular to Axis.
        /// A slot is stretched along SlotVector (direction × slot length).
        /// </summary>
        public class Hole
        {
            public enum HoleShape
            {
                Round,
                Square
            }

            public Hole(HoleShape shape, Vector3 centre, Vector3 axis, double radius)
            {
                Shape = shape;
                Centre = centre;
                Axis = axis;
                Radius = radius;
            }

            public HoleShape Shape { get; set; }

            public Vector3 Centre { get; }

            public Vector3 Axis { get; }

            public double Radius { get; set; }

            public Vector3 SlotVector { get; set; }

            internal Hole Copy()
            {
                return new Hole(Shape, Centre, Axis, Radius) { SlotVector = SlotVector };
            }
        }

        /// <summary>
        /// A hole recorded on a solid.
        /// </summary>
        public class DrilledHole
        {
            internal DrilledHole(Hole entry, Hole exit, bool throughAll)
            {
                Entry = entry;
                Exit = exit;
                ThroughAll = throughAll;
            }

            public Hole Entry { get; }

            public Hole Exit { get; }

            public bool ThroughAll { get; }
        }

        /// <summary>
        /// Records the hole from <paramref name="entry"/> to <paramref name="exit"/> on the solid;
        /// false when an argument is missing.
        /// </summary>
        public static bool DrillHole(BrepSolid solid, Hole entry, Hole exit, bool throughAll)
        {
            if (solid == null || entry == null || exit == null)
            {
                return false;
            }
            solid.AddDrilledHole(new DrilledHole(entry, exit, throughAll));
            return true;
        }
    }
}
