// Replacement for a library that cannot be had: internal text forms of the typed values a review
// file holds (invariant culture, round-trip formats), with a short name per type.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using AC.Shared.Geometry;
using AC.Shared.Utility;

namespace AC.Applications.StruWalker.Controls
{
    /// <summary>
    /// Turns typed attribute values into invariant-culture text and back, using a short type name
    /// written beside each value. Format chooses the text from the value's runtime type, and
    /// TypeName gives the name that Parse later switches on. ResolveType maps those names back to
    /// types, falling back to Type.GetType for other names. A double or float is first written with
    /// "R" and is rewritten with G17 or G9 when that text does not parse back to the same value.
    /// Vectors, number lists and 12-number transforms are written as space-separated doubles. A
    /// colour is written as its known name or as #AARRGGBB hex, and an empty colour is written as
    /// null.
    /// </summary>
    internal static class AttributeValueCodec
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        // The types an attribute value may have, by the name written to the file.
        private static readonly Dictionary<string, Type> AttributeTypes = new Dictionary<string, Type>
        {
            { "string", typeof(string) },
            { "int", typeof(int) },
            { "float", typeof(float) },
            { "double", typeof(double) },
            { "bool", typeof(bool) },
            { "DateTime", typeof(DateTime) },
            { "Length", typeof(Length) },
            { "Area", typeof(Area) },
            { "Volume", typeof(Volume) },
            { "Mass", typeof(Mass) },
            { "Vector3", typeof(Vector3) }
        };

        internal static bool IsAttributeType(Type type)
        {
            return AttributeTypes.ContainsValue(type);
        }

        /// <summary>
        /// The short name of an attribute type, or the assembly-qualified name of any other type.
        /// </summary>
        internal static string TypeName(Type type)
        {
            if (type == null)
            {
                return null;
            }
            if (type == typeof(Guid))
            {
                return "Guid";
            }
            foreach (var pair in AttributeTypes)
            {
                if (pair.Value == type)
                {
                    return pair.Key;
                }
            }
            return type.AssemblyQualifiedName;
        }

        internal static Type ResolveType(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name == "Guid")
            {
                return typeof(Guid);
            }
            Type type;
            if (AttributeTypes.TryGetValue(name, out type))
            {
                return type;
            }
            type = Type.GetType(name, false);
            if (type == null)
            {
                throw new FormatException(string.Format("Unknown type '{0}' in the review file.", name));
            }
            return type;
        }

        internal static string Format(object value)
        {
            if (value is string)
            {
                return (string)value;
            }
            if (value is int)
            {
                return ((int)value).ToString(Invariant);
            }
            if (value is float)
            {
                return FormatFloat((float)value);
            }
            if (value is double)
            {
                return FormatDouble((double)value);
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("o", Invariant);
            }
            if (value is Length)
            {
                return FormatDouble(((Length)value).Millimeters);
            }
            if (value is Area)
            {
                return FormatDouble(((Area)value).MillimetersSquared);
            }
            if (value is Volume)
            {
                return FormatDouble(((Volume)value).MillimetersCubed);
            }
            if (value is Mass)
            {
                return FormatDouble(((Mass)value).Kilograms);
            }
            if (value is Vector3)
            {
                return FormatVector((Vector3)value);
            }
            if (value is Guid)
            {
                return ((Guid)value).ToString("D");
            }
            throw new NotSupportedException(string.Format("Values of type {0} cannot be written to a review file.", value == null ? "null" : value.GetType().FullName));
        }

        internal static object Parse(string typeName, string text)
        {
            switch (typeName)
            {
                case "string": return text;
                case "int": return int.Parse(text, NumberStyles.Integer, Invariant);
                case "float": return float.Parse(text, NumberStyles.Float, Invariant);
                case "double": return ParseDouble(text);
                case "bool": return bool.Parse(text);
                case "DateTime": return DateTime.ParseExact(text, "o", Invariant, DateTimeStyles.RoundtripKind);
                case "Length": return (Length)ParseDouble(text);
                case "Area": return (Area)ParseDouble(text);
                case "Volume": return (Volume)ParseDouble(text);
                case "Mass": return (Mass)ParseDouble(text);
                case "Vector3": return ParseVector(text);
                case "Guid": return Guid.Parse(text);
                default: throw new FormatException(string.Format("Unknown value type '{0}' in the review file.", typeName));
            }
        }

        internal static string FormatDouble(double value)
        {
            string text = value.ToString("R", Invariant);
            if (!double.IsNaN(value) && double.Parse(text, NumberStyles.Float, Invariant) != value)
            {
                text = value.ToString("G17", Invariant);
            }
            return text;
        }

        private static string FormatFloat(float value)
        {
            string text = value.ToString("R", Invariant);
            if (!float.IsNaN(value) && float.Parse(text, NumberStyles.Float, Invariant) != value)
            {
                text = value.ToString("G9", Invariant);
            }
            return text;
        }

        internal static double ParseDouble(string text)
        {
            return double.Parse(text, NumberStyles.Float, Invariant);
        }

        internal static string FormatVector(Vector3 vector)
        {
            return FormatDouble(vector.X) + " " + FormatDouble(vector.Y) + " " + FormatDouble(vector.Z);
        }

        internal static Vector3 ParseVector(string text)
        {
            double[] values = ParseDoubles(text);
            if (values.Length != 3)
            {
                throw new FormatException(string.Format("'{0}' is not a vector.", text));
            }
            return new Vector3(values[0], values[1], values[2]);
        }

        internal static string FormatDoubles(IEnumerable<double> values)
        {
            return string.Join(" ", values.Select(FormatDouble));
        }

        internal static double[] ParseDoubles(string text)
        {
            return text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseDouble).ToArray();
        }

        internal static int[] ParseInts(string text)
        {
            return text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(token => int.Parse(token, NumberStyles.Integer, Invariant)).ToArray();
        }

        internal static string FormatMatrix(Matrix4 matrix)
        {
            return FormatDoubles(matrix.Matrix3.ToArray().Concat(new[] { matrix.Translation.X, matrix.Translation.Y, matrix.Translation.Z }));
        }

        internal static Matrix4 ParseMatrix(string text)
        {
            double[] m = ParseDoubles(text);
            if (m.Length != 12)
            {
                throw new FormatException("A transform needs 12 numbers.");
            }
            return new Matrix4(new Matrix3(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8]), new Vector3(m[9], m[10], m[11]));
        }

        /// <summary>
        /// Null for an empty colour, the name of a known colour, else #AARRGGBB.
        /// </summary>
        internal static string FormatColor(Color color)
        {
            if (color.IsEmpty)
            {
                return null;
            }
            if (color.IsKnownColor)
            {
                return color.Name;
            }
            return "#" + color.ToArgb().ToString("X8", Invariant);
        }

        internal static Color ParseColor(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Color.Empty;
            }
            if (text[0] == '#')
            {
                return Color.FromArgb(int.Parse(text.Substring(1), NumberStyles.HexNumber, Invariant));
            }
            return Color.FromName(text);
        }
    }
}
