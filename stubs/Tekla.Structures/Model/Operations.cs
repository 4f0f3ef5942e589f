// Stand-in for the CAD host's Tekla.Structures API: NC file output and macros.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Model.Operations
{
    /// <summary>
    /// Imitates the host's NC export and macro lookup against the open model. Both NC methods
    /// gather parts: either the selected parts plus the main and secondary parts of selected
    /// assemblies, or every part in the model. WriteNCFiles groups them by PART_POS and writes one
    /// short DSTV text per position, of the kind the settings name asks for. Each public method
    /// returns false when no model is open.
    /// </summary>
    public static class Operation
    {
        private const string PlateSettings = "DSTV for plates";
        private const string ProfileSettings = "DSTV for profiles";

        /// <summary>
        /// NC files for the selected parts and the parts of the selected assemblies.
        /// </summary>
        public static bool CreateNCFilesFromSelected(string settingsName, string folder)
        {
            ModelFile file = ModelFile.OpenCurrent();
            if (file == null)
            {
                return false;
            }
            var parts = new List<Part>();
            foreach (ModelObject selected in file.CreateByIds(file.SelectedIds()))
            {
                if (selected is Part)
                {
                    parts.Add((Part)selected);
                }
                else if (selected is Assembly)
                {
                    var assembly = (Assembly)selected;
                    if (assembly.GetMainPart() is Part)
                    {
                        parts.Add((Part)assembly.GetMainPart());
                    }
                    parts.AddRange(assembly.GetSecondaries().OfType<Part>());
                }
            }
            return WriteNCFiles(settingsName, folder, parts);
        }

        public static bool CreateNCFilesFromAll(string settingsName, string folder)
        {
            ModelFile file = ModelFile.OpenCurrent();
            if (file == null)
            {
                return false;
            }
            return WriteNCFiles(settingsName, folder, file.AllObjects().OfType<Part>());
        }

        /// <summary>
        /// Looks for modeling/&lt;name&gt; in each ';'-separated XS_MACRO_DIRECTORY folder. The
        /// stand-in cannot run the script: it prints "Macro run: &lt;path&gt;" and returns true
        /// when found.
        /// </summary>
        public static bool RunMacro(string name)
        {
            ModelFile file = ModelFile.OpenCurrent();
            string directories = file == null ? null : file.GetOption("XS_MACRO_DIRECTORY");
            if (string.IsNullOrEmpty(directories))
            {
                return false;
            }
            foreach (string directory in directories.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string path = Path.Combine(Path.Combine(directory.Trim(), "modeling"), name);
                if (File.Exists(path))
                {
                    Console.WriteLine("Macro run: " + path);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One file &lt;PART_POS&gt;.nc1 per part position: plates (PROFILE_TYPE B) with the
        /// plate settings, other parts with the profile settings. Parts without a position are
        /// skipped.
        /// </summary>
        private static bool WriteNCFiles(string settingsName, string folder, IEnumerable<Part> parts)
        {
            bool plates;
            // Only these two settings names are accepted here, and any other name returns false
            // with nothing written, unlike the host, which exports with whatever NC settings are
            // saved under the given name.
            if (settingsName == PlateSettings)
            {
                plates = true;
            }
            else if (settingsName == ProfileSettings)
            {
                plates = false;
            }
            else
            {
                return false;
            }
            Directory.CreateDirectory(folder);
            foreach (IGrouping<string, Part> position in parts.GroupBy(PartPosition).Where(g => !string.IsNullOrEmpty(g.Key)))
            {
                Part part = position.First();
                string profileType = string.Empty;
                part.GetReportProperty("PROFILE_TYPE", ref profileType);
                if ((profileType == "B") != plates)
                {
                    continue;
                }
                File.WriteAllText(Path.Combine(folder, position.Key + ".nc1"), DstvText(part, position.Key, position.Count(), profileType));
            }
            return true;
        }

        private static string PartPosition(Part part)
        {
            string position = string.Empty;
            part.GetReportProperty("PART_POS", ref position);
            return position;
        }

        /// <summary>
        /// A short DSTV header: position, material, quantity, profile, code and the main sizes.
        /// </summary>
        private static string DstvText(Part part, string position, int quantity, string profileType)
        {
            string material = string.Empty;
            string profile = string.Empty;
            double length = 0.0, height = 0.0, width = 0.0, flange = 0.0, web = 0.0;
            part.GetReportProperty("MATERIAL", ref material);
            part.GetReportProperty("PROFILE", ref profile);
            part.GetReportProperty("LENGTH", ref length);
            part.GetReportProperty("HEIGHT", ref height);
            part.GetReportProperty("WIDTH", ref width);
            if (profileType == "B")
            {
                // Plates: the plate width goes in the height line, the thickness in the others.
                double thickness = height;
                height = width;
                width = thickness;
                flange = thickness;
                web = thickness;
            }
            else
            {
                part.GetReportProperty("PROFILE.FLANGE_THICKNESS", ref flange);
                part.GetReportProperty("PROFILE.WEB_THICKNESS", ref web);
            }
            var text = new StringBuilder();
            text.AppendLine("ST");
            text.AppendLine("** " + position + ".nc1 written by the Tekla.Structures stand-in");
            text.AppendLine("  1");
            text.AppendLine("  1");
            text.AppendLine("  " + position);
            text.AppendLine("  " + material);
            text.AppendLine("  " + quantity.ToString(CultureInfo.InvariantCulture));
            text.AppendLine("  " + profile);
            text.AppendLine("  " + DstvCode(profileType));
            foreach (double size in new[] { length, height, width, flange, web })
            {
                text.AppendLine("  " + size.ToString("0.00", CultureInfo.InvariantCulture));
            }
            text.AppendLine("EN");
            return text.ToString();
        }

        private static string DstvCode(string profileType)
        {
            switch (profileType)
            {
                case "I": return "I";
                case "U":
                case "C": return "U";
                case "L": return "L";
                case "T": return "T";
                case "P": return "M";
                case "RO": return "RO";
                case "B": return "B";
                default: return "SO";
            }
        }
    }
}
