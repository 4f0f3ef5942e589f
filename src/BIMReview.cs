/*
 * Holds the export options as public fields tagged with StructuresField names, and flattens them
 * into a name-to-value dictionary by reflection. Also defines the Tekla plugin that runs an export
 * with those options. The plugin receives an ExportStructuresData in its constructor, and Run
 * turns it into the dictionary and hands it to BIMReviewExport. Which export method Run calls
 * depends only on whether an output file path was given.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AC.Applications.StruWalker;
using AC.Applications.StruWalker.Controls;
using AC.Applications.StruWalker.Controls.Profiles;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;
using tsm = Tekla.Structures.Model;
using Profile = AC.Applications.StruWalker.Controls.Profiles.Profile;

namespace BIMReview
{
    public class ExportStructuresData
    {
        /// <summary>
        /// Each key must match both the StructuresField tag and the attribute name in the plugin
        /// dialog, and DataAsDictionary uses the same strings as dictionary keys.
        /// </summary>
        public const string OutputFilePathKey = "output_file_path";
        public const string SelectedPartsKey = "selected_parts_only";
        public const string ExportDrawingsKey = "export_drawings";
        public const string DrawingFileFolderKey = "drawing_file_folder";
        public const string ExportCamFilesKey = "export_cam_files";
        public const string CamFileFolderKey = "cam_file_folder";
        public const string ExportGanttChartsKey = "export_gantt_charts";
        public const string PlatesUsStyleKey = "plates_us_style";
        public const string PlatePrefixKey = "plate_prefixes";
        public const string NewPlatePrefixKey = "new_prefix";
        public const string SplitBoltsKey = "split_bolts";

        [StructuresField(OutputFilePathKey)]
        public string output_file_path;

        /// <summary>
        /// Integer flags, which the form sets to 0 or 1.
        /// </summary>
        [StructuresField(SelectedPartsKey)]
        public int selected_parts_only;

        [StructuresField(ExportDrawingsKey)]
        public int export_drawings;

        [StructuresField(DrawingFileFolderKey)]
        public string drawing_file_folder;

        [StructuresField(ExportCamFilesKey)]
        public int export_cam_files;
        
        [StructuresField(CamFileFolderKey)]
        public string cam_file_folder;
        
        [StructuresField(ExportGanttChartsKey)]
        public int export_gantt_charts;
        
        [StructuresField(PlatesUsStyleKey)]
        public int plates_us_style;
        
        [StructuresField(PlatePrefixKey)]
        public string plate_prefixes;
            
        [StructuresField(NewPlatePrefixKey)]
        public string new_prefix;

        [StructuresField(SplitBoltsKey)]
        public int split_bolts;

        public Dictionary<string, object> DataAsDictionary()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // GetFields also returns the public key constants, but they carry no StructuresField
            // attribute and are skipped. Field order is not guaranteed, so callers should look
            // values up by key.
            System.Reflection.FieldInfo[] info = typeof(ExportStructuresData).GetFields();
            foreach (var field in info)
            {
                object[] attrs = field.GetCustomAttributes(typeof(StructuresFieldAttribute), false);
                if (attrs.Length > 0)
                {
                    StructuresFieldAttribute attr = (StructuresFieldAttribute)attrs[0];
                    // If two fields were tagged with the same name, Add would throw
                    // ArgumentException. Values are boxed, and string fields that were never set
                    // are stored as null.
                    data.Add(attr.AttributeName, field.GetValue(this));
                }
            }

            return data;
        }
    }

    /// <summary>
    /// Tekla Structures plugin for exporting model data to a BIM-Review file.
    /// </summary>
    [Plugin("BIMReviewExport")]
    [PluginUserInterface("BIMReview.ExportPluginForm")]
    [InputObjectDependency(PluginBase.InputObjectDependency.INDEPENDENT)]
    public class BIMReviewExportPlugin : PluginBase
    {
        private readonly ExportStructuresData mInputData;

        public BIMReviewExportPlugin(ExportStructuresData data)
        {
            this.mInputData = data;
        }

        public class UserInterfaceDefinition
        {          
            /// <summary>
            /// This dialog layout exposes only output_file_path, as a file picker that defaults to
            /// Model.bswx. Its attribute name matches OutputFilePathKey, so the chosen path lands
            /// in that field.
            /// </summary>
            public const string PluginInterface =
                "page(\"TeklaStructures\",\"\")\n" + 
                "{\n" + 
                "    plugin(1, BIMReviewExportPlugin)\n" + 
                "    {\n" + 
                "        tab_page(\"exporttest\", \"Export parameters\", 1)\n" + 
                "        {\n" +
                "          attribute(\"output_file_path\", \"Output file path\", file_out, \"%s\", none, none, \"0.0\", \"0.0\")\n" + 
                "           {\n" + 
                "              value(\"Model.bswx\", 1)\n" +
                "           }\n" + 
                "        }\n" +
                "    }\n" + 
                "}\n";
        }

        public override List<InputDefinition> DefineInput()
        {
            // The list is empty because the plugin is input-independent and asks the user to pick
            // nothing.
            List<InputDefinition> input = new List<InputDefinition>();
            return input;
        }

        public override bool Run(List<InputDefinition> Input)
        {
            try
            {
                BIMReviewExport export = new BIMReviewExport();
                Dictionary<string, object> data = this.mInputData.DataAsDictionary();

                // A null or empty output path selects ExportBIMReviewFile, and any other path
                // selects CreateBIMReviewModel. Both receive the same dictionary.
                if (string.IsNullOrEmpty(this.mInputData.output_file_path))
                {
                    export.ExportBIMReviewFile(data);
                }
                else
                {
                    export.CreateBIMReviewModel(data);
                }
            }
            catch (Exception exc)
            {
                // Any failure is shown in full, stack trace included, and returning false reports
                // the run to Tekla as failed.
                MessageBox.Show(exc.ToString());
                return false;
            }
            return true;
        }
    }
}
