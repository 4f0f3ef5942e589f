// Replacement for a library that cannot be had: a coordinate frame of the viewer's geometry
// (AC.Shared.Geometry.CoordinateSystem), an origin and three axes in global coordinates.

namespace AC.Shared.Geometry
{
    public class CoordinateSystem
    {
        public CoordinateSystem(Vector3 axisX, Vector3 axisY, Vector3 axisZ, Vector3 origin)
        {
            AxisX = axisX;
            AxisY = axisY;
            AxisZ = axisZ;
            Origin = origin;
        }

        public Vector3 Origin { get; }

        public Vector3 AxisX { get; }

        public Vector3 AxisY { get; }

        public Vector3 AxisZ { get; }
    }
}
