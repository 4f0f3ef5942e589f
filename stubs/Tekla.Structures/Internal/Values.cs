// Stand-in for the CAD host's Tekla.Structures API: reading and writing values in the model file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Internal
{
    /// <summary>
    /// Attribute parsing for model.xml (invariant culture) and the typed-value rules shared by
    /// user properties and report properties.
    /// </summary>
    internal static class Values
    {
        private static readonly char[] NumberSeparators = { ' ', '\t', '\r', '\n', ',' };

        internal static string Text(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        internal static string Text(XElement element, string name, string defaultValue)
        {
            return Text(element, name) ?? defaultValue;
        }

        internal static double Double(XElement element, string name, double defaultValue)
        {
            string text = Text(element, name);
            return string.IsNullOrWhiteSpace(text) ? defaultValue : ParseDouble(text);
        }

        internal static int Int(XElement element, string name, int defaultValue)
        {
            string text = Text(element, name);
            return string.IsNullOrWhiteSpace(text) ? defaultValue : int.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }

        internal static bool Bool(XElement element, string name, bool defaultValue)
        {
            string text = Text(element, name);
            if (string.IsNullOrWhiteSpace(text))
            {
                return defaultValue;
            }
            bool value;
            if (TryParseBool(text, out value))
            {
                return value;
            }
            throw new FormatException(string.Format("{0}=\"{1}\" on <{2}> is not true/false", name, text, element.Name.LocalName));
        }

        internal static bool TryParseBool(string text, out bool value)
        {
            switch (text.Trim().ToUpperInvariant())
            {
                case "TRUE":
                case "1":
                case "YES":
                    value = true;
                    return true;
                case "FALSE":
                case "0":
                case "NO":
                    value = false;
                    return true;
                default:
                    value = false;
                    return false;
            }
        }

        internal static T Enum<T>(XElement element, string name, T defaultValue) where T : struct
        {
            string text = Text(element, name);
            if (string.IsNullOrWhiteSpace(text))
            {
                return defaultValue;
            }
            return (T)System.Enum.Parse(typeof(T), text.Trim(), true);
        }

        internal static DateTime Date(XElement element, string name)
        {
            string text = Text(element, name);
            if (string.IsNullOrWhiteSpace(text))
            {
                return DateTime.MinValue;
            }
            return DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        internal static double ParseDouble(string text)
        {
            return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "x y z" (spaces or commas) as a point; null when the text is empty.
        /// </summary>
        internal static Point ParsePoint(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            string[] parts = text.Split(NumberSeparators, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3)
            {
                throw new FormatException("A point needs three numbers: \"" + text + "\"");
            }
            return new Point(ParseDouble(parts[0]), ParseDouble(parts[1]), ParseDouble(parts[2]));
        }

        internal static Point Point(XElement element, string name)
        {
            return ParsePoint(Text(element, name));
        }

        /// <summary>
        /// Points separated by ';', e.g. "0 0 0; 6000 0 0".
        /// </summary>
        internal static List<Point> Points(XElement element, string name)
        {
            var points = new List<Point>();
            string text = Text(element, name);
            if (!string.IsNullOrWhiteSpace(text))
            {
                foreach (string part in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!string.IsNullOrWhiteSpace(part))
                    {
                        points.Add(ParsePoint(part));
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Object ids separated by spaces or commas.
        /// </summary>
        internal static List<int> Ids(XElement element, string name)
        {
            var ids = new List<int>();
            string text = Text(element, name);
            if (!string.IsNullOrWhiteSpace(text))
            {
                foreach (string part in text.Split(NumberSeparators, StringSplitOptions.RemoveEmptyEntries))
                {
                    ids.Add(int.Parse(part, CultureInfo.InvariantCulture));
                }
            }
            return ids;
        }

        internal static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static string Format(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        // Typed values: a stored value is a string, an int or a double.

        /// <summary>
        /// Reads a &lt;UserProperty&gt; or &lt;ReportProperty&gt; child (Name, Type
        /// string|int|double, Value); null when the object has none of that name.
        /// </summary>
        internal static object TypedChild(XElement element, string childName, string name)
        {
            XElement child = element.Elements(childName).FirstOrDefault(e => (string)e.Attribute("Name") == name);
            if (child == null)
            {
                return null;
            }
            string type = ((string)child.Attribute("Type") ?? "string").Trim().ToLowerInvariant();
            string text = (string)child.Attribute("Value") ?? child.Value;
            switch (type)
            {
                case "int":
                case "integer":
                    return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
                case "double":
                case "float":
                    return ParseDouble(text);
                case "string":
                    return text;
                default:
                    throw new FormatException(string.Format("Unknown property type \"{0}\" for {1} (use string, int or double)", type, name));
            }
        }

        internal static void SetTypedChild(XElement element, string childName, string name, object value)
        {
            XElement child = element.Elements(childName).FirstOrDefault(e => (string)e.Attribute("Name") == name);
            if (child == null)
            {
                child = new XElement(childName, new XAttribute("Name", name));
                element.Add(child);
            }
            string type;
            string text;
            if (value is int)
            {
                type = "int";
                text = Format((int)value);
            }
            else if (value is double)
            {
                type = "double";
                text = Format((double)value);
            }
            else
            {
                type = "string";
                text = (string)value ?? string.Empty;
            }
            child.SetAttributeValue("Type", type);
            child.SetAttributeValue("Value", text);
            child.RemoveNodes();
        }

        /// <summary>
        /// A string read gives strings as they are and numbers as invariant text.
        /// </summary>
        internal static bool Convert(object stored, ref string value)
        {
            if (stored == null)
            {
                return false;
            }
            if (stored is double)
            {
                value = ((double)stored).ToString(CultureInfo.InvariantCulture);
            }
            else if (stored is int)
            {
                value = Format((int)stored);
            }
            else
            {
                value = stored.ToString();
            }
            return true;
        }

        /// <summary>
        /// An int read of a double truncates; a string is not read as a number.
        /// </summary>
        internal static bool Convert(object stored, ref int value)
        {
            if (stored is int)
            {
                value = (int)stored;
                return true;
            }
            if (stored is double)
            {
                value = (int)(double)stored;
                return true;
            }
            return false;
        }

        internal static bool Convert(object stored, ref double value)
        {
            if (stored is double)
            {
                value = (double)stored;
                return true;
            }
            if (stored is int)
            {
                value = (int)stored;
                return true;
            }
            return false;
        }
    }
}
