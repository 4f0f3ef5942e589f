/*
 * Shows a Tekla Structures plugin dialog that collects options for a BIMReview export and passes
 * them to BIMReviewExport when OK is clicked. The designer code binds each control to an attribute
 * name through structuresExtender. The OK handler reads the same controls into a dictionary keyed
 * by those names, turning each checkbox into 1 or 0. ToggleProfileNamingOptions enables the
 * plate-naming controls only when a prefix list is present. It runs on load, when the prefix text
 * changes, and after saved attributes load. The output browse handler also sets a static file
 * version on BIMReviewExport before any export reads it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Tekla.Structures.Dialog;
using Tekla.Structures.Dialog.UIControls;


namespace BIMReview
{
    public class ExportPluginForm : Tekla.Structures.Dialog.PluginFormBase
    {
        private static bool FirstTime = true;

        public ExportPluginForm()
        {
            InitializeComponent();

            this.mTabControl.BackColor = this.mParametersPage.BackColor;  // For some reason doesn't work in designer

            // Set translations
            mOutputPathCheckbox.Text = BIMReviewStrings.OutputFilePathCaption;
            mSelectedOnlyCheckBox.Text = BIMReviewStrings.SelectedObjectsOnlyCaption;
            mAttachDrawingCheckBox.Text = BIMReviewStrings.AttachDXFFilesCaption;
            mDrawingFolderCheckBox.Text = BIMReviewStrings.DXFFileFolderCaption;
            mAttachCamCheckBox.Text = BIMReviewStrings.AttachNCFilesCaption;
            mCamFileFolderCheckBox.Text = BIMReviewStrings.NCFileFolderCaption;
            mAttachGanttChartsCheckBox.Text = BIMReviewStrings.AttachGanttChartsCaption;
        }

        /// <summary>
        /// Enables the new-prefix box and the thickness-only checkbox only when the prefix list
        /// holds a non-whitespace character. For example, "PLT, FLT" enables them, while "" or "
        /// " disables them.
        /// </summary>
        private void ToggleProfileNamingOptions()
        {
            bool checkTextBoxValues = !String.IsNullOrWhiteSpace(mPlateProfilePrefixesTextBox.Text);
            mNewPlateProfileTextBox.Enabled = checkTextBoxValues;
            mPlateProfilesUSStyleOptionCheckBox.Enabled = checkTextBoxValues;
        }

        /// <summary>
        /// Calls base.OnLoad first, then sets the defaults, and only then syncs the enabled state
        /// of the naming controls with whatever prefix text is present.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set default values for options (will be overridden later by any values from previous run)
            this.mSelectedOnlyOptionCheckBox.Checked = true;
            this.mAttachDrawingOptionCheckBox.Checked = true;
            this.mAttachCamOptionCheckBox.Checked = true;
            this.mAttachGanttChartsOptionCheckBox.Checked = true;
            // This default is unchecked, unlike the other option defaults above it.
            this.mPlateProfilesUSStyleOptionCheckBox.Checked = false;

            // Set profile naming option enabled state 
            ToggleProfileNamingOptions();

            FirstTime = false;
       }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Looks for the help file in the folder of the executing assembly and opens topic id
            // "1".
            string fileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            fileName = Path.Combine(fileName, "BIMReviewPluginHelp.chm");
            Help.ShowHelp(this, fileName, HelpNavigator.TopicId, "1");
            // Marking the event handled stops the help request from being processed further.
            hevent.Handled = true;
        }

        /// <summary>
        /// Every checkbox is stored as an integer, 1 or 0, and every text box as its raw text,
        /// including empty strings. Any exception from the export is shown as a message box, and
        /// the form closes afterwards either way.
        /// </summary>
        void ControlButtons_OkClicked(object sender, EventArgs e)
        {
            try
            {
                Dictionary<string, Object> curOptions = new Dictionary<string, Object>();

                // Collect current parameter values from the form into a dictionary
                curOptions.Add("selected_parts_only", mSelectedOnlyOptionCheckBox.Checked == true ? 1 : 0);
                curOptions.Add("export_cam_files", this.mAttachCamOptionCheckBox.Checked == true ? 1 : 0);
                curOptions.Add("cam_file_folder", mCamFolderTextBox.Text);
                curOptions.Add("export_drawings", this.mAttachDrawingOptionCheckBox.Checked == true ? 1 : 0);
                curOptions.Add("drawing_file_folder", mDrawingFolderTextBox.Text);
                curOptions.Add("export_gantt_charts", this.mAttachGanttChartsOptionCheckBox.Checked == true ? 1 : 0);
                curOptions.Add("plate_prefixes", mPlateProfilePrefixesTextBox.Text);
                curOptions.Add("plates_us_style", this.mPlateProfilesUSStyleOptionCheckBox.Checked == true ? 1 : 0);
                curOptions.Add("new_prefix", this.mNewPlateProfileTextBox.Text);
                curOptions.Add("split_bolts", this.mSplitBoltsOptionCheckBox.Checked == true ? 1 : 0);

                BIMReviewExport export = new BIMReviewExport();

                // Export model with output path from text box
                if (String.IsNullOrEmpty(mOutputPathTextBox.Text)) export.ExportBIMReviewFile(curOptions);

                // Export model with output path from dialog
                else
                {
                    // The output_file_path key is added only in this branch, so the dictionary
                    // passed to ExportBIMReviewFile never contains it.
                    curOptions.Add("output_file_path", mOutputPathTextBox.Text);
                    export.CreateBIMReviewModel(curOptions);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            Close();
        }

        void ToggleButton_Clicked(object sender, EventArgs e)
        {
            // ToggleSelection comes from PluginFormBase. The button that raises this event is set
            // invisible in InitializeComponent.
            this.ToggleSelection();
        }

        void ControlButtons_CancelClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void OutputBrowseButton_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog outputFileDialog = new SaveFileDialog()) {

                // Start the dialog in the folder of the current model
                Tekla.Structures.Model.Model model = new Tekla.Structures.Model.Model();
                // The current model's path seeds the dialog's starting folder and is also used
                // below to shorten the chosen path.
                Tekla.Structures.Model.ModelInfo modelInfo = model.GetInfo();
                outputFileDialog.InitialDirectory = modelInfo.ModelPath;
                   // Both filter entries match *.bswx and differ only in their caption, so the
                   // entry the user picks decides the version below.
                   outputFileDialog.Filter = AC.Shared.StruCad.StruCadSystemStrings.StruWalkerFileCaption + " V8 (*.bswx)|*.bswx|" + AC.Shared.StruCad.StruCadSystemStrings.StruWalkerFileCaption + " V6 (*.bswx)|*.bswx";
                if (outputFileDialog.ShowDialog() == DialogResult.OK) {
                    // FilterIndex is 1-based, so the first entry sets version 14 and the second
                    // sets 4. The value is static and stays in effect for later exports.
                    if (outputFileDialog.FilterIndex == 1) BIMReviewExport.BIMReviewFileVersion = 14;
                    else BIMReviewExport.BIMReviewFileVersion = 4;

                    String outputPathStr = outputFileDialog.FileName;

                    // Resize file path to shortest relative length
                    if (Path.GetDirectoryName(outputPathStr).StartsWith(modelInfo.ModelPath)) {
                        outputPathStr = outputPathStr.Replace(modelInfo.ModelPath, ".");
                    }

                    mOutputPathTextBox.Text = outputPathStr;
                }
            }
        }

        private void BrowseDrawingButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog()) {
                // Only an OK result overwrites the text box, so cancelling keeps the previous
                // folder.
                if (folderDialog.ShowDialog() == DialogResult.OK) this.mDrawingFolderTextBox.Text = folderDialog.SelectedPath;
            }
        }

        private void BrowseCamButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog()) {
                // Only an OK result overwrites the text box, so cancelling keeps the previous
                // folder.
                if (folderDialog.ShowDialog() == DialogResult.OK) this.mCamFolderTextBox.Text = folderDialog.SelectedPath;
            }
        }

        private void UserAttributesButton_Click(object sender, EventArgs e)
        {
            // Opens the same attributes form modally, passing false. The report-properties button
            // below passes true.
            using (var form = new UserAttributesForm(false)) form.ShowDialog();
        }

        private void ReportPropertiesButton_Click(object sender, EventArgs e)
        {
            using (var form = new UserAttributesForm(true)) form.ShowDialog();
        }

        /// <summary>
        /// Must be able to refresh any form dynamic state when load a set of saved attributes (they are all loaded before this event is called)
        /// </summary>
        private void TemplateControls_AttributesLoaded(object sender, EventArgs e)
        {
            ToggleProfileNamingOptions();
        }

        /// <summary>
        /// Re-evaluates the enabled state on every keystroke in the prefix list.
        /// </summary>
        private void PlateProfilePrefixesTextBox_TextChanged(object sender, EventArgs e)
        {
            ToggleProfileNamingOptions();
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip created in InitializeComponent, so it is disposed here
            // together with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each option is a pair of controls sharing one attribute name: a filter checkbox with
        /// SetIsFilter true bound by Checked, and a value control typed Integer or String. Layout
        /// stays suspended until all controls are added to the tab pages.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportPluginForm));
            this.mOutputPathCheckbox = new System.Windows.Forms.CheckBox();
            this.mOutputPathTextBox = new System.Windows.Forms.TextBox();
            this.mOutputBrowseButton = new System.Windows.Forms.Button();
            this.mControlButtons = new Tekla.Structures.Dialog.UIControls.OkCancel();
            this.mToggleButton = new System.Windows.Forms.Button();
            this.mSelectedOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.mSelectedOnlyOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.mAttachCamCheckBox = new System.Windows.Forms.CheckBox();
            this.mAttachCamOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.mCamFileFolderCheckBox = new System.Windows.Forms.CheckBox();
            this.mCamFolderTextBox = new System.Windows.Forms.TextBox();
            this.mBrowseCamButton = new System.Windows.Forms.Button();
            this.mAttachDrawingCheckBox = new System.Windows.Forms.CheckBox();
            this.mAttachDrawingOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.mDrawingFolderCheckBox = new System.Windows.Forms.CheckBox();
            this.mDrawingFolderTextBox = new System.Windows.Forms.TextBox();
            this.mBrowseDrawingButton = new System.Windows.Forms.Button();
            this.mAttachGanttChartsCheckBox = new System.Windows.Forms.CheckBox();
            this.mAttachGanttChartsOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.mTabControl = new System.Windows.Forms.TabControl();
            this.mParametersPage = new System.Windows.Forms.TabPage();
            this.mReportPropertiesButton = new System.Windows.Forms.Button();
            this.mUserAttributesButton = new System.Windows.Forms.Button();
            this.mProfileNamingPage = new System.Windows.Forms.TabPage();
            this.mNewPlateProfileTextBox = new System.Windows.Forms.TextBox();
            this.mPlateProfilePrefixesTextBox = new System.Windows.Forms.TextBox();
            this.mNewPlateProfilePrefixCheckBox = new System.Windows.Forms.CheckBox();
            this.mPlateProfilePrefixesCheckBox = new System.Windows.Forms.CheckBox();
            this.mPlateProfilesUSStyleOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.mPlateProfilesUSStyleCheckBox = new System.Windows.Forms.CheckBox();
            this.mModelPage = new System.Windows.Forms.TabPage();
            this.mSplitBoltsOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.mSplitBoltsCheckBox = new System.Windows.Forms.CheckBox();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mTabControl.SuspendLayout();
            this.mParametersPage.SuspendLayout();
            this.mProfileNamingPage.SuspendLayout();
            this.mModelPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // mOutputPathCheckbox
            // 
            this.structuresExtender.SetAttributeName(this.mOutputPathCheckbox, "output_file_path");
            this.structuresExtender.SetAttributeTypeName(this.mOutputPathCheckbox, null);
            this.structuresExtender.SetBindPropertyName(this.mOutputPathCheckbox, "Checked");
            this.mOutputPathCheckbox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mOutputPathCheckbox.Checked = true;
            this.mOutputPathCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mOutputPathCheckbox, true);
            this.mOutputPathCheckbox.Location = new System.Drawing.Point(6, 6);
            this.mOutputPathCheckbox.Name = "mOutputPathCheckbox";
            this.mOutputPathCheckbox.Size = new System.Drawing.Size(210, 20);
            this.mOutputPathCheckbox.TabIndex = 1;
            this.mOutputPathCheckbox.Text = "Output file path";
            this.mOutputPathCheckbox.UseVisualStyleBackColor = true;
            // 
            // mOutputPathTextBox
            // 
            this.mOutputPathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mOutputPathTextBox, "output_file_path");
            this.structuresExtender.SetAttributeTypeName(this.mOutputPathTextBox, "String");
            this.structuresExtender.SetBindPropertyName(this.mOutputPathTextBox, "Text");
            this.mOutputPathTextBox.Location = new System.Drawing.Point(219, 6);
            this.mOutputPathTextBox.Name = "mOutputPathTextBox";
            this.mOutputPathTextBox.Size = new System.Drawing.Size(345, 20);
            this.mOutputPathTextBox.TabIndex = 2;
            // 
            // mOutputBrowseButton
            // 
            this.mOutputBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mOutputBrowseButton, null);
            this.structuresExtender.SetAttributeTypeName(this.mOutputBrowseButton, null);
            this.mOutputBrowseButton.AutoEllipsis = true;
            this.structuresExtender.SetBindPropertyName(this.mOutputBrowseButton, null);
            this.mOutputBrowseButton.Location = new System.Drawing.Point(570, 6);
            this.mOutputBrowseButton.Name = "mOutputBrowseButton";
            this.mOutputBrowseButton.Size = new System.Drawing.Size(21, 20);
            this.mOutputBrowseButton.TabIndex = 3;
            this.mOutputBrowseButton.Text = "...";
            this.mOutputBrowseButton.UseVisualStyleBackColor = true;
            this.mOutputBrowseButton.Click += new System.EventHandler(this.OutputBrowseButton_Click);
            // 
            // mControlButtons
            // 
            this.structuresExtender.SetAttributeName(this.mControlButtons, null);
            this.structuresExtender.SetAttributeTypeName(this.mControlButtons, null);
            this.structuresExtender.SetBindPropertyName(this.mControlButtons, null);
            this.mControlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mControlButtons.Location = new System.Drawing.Point(0, 314);
            this.mControlButtons.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.mControlButtons.Name = "mControlButtons";
            this.mControlButtons.Padding = new System.Windows.Forms.Padding(10, 0, 20, 10);
            this.mControlButtons.Size = new System.Drawing.Size(624, 43);
            this.mControlButtons.TabIndex = 13;
            this.mControlButtons.OkClicked += new System.EventHandler(this.ControlButtons_OkClicked);
            this.mControlButtons.CancelClicked += new System.EventHandler(this.ControlButtons_CancelClicked);
            // 
            // mToggleButton
            // 
            this.structuresExtender.SetAttributeName(this.mToggleButton, null);
            this.structuresExtender.SetAttributeTypeName(this.mToggleButton, null);
            this.structuresExtender.SetBindPropertyName(this.mToggleButton, null);
            this.mToggleButton.Image = ((System.Drawing.Image)(resources.GetObject("mToggleButton.Image")));
            this.mToggleButton.Location = new System.Drawing.Point(437, 326);
            this.mToggleButton.Name = "mToggleButton";
            this.mToggleButton.Size = new System.Drawing.Size(84, 24);
            this.mToggleButton.TabIndex = 12;
            this.mToggleButton.UseVisualStyleBackColor = true;
            this.mToggleButton.Visible = false;
            this.mToggleButton.Click += new System.EventHandler(this.ToggleButton_Clicked);
            // 
            // mSelectedOnlyCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mSelectedOnlyCheckBox, "selected_parts_only");
            this.structuresExtender.SetAttributeTypeName(this.mSelectedOnlyCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mSelectedOnlyCheckBox, "Checked");
            this.mSelectedOnlyCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mSelectedOnlyCheckBox.Checked = true;
            this.mSelectedOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mSelectedOnlyCheckBox, true);
            this.mSelectedOnlyCheckBox.Location = new System.Drawing.Point(6, 32);
            this.mSelectedOnlyCheckBox.Name = "mSelectedOnlyCheckBox";
            this.mSelectedOnlyCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mSelectedOnlyCheckBox.TabIndex = 4;
            this.mSelectedOnlyCheckBox.Text = "Selected objects only";
            this.mSelectedOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // mSelectedOnlyOptionCheckBox
            // 
            this.mSelectedOnlyOptionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mSelectedOnlyOptionCheckBox, "selected_parts_only");
            this.structuresExtender.SetAttributeTypeName(this.mSelectedOnlyOptionCheckBox, "Integer");
            this.structuresExtender.SetBindPropertyName(this.mSelectedOnlyOptionCheckBox, "Checked");
            this.mSelectedOnlyOptionCheckBox.Location = new System.Drawing.Point(222, 32);
            this.mSelectedOnlyOptionCheckBox.Name = "mSelectedOnlyOptionCheckBox";
            this.mSelectedOnlyOptionCheckBox.Size = new System.Drawing.Size(361, 20);
            this.mSelectedOnlyOptionCheckBox.TabIndex = 5;
            this.mSelectedOnlyOptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // mAttachCamCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mAttachCamCheckBox, "export_cam_files");
            this.structuresExtender.SetAttributeTypeName(this.mAttachCamCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mAttachCamCheckBox, "Checked");
            this.mAttachCamCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mAttachCamCheckBox.Checked = true;
            this.mAttachCamCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mAttachCamCheckBox, true);
            this.mAttachCamCheckBox.Location = new System.Drawing.Point(6, 110);
            this.mAttachCamCheckBox.Name = "mAttachCamCheckBox";
            this.mAttachCamCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mAttachCamCheckBox.TabIndex = 6;
            this.mAttachCamCheckBox.Text = "Attach NC files";
            this.mAttachCamCheckBox.UseVisualStyleBackColor = true;
            // 
            // mAttachCamOptionCheckBox
            // 
            this.mAttachCamOptionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mAttachCamOptionCheckBox, "export_cam_files");
            this.structuresExtender.SetAttributeTypeName(this.mAttachCamOptionCheckBox, "Integer");
            this.structuresExtender.SetBindPropertyName(this.mAttachCamOptionCheckBox, "Checked");
            this.mAttachCamOptionCheckBox.Location = new System.Drawing.Point(222, 110);
            this.mAttachCamOptionCheckBox.Name = "mAttachCamOptionCheckBox";
            this.mAttachCamOptionCheckBox.Size = new System.Drawing.Size(365, 20);
            this.mAttachCamOptionCheckBox.TabIndex = 7;
            this.mAttachCamOptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // mCamFileFolderCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mCamFileFolderCheckBox, "cam_file_folder");
            this.structuresExtender.SetAttributeTypeName(this.mCamFileFolderCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mCamFileFolderCheckBox, "Checked");
            this.mCamFileFolderCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mCamFileFolderCheckBox.Checked = true;
            this.mCamFileFolderCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mCamFileFolderCheckBox, true);
            this.mCamFileFolderCheckBox.Location = new System.Drawing.Point(6, 136);
            this.mCamFileFolderCheckBox.Name = "mCamFileFolderCheckBox";
            this.mCamFileFolderCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mCamFileFolderCheckBox.TabIndex = 8;
            this.mCamFileFolderCheckBox.Text = "NC file folder";
            this.mCamFileFolderCheckBox.UseVisualStyleBackColor = true;
            // 
            // mCamFolderTextBox
            // 
            this.mCamFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mCamFolderTextBox, "cam_file_folder");
            this.structuresExtender.SetAttributeTypeName(this.mCamFolderTextBox, "String");
            this.structuresExtender.SetBindPropertyName(this.mCamFolderTextBox, "Text");
            this.mCamFolderTextBox.Location = new System.Drawing.Point(219, 136);
            this.mCamFolderTextBox.Name = "mCamFolderTextBox";
            this.mCamFolderTextBox.Size = new System.Drawing.Size(345, 20);
            this.mCamFolderTextBox.TabIndex = 9;
            // 
            // mBrowseCamButton
            // 
            this.mBrowseCamButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mBrowseCamButton, null);
            this.structuresExtender.SetAttributeTypeName(this.mBrowseCamButton, null);
            this.mBrowseCamButton.AutoEllipsis = true;
            this.structuresExtender.SetBindPropertyName(this.mBrowseCamButton, null);
            this.mBrowseCamButton.Location = new System.Drawing.Point(570, 136);
            this.mBrowseCamButton.Name = "mBrowseCamButton";
            this.mBrowseCamButton.Size = new System.Drawing.Size(21, 20);
            this.mBrowseCamButton.TabIndex = 11;
            this.mBrowseCamButton.Text = "...";
            this.mBrowseCamButton.UseVisualStyleBackColor = true;
            this.mBrowseCamButton.Click += new System.EventHandler(this.BrowseCamButton_Click);
            // 
            // mAttachDrawingCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mAttachDrawingCheckBox, "export_drawings");
            this.structuresExtender.SetAttributeTypeName(this.mAttachDrawingCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mAttachDrawingCheckBox, "Checked");
            this.mAttachDrawingCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mAttachDrawingCheckBox.Checked = true;
            this.mAttachDrawingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mAttachDrawingCheckBox, true);
            this.mAttachDrawingCheckBox.Location = new System.Drawing.Point(6, 58);
            this.mAttachDrawingCheckBox.Name = "mAttachDrawingCheckBox";
            this.mAttachDrawingCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mAttachDrawingCheckBox.TabIndex = 6;
            this.mAttachDrawingCheckBox.Text = "Attach Drawing files";
            this.mAttachDrawingCheckBox.UseVisualStyleBackColor = true;
            // 
            // mAttachDrawingOptionCheckBox
            // 
            this.mAttachDrawingOptionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mAttachDrawingOptionCheckBox, "export_drawings");
            this.structuresExtender.SetAttributeTypeName(this.mAttachDrawingOptionCheckBox, "Integer");
            this.structuresExtender.SetBindPropertyName(this.mAttachDrawingOptionCheckBox, "Checked");
            this.mAttachDrawingOptionCheckBox.Location = new System.Drawing.Point(222, 59);
            this.mAttachDrawingOptionCheckBox.Name = "mAttachDrawingOptionCheckBox";
            this.mAttachDrawingOptionCheckBox.Size = new System.Drawing.Size(365, 20);
            this.mAttachDrawingOptionCheckBox.TabIndex = 7;
            this.mAttachDrawingOptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // mDrawingFolderCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mDrawingFolderCheckBox, "drawing_file_folder");
            this.structuresExtender.SetAttributeTypeName(this.mDrawingFolderCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mDrawingFolderCheckBox, "Checked");
            this.mDrawingFolderCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mDrawingFolderCheckBox.Checked = true;
            this.mDrawingFolderCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mDrawingFolderCheckBox, true);
            this.mDrawingFolderCheckBox.Location = new System.Drawing.Point(6, 84);
            this.mDrawingFolderCheckBox.Name = "mDrawingFolderCheckBox";
            this.mDrawingFolderCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mDrawingFolderCheckBox.TabIndex = 8;
            this.mDrawingFolderCheckBox.Text = "Drawing file folder";
            this.mDrawingFolderCheckBox.UseVisualStyleBackColor = true;
            // 
            // mDrawingFolderTextBox
            // 
            this.mDrawingFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mDrawingFolderTextBox, "drawing_file_folder");
            this.structuresExtender.SetAttributeTypeName(this.mDrawingFolderTextBox, "String");
            this.structuresExtender.SetBindPropertyName(this.mDrawingFolderTextBox, "Text");
            this.mDrawingFolderTextBox.Location = new System.Drawing.Point(219, 84);
            this.mDrawingFolderTextBox.Name = "mDrawingFolderTextBox";
            this.mDrawingFolderTextBox.Size = new System.Drawing.Size(345, 20);
            this.mDrawingFolderTextBox.TabIndex = 9;
            // 
            // mBrowseDrawingButton
            // 
            this.mBrowseDrawingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mBrowseDrawingButton, null);
            this.structuresExtender.SetAttributeTypeName(this.mBrowseDrawingButton, null);
            this.mBrowseDrawingButton.AutoEllipsis = true;
            this.structuresExtender.SetBindPropertyName(this.mBrowseDrawingButton, null);
            this.mBrowseDrawingButton.Location = new System.Drawing.Point(570, 83);
            this.mBrowseDrawingButton.Name = "mBrowseDrawingButton";
            this.mBrowseDrawingButton.Size = new System.Drawing.Size(21, 20);
            this.mBrowseDrawingButton.TabIndex = 11;
            this.mBrowseDrawingButton.Text = "...";
            this.mBrowseDrawingButton.UseVisualStyleBackColor = true;
            this.mBrowseDrawingButton.Click += new System.EventHandler(this.BrowseDrawingButton_Click);
            // 
            // mAttachGanttChartsCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mAttachGanttChartsCheckBox, "export_gantt_charts");
            this.structuresExtender.SetAttributeTypeName(this.mAttachGanttChartsCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mAttachGanttChartsCheckBox, "Checked");
            this.mAttachGanttChartsCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mAttachGanttChartsCheckBox.Checked = true;
            this.mAttachGanttChartsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mAttachGanttChartsCheckBox, true);
            this.mAttachGanttChartsCheckBox.Location = new System.Drawing.Point(6, 162);
            this.mAttachGanttChartsCheckBox.Name = "mAttachGanttChartsCheckBox";
            this.mAttachGanttChartsCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mAttachGanttChartsCheckBox.TabIndex = 6;
            this.mAttachGanttChartsCheckBox.Text = "Attach Gantt charts";
            this.mAttachGanttChartsCheckBox.UseVisualStyleBackColor = true;
            // 
            // mAttachGanttChartsOptionCheckBox
            // 
            this.mAttachGanttChartsOptionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mAttachGanttChartsOptionCheckBox, "export_gantt_charts");
            this.structuresExtender.SetAttributeTypeName(this.mAttachGanttChartsOptionCheckBox, "Integer");
            this.structuresExtender.SetBindPropertyName(this.mAttachGanttChartsOptionCheckBox, "Checked");
            this.mAttachGanttChartsOptionCheckBox.Location = new System.Drawing.Point(222, 162);
            this.mAttachGanttChartsOptionCheckBox.Name = "mAttachGanttChartsOptionCheckBox";
            this.mAttachGanttChartsOptionCheckBox.Size = new System.Drawing.Size(365, 20);
            this.mAttachGanttChartsOptionCheckBox.TabIndex = 7;
            this.mAttachGanttChartsOptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // mTabControl
            // 
            this.mTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mTabControl, null);
            this.structuresExtender.SetAttributeTypeName(this.mTabControl, null);
            this.structuresExtender.SetBindPropertyName(this.mTabControl, null);
            this.mTabControl.Controls.Add(this.mParametersPage);
            this.mTabControl.Controls.Add(this.mProfileNamingPage);
            this.mTabControl.Controls.Add(this.mModelPage);
            this.mTabControl.Location = new System.Drawing.Point(12, 12);
            this.mTabControl.Name = "mTabControl";
            this.mTabControl.SelectedIndex = 0;
            this.mTabControl.Size = new System.Drawing.Size(602, 302);
            this.mTabControl.TabIndex = 16;
            // 
            // mParametersPage
            // 
            this.structuresExtender.SetAttributeName(this.mParametersPage, null);
            this.structuresExtender.SetAttributeTypeName(this.mParametersPage, null);
            this.mParametersPage.BackColor = System.Drawing.SystemColors.Control;
            this.structuresExtender.SetBindPropertyName(this.mParametersPage, null);
            this.mParametersPage.Controls.Add(this.mOutputPathCheckbox);
            this.mParametersPage.Controls.Add(this.mReportPropertiesButton);
            this.mParametersPage.Controls.Add(this.mUserAttributesButton);
            this.mParametersPage.Controls.Add(this.mOutputPathTextBox);
            this.mParametersPage.Controls.Add(this.mBrowseDrawingButton);
            this.mParametersPage.Controls.Add(this.mOutputBrowseButton);
            this.mParametersPage.Controls.Add(this.mBrowseCamButton);
            this.mParametersPage.Controls.Add(this.mSelectedOnlyCheckBox);
            this.mParametersPage.Controls.Add(this.mDrawingFolderTextBox);
            this.mParametersPage.Controls.Add(this.mSelectedOnlyOptionCheckBox);
            this.mParametersPage.Controls.Add(this.mCamFolderTextBox);
            this.mParametersPage.Controls.Add(this.mAttachCamCheckBox);
            this.mParametersPage.Controls.Add(this.mDrawingFolderCheckBox);
            this.mParametersPage.Controls.Add(this.mAttachDrawingCheckBox);
            this.mParametersPage.Controls.Add(this.mCamFileFolderCheckBox);
            this.mParametersPage.Controls.Add(this.mAttachGanttChartsCheckBox);
            this.mParametersPage.Controls.Add(this.mAttachDrawingOptionCheckBox);
            this.mParametersPage.Controls.Add(this.mAttachCamOptionCheckBox);
            this.mParametersPage.Controls.Add(this.mAttachGanttChartsOptionCheckBox);
            this.mParametersPage.Location = new System.Drawing.Point(4, 22);
            this.mParametersPage.Name = "mParametersPage";
            this.mParametersPage.Padding = new System.Windows.Forms.Padding(3);
            this.mParametersPage.Size = new System.Drawing.Size(594, 276);
            this.mParametersPage.TabIndex = 0;
            this.mParametersPage.Text = "Parameters";
            // 
            // mReportPropertiesButton
            // 
            this.structuresExtender.SetAttributeName(this.mReportPropertiesButton, null);
            this.structuresExtender.SetAttributeTypeName(this.mReportPropertiesButton, null);
            this.structuresExtender.SetBindPropertyName(this.mReportPropertiesButton, null);
            this.mReportPropertiesButton.Location = new System.Drawing.Point(6, 188);
            this.mReportPropertiesButton.Name = "mReportPropertiesButton";
            this.mReportPropertiesButton.Size = new System.Drawing.Size(144, 23);
            this.mReportPropertiesButton.TabIndex = 15;
            this.mReportPropertiesButton.Text = "Report Properties...";
            this.mToolTip.SetToolTip(this.mReportPropertiesButton, "Specify which properties from xsr reports you would like  to be exported with the " +
        "bswx file.");
            this.mReportPropertiesButton.UseVisualStyleBackColor = true;
            this.mReportPropertiesButton.Click += new System.EventHandler(this.ReportPropertiesButton_Click);
            // 
            // mUserAttributesButton
            // 
            this.mUserAttributesButton.Location = new System.Drawing.Point(156, 188);
            this.mUserAttributesButton.Name = "mUserAttributesButton";
            this.mUserAttributesButton.Size = new System.Drawing.Size(144, 23);
            this.mUserAttributesButton.TabIndex = 17;
            this.mUserAttributesButton.Text = "User Attributes...";
            this.mUserAttributesButton.UseVisualStyleBackColor = true;
            this.mUserAttributesButton.Click += new System.EventHandler(this.UserAttributesButton_Click);
            // 
            // mProfileNamingPage
            // 
            this.structuresExtender.SetAttributeName(this.mProfileNamingPage, null);
            this.structuresExtender.SetAttributeTypeName(this.mProfileNamingPage, null);
            this.mProfileNamingPage.BackColor = System.Drawing.SystemColors.Control;
            this.structuresExtender.SetBindPropertyName(this.mProfileNamingPage, null);
            this.mProfileNamingPage.Controls.Add(this.mNewPlateProfileTextBox);
            this.mProfileNamingPage.Controls.Add(this.mPlateProfilePrefixesTextBox);
            this.mProfileNamingPage.Controls.Add(this.mNewPlateProfilePrefixCheckBox);
            this.mProfileNamingPage.Controls.Add(this.mPlateProfilePrefixesCheckBox);
            this.mProfileNamingPage.Controls.Add(this.mPlateProfilesUSStyleOptionCheckBox);
            this.mProfileNamingPage.Controls.Add(this.mPlateProfilesUSStyleCheckBox);
            this.mProfileNamingPage.Location = new System.Drawing.Point(4, 22);
            this.mProfileNamingPage.Name = "mProfileNamingPage";
            this.mProfileNamingPage.Padding = new System.Windows.Forms.Padding(3);
            this.mProfileNamingPage.Size = new System.Drawing.Size(594, 276);
            this.mProfileNamingPage.TabIndex = 1;
            this.mProfileNamingPage.Text = "Profile Naming";
            // 
            // mNewPlateProfileTextBox
            // 
            this.mNewPlateProfileTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mNewPlateProfileTextBox, "new_prefix");
            this.structuresExtender.SetAttributeTypeName(this.mNewPlateProfileTextBox, "String");
            this.structuresExtender.SetBindPropertyName(this.mNewPlateProfileTextBox, "Text");
            this.mNewPlateProfileTextBox.Location = new System.Drawing.Point(222, 58);
            this.mNewPlateProfileTextBox.Name = "mNewPlateProfileTextBox";
            this.mNewPlateProfileTextBox.Size = new System.Drawing.Size(366, 20);
            this.mNewPlateProfileTextBox.TabIndex = 3;
            this.mToolTip.SetToolTip(this.mNewPlateProfileTextBox, "If prefiex is entered all flat profiles found with specified prefixes will have th" +
        "eir prefix changed to that e.g. entering P, PLT10*250  becomes P10*250");
            // 
            // mPlateProfilePrefixesTextBox
            // 
            this.mPlateProfilePrefixesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mPlateProfilePrefixesTextBox, "plate_prefixes");
            this.structuresExtender.SetAttributeTypeName(this.mPlateProfilePrefixesTextBox, "String");
            this.structuresExtender.SetBindPropertyName(this.mPlateProfilePrefixesTextBox, "Text");
            this.mPlateProfilePrefixesTextBox.Location = new System.Drawing.Point(222, 6);
            this.mPlateProfilePrefixesTextBox.Name = "mPlateProfilePrefixesTextBox";
            this.mPlateProfilePrefixesTextBox.Size = new System.Drawing.Size(366, 20);
            this.mPlateProfilePrefixesTextBox.TabIndex = 3;
            this.mToolTip.SetToolTip(this.mPlateProfilePrefixesTextBox, "List of comma separated plate profile prefixes to perform operations on, e.g. PLT" +
        ", FLT ");
            this.mPlateProfilePrefixesTextBox.TextChanged += new System.EventHandler(this.PlateProfilePrefixesTextBox_TextChanged);
            // 
            // mNewPlateProfilePrefixCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mNewPlateProfilePrefixCheckBox, "new_prefix");
            this.structuresExtender.SetAttributeTypeName(this.mNewPlateProfilePrefixCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mNewPlateProfilePrefixCheckBox, "Checked");
            this.mNewPlateProfilePrefixCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mNewPlateProfilePrefixCheckBox.Checked = true;
            this.mNewPlateProfilePrefixCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mNewPlateProfilePrefixCheckBox, true);
            this.mNewPlateProfilePrefixCheckBox.Location = new System.Drawing.Point(6, 58);
            this.mNewPlateProfilePrefixCheckBox.Name = "mNewPlateProfilePrefixCheckBox";
            this.mNewPlateProfilePrefixCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mNewPlateProfilePrefixCheckBox.TabIndex = 2;
            this.mNewPlateProfilePrefixCheckBox.Text = "New plate profile prefix";
            this.mToolTip.SetToolTip(this.mNewPlateProfilePrefixCheckBox, "If prefiex is entered all flat profiles found with specified prefixes will have th" +
        "eir prefix changed to that e.g. entering P, PLT10*250  becomes P10*250");
            this.mNewPlateProfilePrefixCheckBox.UseVisualStyleBackColor = true;
            // 
            // mPlateProfilePrefixesCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mPlateProfilePrefixesCheckBox, "plate_prefixes");
            this.structuresExtender.SetAttributeTypeName(this.mPlateProfilePrefixesCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mPlateProfilePrefixesCheckBox, "Checked");
            this.mPlateProfilePrefixesCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mPlateProfilePrefixesCheckBox.Checked = true;
            this.mPlateProfilePrefixesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mPlateProfilePrefixesCheckBox, true);
            this.mPlateProfilePrefixesCheckBox.Location = new System.Drawing.Point(6, 6);
            this.mPlateProfilePrefixesCheckBox.Name = "mPlateProfilePrefixesCheckBox";
            this.mPlateProfilePrefixesCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mPlateProfilePrefixesCheckBox.TabIndex = 2;
            this.mPlateProfilePrefixesCheckBox.Text = "Existing plate profile prefixes";
            this.mToolTip.SetToolTip(this.mPlateProfilePrefixesCheckBox, "List of comma separated plate profile prefixes to perform operations on, e.g. PLT" +
        ", FLT ");
            this.mPlateProfilePrefixesCheckBox.UseVisualStyleBackColor = true;
            // 
            // mPlateProfilesUSStyleOptionCheckBox
            // 
            this.mPlateProfilesUSStyleOptionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mPlateProfilesUSStyleOptionCheckBox, "plates_us_style");
            this.structuresExtender.SetAttributeTypeName(this.mPlateProfilesUSStyleOptionCheckBox, "Integer");
            this.structuresExtender.SetBindPropertyName(this.mPlateProfilesUSStyleOptionCheckBox, "Checked");
            this.mPlateProfilesUSStyleOptionCheckBox.Location = new System.Drawing.Point(222, 32);
            this.mPlateProfilesUSStyleOptionCheckBox.Name = "mPlateProfilesUSStyleOptionCheckBox";
            this.mPlateProfilesUSStyleOptionCheckBox.Size = new System.Drawing.Size(366, 20);
            this.mPlateProfilesUSStyleOptionCheckBox.TabIndex = 1;
            this.mToolTip.SetToolTip(this.mPlateProfilesUSStyleOptionCheckBox, "If checked all flat profiles found with specified prefixes will have their profil" +
        "e shortened to have thickness as the only dimension e.g. PLT10*250 becomes PLT10" +
        "");
            this.mPlateProfilesUSStyleOptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // mPlateProfilesUSStyleCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mPlateProfilesUSStyleCheckBox, "plates_us_style");
            this.structuresExtender.SetAttributeTypeName(this.mPlateProfilesUSStyleCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mPlateProfilesUSStyleCheckBox, "Checked");
            this.mPlateProfilesUSStyleCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mPlateProfilesUSStyleCheckBox.Checked = true;
            this.mPlateProfilesUSStyleCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mPlateProfilesUSStyleCheckBox, true);
            this.mPlateProfilesUSStyleCheckBox.Location = new System.Drawing.Point(6, 32);
            this.mPlateProfilesUSStyleCheckBox.Name = "mPlateProfilesUSStyleCheckBox";
            this.mPlateProfilesUSStyleCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mPlateProfilesUSStyleCheckBox.TabIndex = 0;
            this.mPlateProfilesUSStyleCheckBox.Text = "Plate profile use thickness only";
            this.mToolTip.SetToolTip(this.mPlateProfilesUSStyleCheckBox, "If checked all flat profiles found with specified prefixes will have their profil" +
        "e shortened to have thickness as the only dimension e.g. PLT10*250 becomes PLT10" +
        "");
            this.mPlateProfilesUSStyleCheckBox.UseVisualStyleBackColor = true;
            // 
            // mModelPage
            // 
            this.structuresExtender.SetAttributeName(this.mModelPage, null);
            this.structuresExtender.SetAttributeTypeName(this.mModelPage, null);
            this.structuresExtender.SetBindPropertyName(this.mModelPage, null);
            this.mModelPage.Controls.Add(this.mSplitBoltsOptionCheckBox);
            this.mModelPage.Controls.Add(this.mSplitBoltsCheckBox);
            this.mModelPage.Location = new System.Drawing.Point(4, 22);
            this.mModelPage.Name = "mModelPage";
            this.mModelPage.Padding = new System.Windows.Forms.Padding(3);
            this.mModelPage.Size = new System.Drawing.Size(594, 276);
            this.mModelPage.TabIndex = 2;
            this.mModelPage.Text = "Model";
            // 
            // mSplitBoltsOptionCheckBox
            // 
            this.mSplitBoltsOptionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.structuresExtender.SetAttributeName(this.mSplitBoltsOptionCheckBox, "split_bolts");
            this.structuresExtender.SetAttributeTypeName(this.mSplitBoltsOptionCheckBox, "Integer");
            this.structuresExtender.SetBindPropertyName(this.mSplitBoltsOptionCheckBox, "Checked");
            this.mSplitBoltsOptionCheckBox.Location = new System.Drawing.Point(222, 6);
            this.mSplitBoltsOptionCheckBox.Name = "mSplitBoltsOptionCheckBox";
            this.mSplitBoltsOptionCheckBox.Size = new System.Drawing.Size(366, 20);
            this.mSplitBoltsOptionCheckBox.TabIndex = 3;
            this.mToolTip.SetToolTip(this.mSplitBoltsOptionCheckBox, "If checked all flat profiles found with specified prefixes will have their profil" +
        "e shortened to have thickness as the only dimension e.g. PLT10*250 becomes PLT10" +
        "");
            this.mSplitBoltsOptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // mSplitBoltsCheckBox
            // 
            this.structuresExtender.SetAttributeName(this.mSplitBoltsCheckBox, "split_bolts");
            this.structuresExtender.SetAttributeTypeName(this.mSplitBoltsCheckBox, null);
            this.structuresExtender.SetBindPropertyName(this.mSplitBoltsCheckBox, "Checked");
            this.mSplitBoltsCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mSplitBoltsCheckBox.Checked = true;
            this.mSplitBoltsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.structuresExtender.SetIsFilter(this.mSplitBoltsCheckBox, true);
            this.mSplitBoltsCheckBox.Location = new System.Drawing.Point(6, 6);
            this.mSplitBoltsCheckBox.Name = "mSplitBoltsCheckBox";
            this.mSplitBoltsCheckBox.Size = new System.Drawing.Size(210, 20);
            this.mSplitBoltsCheckBox.TabIndex = 2;
            this.mSplitBoltsCheckBox.Text = "Split bolts into individual components";
            this.mToolTip.SetToolTip(this.mSplitBoltsCheckBox, "If checked all flat profiles found with specified prefixes will have their profil" +
        "e shortened to have thickness as the only dimension e.g. PLT10*250 becomes PLT10" +
        "");
            this.mSplitBoltsCheckBox.UseVisualStyleBackColor = true;
            // 
            // ExportPluginForm
            // 
            this.structuresExtender.SetAttributeName(this, null);
            this.structuresExtender.SetAttributeTypeName(this, null);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.structuresExtender.SetBindPropertyName(this, null);
            this.ClientSize = new System.Drawing.Size(624, 357);
            this.Controls.Add(this.mTabControl);
            this.Controls.Add(this.mToggleButton);
            this.Controls.Add(this.mControlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(640, 395);
            this.MinimumSize = new System.Drawing.Size(640, 395);
            this.Name = "ExportPluginForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BIMReviewExportPlugin";
            this.mTabControl.ResumeLayout(false);
            this.mParametersPage.ResumeLayout(false);
            this.mParametersPage.PerformLayout();
            this.mProfileNamingPage.ResumeLayout(false);
            this.mProfileNamingPage.PerformLayout();
            this.mModelPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The container that owns mToolTip, created first in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox mOutputPathCheckbox;
        private System.Windows.Forms.TextBox mOutputPathTextBox;
        private System.Windows.Forms.Button mOutputBrowseButton;
        /// <summary>
        /// The OK and Cancel events of this control are wired to ControlButtons_OkClicked and
        /// ControlButtons_CancelClicked.
        /// </summary>
        private Tekla.Structures.Dialog.UIControls.OkCancel mControlButtons;
        private System.Windows.Forms.Button mToggleButton;
        private System.Windows.Forms.CheckBox mSelectedOnlyCheckBox;
        private System.Windows.Forms.CheckBox mSelectedOnlyOptionCheckBox;
        private System.Windows.Forms.CheckBox mAttachCamCheckBox;
        private System.Windows.Forms.CheckBox mAttachCamOptionCheckBox;
        private System.Windows.Forms.CheckBox mCamFileFolderCheckBox;
        private System.Windows.Forms.TextBox mCamFolderTextBox;
        private System.Windows.Forms.Button mBrowseCamButton;
        private System.Windows.Forms.CheckBox mAttachDrawingCheckBox;
        private System.Windows.Forms.CheckBox mAttachDrawingOptionCheckBox;
        private System.Windows.Forms.CheckBox mDrawingFolderCheckBox;
        private System.Windows.Forms.TextBox mDrawingFolderTextBox;
        private System.Windows.Forms.Button mBrowseDrawingButton;
        private System.Windows.Forms.CheckBox mAttachGanttChartsCheckBox;
        private System.Windows.Forms.CheckBox mAttachGanttChartsOptionCheckBox;
        private System.Windows.Forms.TabControl mTabControl;
        private System.Windows.Forms.TabPage mParametersPage;
        private System.Windows.Forms.TabPage mProfileNamingPage;
        /// <summary>
        /// Enabled only while mPlateProfilePrefixesTextBox has non-whitespace text, and written as
        /// plates_us_style on OK.
        /// </summary>
        private System.Windows.Forms.CheckBox mPlateProfilesUSStyleOptionCheckBox;
        private System.Windows.Forms.CheckBox mPlateProfilesUSStyleCheckBox;
        private System.Windows.Forms.TextBox mPlateProfilePrefixesTextBox;
        private System.Windows.Forms.CheckBox mPlateProfilePrefixesCheckBox;
        private System.Windows.Forms.CheckBox mNewPlateProfilePrefixCheckBox;
        /// <summary>
        /// Enabled under the same rule as the thickness-only checkbox, and written as new_prefix on
        /// OK.
        /// </summary>
        private System.Windows.Forms.TextBox mNewPlateProfileTextBox;
        private System.Windows.Forms.Button mReportPropertiesButton;
        private System.Windows.Forms.Button mUserAttributesButton;
        private System.Windows.Forms.ToolTip mToolTip;
        private System.Windows.Forms.TabPage mModelPage;
        private System.Windows.Forms.CheckBox mSplitBoltsOptionCheckBox;
        private System.Windows.Forms.CheckBox mSplitBoltsCheckBox;
    }
}
