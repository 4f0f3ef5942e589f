/*
 * Shows a small window with Export and Import buttons. The Export handler builds a fixed set of
 * export options and passes them to the exporter as a dictionary keyed by name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BIMReview
{
    internal sealed class ApplicationForm : Form
    {
        public ApplicationForm()
        {
            this.InitializeComponent();
        }

        private void StruWalkerExportButton_Click(object sender, EventArgs e)
        {
            BIMReviewExport export = new BIMReviewExport();

            ExportStructuresData data = new ExportStructuresData();
            // The options are fixed: selected parts only and CAM files are on, while drawings and
            // Gantt charts are off. output_file_path and split_bolts are not set, so they keep
            // their defaults of null and 0.
            data.selected_parts_only = 1;
            data.export_drawings = 0;
            data.drawing_file_folder = string.Empty;
            data.export_cam_files = 1;
            data.cam_file_folder = string.Empty;
            data.export_gantt_charts = 0;
            data.plates_us_style = 0;
            data.plate_prefixes = string.Empty;
            data.new_prefix = string.Empty;

            // The dictionary keys are the StructuresField names, which can differ from the C#
            // field names.
            export.ExportBIMReviewFile(data.DataAsDictionary());
        }

        private void StruWalkerImportButton_Click(object sender, EventArgs e)
        {
            // This import takes no file path, unlike the import form, which passes the path from
            // its text box.
            BIMReviewImport import = new BIMReviewImport();
            import.ImportStruWalkerFile();
        }

        private void StruMISDataButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mStruWalkerExportButton = new System.Windows.Forms.Button();
            this.mStruWalkerImportButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mStruWalkerExportButton
            // 
            
            this.mStruWalkerExportButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.mStruWalkerExportButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mStruWalkerExportButton.Location = new System.Drawing.Point(12, 12);
            this.mStruWalkerExportButton.Name = "mStruWalkerExportButton";
            this.mStruWalkerExportButton.Size = new System.Drawing.Size(130, 140);
            this.mStruWalkerExportButton.TabIndex = 0;
            this.mStruWalkerExportButton.Text = "Export";
            this.mStruWalkerExportButton.UseVisualStyleBackColor = true;
            this.mStruWalkerExportButton.Click += new System.EventHandler(this.StruWalkerExportButton_Click);
            // 
            // mStruWalkerImportButton
            // 
            this.mStruWalkerImportButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
            this.mStruWalkerImportButton.Location = new System.Drawing.Point(142, 12);
            this.mStruWalkerImportButton.Name = "mStruWalkerImportButton";
            this.mStruWalkerImportButton.Size = new System.Drawing.Size(130, 140);
            this.mStruWalkerImportButton.TabIndex = 1;
            this.mStruWalkerImportButton.Text = "Import";
            this.mStruWalkerImportButton.UseVisualStyleBackColor = true;
            this.mStruWalkerImportButton.Click += new System.EventHandler(this.StruWalkerImportButton_Click);
            // 
            // ApplicationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 164);
            this.Controls.Add(this.mStruWalkerImportButton);
            this.Controls.Add(this.mStruWalkerExportButton);
            this.Name = "ApplicationForm";
            this.Text = "BIM-Review";
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Button mStruWalkerExportButton;
        private Button mStruWalkerImportButton;
    }
}
