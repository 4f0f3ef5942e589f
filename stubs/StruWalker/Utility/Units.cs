// Replacement for a library that cannot be had: the viewer's unit types (AC.Shared.Utility).
// Length is held in mm, Area in mm², Volume in mm³ and Mass in kg; the explicit casts from double
// take values in those units.

namespace AC.Shared.Utility
{
    public enum UnitsOfMeasurement
    {
        Metric,
        Imperial
    }

    /// <summary>
    /// Common type of the unit values (Length, Area, Volume, Mass).
    /// </summary>
    public interface IUnit
    {
    }

    public struct Length : IUnit
    {
        private readonly double mMillimeters;

        private Length(double millimeters)
        {
            mMillimeters = millimeters;
        }

        public double Millimeters
        {
            get { return mMillimeters; }
        }

        public static explicit operator Length(double millimeters)
        {
            return new Length(millimeters);
        }
    }

    public struct Area : IUnit
    {
        private readonly double mMillimetersSquared;

        private Area(double millimetersSquared)
        {
            mMillimetersSquared = millimetersSquared;
        }

        public double MillimetersSquared
        {
            get { return mMillimetersSquared; }
        }

        public static explicit operator Area(double millimetersSquared)
        {
            return new Area(millimetersSquared);
        }
    }

    public struct Volume : IUnit
    {
        private readonly double mMillimetersCubed;

        private Volume(double millimetersCubed)
        {
            mMillimetersCubed = millimetersCubed;
        }

        public double MillimetersCubed
        {
            get { return mMillimetersCubed; }
        }

        public static explicit operator Volume(double millimetersCubed)
        {
            return new Volume(millimetersCubed);
        }
    }

    public struct Mass : IUnit
    {
        private readonly double mKilograms;

        private Mass(double kilograms)
        {
            mKilograms = kilograms;
        }

        public double Kilograms
        {
            get { return mKilograms; }
        }

        public static explicit operator Mass(double kilograms)
        {
            return new Mass(kilograms);
        }
    }
}
