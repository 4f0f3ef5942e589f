/*
 * A dialog where the user picks a .bswx file, by typing a path or through a browse dialog, and
 * then imports it. The import runs while the form stays open, and any error appears in a message
 * box without closing the form. F1 opens a help file that sits next to the plugin assembly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BIMReview
{
    public class ImportPluginForm : Form
    {
        public ImportPluginForm()
        {
            this.InitializeComponent();
            // The label caption comes from the string resources and replaces the designer text.
            this.mInputFileLabel.Text = BIMReviewStrings.InputFilePathCaption;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The help file is expected in the same folder as the running assembly. Topic id "2"
            // is opened, and marking the event handled stops the default help handling.
            path = System.IO.Path.Combine(path, "BIMReviewPluginHelp.chm");
            Help.ShowHelp(this, path, HelpNavigator.TopicId, "2");
            hevent.Handled = true;
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = @"BIM-Review file (*.bswx)|*.bswx";

                // If the user cancels the dialog, any path already typed stays unchanged.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.mInputFileTextBox.Text = dialog.FileName;
                }
            }
        }

        private void ImportButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The text box contents are passed to the importer exactly as entered.
                BIMReviewImport import = new BIMReviewImport();
                import.ImportStruWalkerData(this.mInputFileTextBox.Text);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportPluginForm));
            this.mInputFileTextBox = new System.Windows.Forms.TextBox();
            this.mBrowseButton = new System.Windows.Forms.Button();
            this.mInputFileLabel = new System.Windows.Forms.Label();
            this.mImportButton = new System.Windows.Forms.Button();
            this.mCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mInputFileTextBox
            // 
            this.mInputFileTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.mInputFileTextBox.Location = new System.Drawing.Point(207, 9);
            this.mInputFileTextBox.Name = "mInputFileTextBox";
            this.mInputFileTextBox.Size = new System.Drawing.Size(232, 20);
            this.mInputFileTextBox.TabIndex = 3;
            // 
            // mBrowseButton
            // 
            this.mBrowseButton.AutoEllipsis = true;
            this.mBrowseButton.Location = new System.Drawing.Point(445, 9);
            this.mBrowseButton.Name = "mBrowseButton";
            this.mBrowseButton.Size = new System.Drawing.Size(26, 20);
            this.mBrowseButton.TabIndex = 4;
            this.mBrowseButton.Text = "...";
            this.mBrowseButton.UseVisualStyleBackColor = true;
            this.mBrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // mInputFileLabel
            // 
            this.mInputFileLabel.Location = new System.Drawing.Point(12, 9);
            this.mInputFileLabel.Name = "mInputFileLabel";
            this.mInputFileLabel.Size = new System.Drawing.Size(189, 20);
            this.mInputFileLabel.TabIndex = 5;
            this.mInputFileLabel.Text = "Input file path";
            // 
            // mImportButton
            // 
            this.mImportButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.mImportButton.Location = new System.Drawing.Point(316, 35);
            this.mImportButton.Name = "mImportButton";
            this.mImportButton.Size = new System.Drawing.Size(75, 23);
            this.mImportButton.TabIndex = 6;
            this.mImportButton.Text = "Import";
            this.mImportButton.UseVisualStyleBackColor = true;
            this.mImportButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // mCancelButton
            // 
            this.mCancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.mCancelButton.Location = new System.Drawing.Point(397, 35);
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.Size = new System.Drawing.Size(75, 23);
            this.mCancelButton.TabIndex = 7;
            this.mCancelButton.Text = "Cancel";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ImportPluginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 70);
            this.Controls.Add(this.mCancelButton);
            this.Controls.Add(this.mImportButton);
            this.Controls.Add(this.mInputFileLabel);
            this.Controls.Add(this.mBrowseButton);
            this.Controls.Add(this.mInputFileTextBox);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ImportPluginForm";
            this.Text = "BIMReview Import";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private TextBox mInputFileTextBox;
        private Button mBrowseButton;
        private Label mInputFileLabel;
        private Button mImportButton;
        private Button mCancelButton;
    }
}
