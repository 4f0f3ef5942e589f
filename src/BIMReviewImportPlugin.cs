/*
 * Registers the BIMReview import as a Tekla Structures plugin that needs no picked input. The file
 * path entered in its form is bound to ImportStructuresData and passed to
 * BIMReviewImport.ImportStruWalkerData when Tekla runs the plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;
using System.Windows.Forms;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Geometry3d;

namespace BIMReview
{
    // parameters that will be accessible from the popup window
    public class ImportStructuresData
    {
        /// <summary>
        /// Binds this field to the plugin attribute named input_file_path, which the plugin form
        /// fills in.
        /// </summary>
        [StructuresField("input_file_path")]
        public string input_file_path;
    }

    /// <summary>
    /// Declares the plugin name, says it depends on no input objects, and names the form class used
    /// as its dialog.
    /// </summary>
    [Plugin("BIMReviewImport")]
    [InputObjectDependency(InputObjectDependency.NONE)]
    [PluginUserInterface("BIMReview.ImportPluginForm")]

    public class BIMReviewImportPlugin : PluginBase
    {
        #region Fields
        private readonly ImportStructuresData mInputData;
        #endregion

        #region Constructors
        public BIMReviewImportPlugin(ImportStructuresData data)
        {
            this.mInputData = data;
        }
        #endregion

        #region PluginBase overrides
        // define the input you want
        public override List<InputDefinition> DefineInput()
        {
            // list of picked inputs
            var picked = new List<InputDefinition>();
            // Returning an empty list means Tekla does not ask the user to pick anything before
            // Run.
            return picked;
        }

        // modify Tekla model based on the data
        public override bool Run(List<InputDefinition> Input)
        {
            try
            {
                var import = new BIMReviewImport();
                import.ImportStruWalkerData(mInputData.input_file_path);
            }
            catch (Exception Exc)
            {
                // Shows the full exception text, including the stack trace, for failures not
                // handled inside the import, such as deserialization errors.
                MessageBox.Show(Exc.ToString());
            }
            // Always reports success to Tekla, even after an exception.
            return true;
        }
        #endregion
    }
}
