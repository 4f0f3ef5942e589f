// BIMReview's own dialog (missing from the first commit): edits the extra user attributes
// (BIMReviewExportAttributes.xml) or report properties (BIMReviewExportReportProperties.xml) that
// the export reads from the model folder. Opened from the export dialog.

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

using Tekla.Structures.Model;

namespace BIMReview
{
    /// <summary>
    /// Rows of Key, Display Name and Data Type, loaded from the model folder's file and written
    /// back on OK in the format UserAttributeLogic.LoadBIMReviewExport*File reads.
    /// </summary>
    public class UserAttributesForm : Form
    {
        /// <summary>
        /// The export reads Integer, Double and Date and treats any other type as text.
        /// </summary>
        private static readonly string[] DataTypes = { "String", "Integer", "Double", "Date" };

        /// <summary>
        /// Fixed for the dialog's life, this flag picks the loader, the file name and the XML root
        /// element name together, so the saved file always matches the kind that was loaded.
        /// </summary>
        private readonly bool mReportProperties;

        /// <summary>
        /// Read once when the dialog is built; both LoadRows and FilePath use it, so a model opened
        /// later does not change where the dialog reads or writes.
        /// </summary>
        private readonly string mModelFolder;

        /// <summary>
        /// Set while the data type box is being made to follow the current row, so that its change
        /// is not written back to the row.
        /// </summary>
        private bool mUpdatingDataType;

        /// <param name="reportProperties">false edits the user attributes, true the report properties.</param>
        public UserAttributesForm(bool reportProperties)
        {
            this.mReportProperties = reportProperties;

            // InitializeComponent must come first because it creates the grid and columns that
            // LoadRows fills; it also sets Text to "User Attributes", which the next line
            // replaces.
            this.InitializeComponent();

            this.Text = reportProperties ? "Report Properties" : "User Attributes";

            this.mModelFolder = new Model().GetInfo().ModelPath;
            this.LoadRows();
            // Run after loading so the data type box and Remove button match whichever row is
            // current; with no rows both are disabled.
            this.UpdateDataTypeComboBox();
        }

        private string FilePath
        {
            get
            {
                // For example, with reportProperties true the path is the model folder joined with
                // BIMReviewExportReportProperties.xml.
                return Path.Combine(this.mModelFolder, this.mReportProperties ? "BIMReviewExportReportProperties.xml" : "BIMReviewExportAttributes.xml");
            }
        }

        /// <summary>
        /// Turns a null cell value into an empty string, so callers can Trim, compare and look up
        /// the text without null checks.
        /// </summary>
        private static string CellText(DataGridViewRow row, DataGridViewColumn column)
        {
            object value = row.Cells[column.Index].Value;
            return (value != null) ? value.ToString() : string.Empty;
        }

        private void LoadRows()
        {
            // Each entry maps a key to (display name, data type), which become the Key, Display
            // Name and Data Type cells in that column order.
            Dictionary<string, Tuple<string, string>> definitions = this.mReportProperties
                ? UserAttributeLogic.LoadBIMReviewExportPropertiesFile(this.mModelFolder)
                : UserAttributeLogic.LoadBIMReviewExportAttributesFile(this.mModelFolder);

            foreach (KeyValuePair<string, Tuple<string, string>> definition in definitions)
            {
                this.mAttributesGrid.Rows.Add(definition.Key, definition.Value.Item1, definition.Value.Item2);
            }
        }

        /// <summary>
        /// The file content, or null after telling the user of a repeated key (the loader throws
        /// on duplicates). Rows with an empty key are skipped.
        /// </summary>
        private XElement BuildXml()
        {
            XElement root = new XElement(this.mReportProperties ? "BIMReviewExportReportProperties" : "BIMReviewExportAttributes");
            // Ordinal comparison means keys that differ only in case, such as "Mark" and "mark",
            // are both accepted.
            HashSet<string> keys = new HashSet<string>(StringComparer.Ordinal);

            foreach (DataGridViewRow row in this.mAttributesGrid.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }

                // Trimming means " A" and "A" count as the same key, and a key of only spaces
                // counts as empty, so its row is dropped.
                string key = CellText(row, this.mKeyColumn).Trim();
                if (key.Length == 0)
                {
                    continue;
                }

                // With keys "A", "B", "A", the third Add returns false, the message names "A", and
                // nothing is saved.
                if (!keys.Add(key))
                {
                    MessageBox.Show("The key \"" + key + "\" is listed more than once.", this.Text);
                    return null;
                }

                root.Add(new XElement("Attribute",
                    new XAttribute("Key", key),
                    new XAttribute("DisplayName", CellText(row, this.mDisplayNameColumn).Trim()),
                    new XAttribute("DataType", CellText(row, this.mDataTypeColumn))));
            }

            return root;
        }

        /// <summary>
        /// The data type box shows the current row's type and is disabled when there is no row.
        /// </summary>
        private void UpdateDataTypeComboBox()
        {
            DataGridViewRow row = this.mAttributesGrid.CurrentRow;
            this.mUpdatingDataType = true;
            this.mDataTypeComboBox.Enabled = (row != null);
            // A type not in DataTypes, such as a loaded "Text", gives IndexOf -1: the box shows
            // nothing and the cell keeps its text until the user picks a type.
            this.mDataTypeComboBox.SelectedIndex = (row != null) ? Array.IndexOf(DataTypes, CellText(row, this.mDataTypeColumn)) : -1;
            this.mUpdatingDataType = false;
            this.mRemoveButton.Enabled = (row != null);
        }

        private void AttributesGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            this.UpdateDataTypeComboBox();
        }

        private void DataTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridViewRow row = this.mAttributesGrid.CurrentRow;
            // Index -1 is skipped, so clearing the selection never blanks the cell.
            if (!this.mUpdatingDataType && row != null && this.mDataTypeComboBox.SelectedIndex >= 0)
            {
                row.Cells[this.mDataTypeColumn.Index].Value = DataTypes[this.mDataTypeComboBox.SelectedIndex];
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // New rows start as "String" with an empty key, and the key cell becomes current so
            // the user can type the key next; a row left without a key is dropped on save.
            int index = this.mAttributesGrid.Rows.Add(string.Empty, string.Empty, DataTypes[0]);
            this.mAttributesGrid.CurrentCell = this.mAttributesGrid.Rows[index].Cells[this.mKeyColumn.Index];
            this.UpdateDataTypeComboBox();
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = this.mAttributesGrid.CurrentRow;
            if (row != null && !row.IsNewRow)
            {
                // Drops any edit in progress before the row is removed.
                this.mAttributesGrid.CancelEdit();
                this.mAttributesGrid.Rows.Remove(row);
            }
            // Removing the row moves or clears the current row; when the last row goes, the box
            // and Remove button become disabled.
            this.UpdateDataTypeComboBox();
        }

        /// <summary>
        /// Writes the file and closes. A repeated key shows a message and keeps the dialog open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // Commits the cell still being typed into, so BuildXml reads its final text rather
            // than the previous value.
            this.mAttributesGrid.EndEdit();

            XElement root = this.BuildXml();
            if (root == null)
            {
                return;
            }

            // Saving replaces any existing file; an exception from Save is not caught here, and
            // the dialog stays open.
            root.Save(this.FilePath);

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Nothing is written, so all grid changes are discarded.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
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
            this.mAttributesGrid = new System.Windows.Forms.DataGridView();
            this.mKeyColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mDisplayNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mDataTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mAddButton = new System.Windows.Forms.Button();
            this.mRemoveButton = new System.Windows.Forms.Button();
            this.mDataTypeLabel = new System.Windows.Forms.Label();
            this.mDataTypeComboBox = new System.Windows.Forms.ComboBox();
            this.mOkButton = new System.Windows.Forms.Button();
            this.mCancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.mAttributesGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // mAttributesGrid
            // 
            this.mAttributesGrid.AllowUserToAddRows = false;
            this.mAttributesGrid.AllowUserToDeleteRows = false;
            this.mAttributesGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.mAttributesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mAttributesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mKeyColumn,
            this.mDisplayNameColumn,
            this.mDataTypeColumn});
            this.mAttributesGrid.Location = new System.Drawing.Point(12, 12);
            this.mAttributesGrid.MultiSelect = false;
            this.mAttributesGrid.Name = "mAttributesGrid";
            this.mAttributesGrid.RowHeadersVisible = false;
            this.mAttributesGrid.Size = new System.Drawing.Size(536, 280);
            this.mAttributesGrid.TabIndex = 0;
            this.mAttributesGrid.CurrentCellChanged += new System.EventHandler(this.AttributesGrid_CurrentCellChanged);
            // 
            // mKeyColumn
            // 
            this.mKeyColumn.HeaderText = "Key";
            this.mKeyColumn.Name = "mKeyColumn";
            this.mKeyColumn.Width = 180;
            // 
            // mDisplayNameColumn
            // 
            this.mDisplayNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.mDisplayNameColumn.HeaderText = "Display Name";
            this.mDisplayNameColumn.Name = "mDisplayNameColumn";
            // 
            // mDataTypeColumn
            // 
            // Set with mDataTypeComboBox: a combo box column misbehaves under Mono.
            this.mDataTypeColumn.HeaderText = "Data Type";
            this.mDataTypeColumn.Name = "mDataTypeColumn";
            this.mDataTypeColumn.ReadOnly = true;
            this.mDataTypeColumn.Width = 100;
            // 
            // mAddButton
            // 
            this.mAddButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.mAddButton.Location = new System.Drawing.Point(12, 299);
            this.mAddButton.Name = "mAddButton";
            this.mAddButton.Size = new System.Drawing.Size(75, 23);
            this.mAddButton.TabIndex = 1;
            this.mAddButton.Text = "Add";
            this.mAddButton.UseVisualStyleBackColor = true;
            this.mAddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // mRemoveButton
            // 
            this.mRemoveButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.mRemoveButton.Location = new System.Drawing.Point(93, 299);
            this.mRemoveButton.Name = "mRemoveButton";
            this.mRemoveButton.Size = new System.Drawing.Size(75, 23);
            this.mRemoveButton.TabIndex = 2;
            this.mRemoveButton.Text = "Remove";
            this.mRemoveButton.UseVisualStyleBackColor = true;
            this.mRemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // mDataTypeLabel
            // 
            this.mDataTypeLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.mDataTypeLabel.Location = new System.Drawing.Point(190, 303);
            this.mDataTypeLabel.Name = "mDataTypeLabel";
            this.mDataTypeLabel.Size = new System.Drawing.Size(70, 20);
            this.mDataTypeLabel.TabIndex = 3;
            this.mDataTypeLabel.Text = "Data type";
            // 
            // mDataTypeComboBox
            // 
            this.mDataTypeComboBox.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.mDataTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mDataTypeComboBox.Items.AddRange(DataTypes);
            this.mDataTypeComboBox.Location = new System.Drawing.Point(262, 300);
            this.mDataTypeComboBox.Name = "mDataTypeComboBox";
            this.mDataTypeComboBox.Size = new System.Drawing.Size(110, 21);
            this.mDataTypeComboBox.TabIndex = 4;
            this.mDataTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.DataTypeComboBox_SelectedIndexChanged);
            // 
            // mOkButton
            // 
            this.mOkButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.mOkButton.Location = new System.Drawing.Point(392, 330);
            this.mOkButton.Name = "mOkButton";
            this.mOkButton.Size = new System.Drawing.Size(75, 23);
            this.mOkButton.TabIndex = 5;
            this.mOkButton.Text = "OK";
            this.mOkButton.UseVisualStyleBackColor = true;
            this.mOkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // mCancelButton
            // 
            this.mCancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.mCancelButton.Location = new System.Drawing.Point(473, 330);
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.Size = new System.Drawing.Size(75, 23);
            this.mCancelButton.TabIndex = 6;
            this.mCancelButton.Text = "Cancel";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // UserAttributesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 365);
            this.Controls.Add(this.mAttributesGrid);
            this.Controls.Add(this.mAddButton);
            this.Controls.Add(this.mRemoveButton);
            this.Controls.Add(this.mDataTypeLabel);
            this.Controls.Add(this.mDataTypeComboBox);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.MinimizeBox = false;
            this.Name = "UserAttributesForm";
            this.ShowInTaskbar = false;
            this.Text = "User Attributes";
            ((System.ComponentModel.ISupportInitialize)(this.mAttributesGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// User adding and deleting of rows is switched off in the designer, so rows come only from
        /// LoadRows and the Add and Remove buttons.
        /// </summary>
        private DataGridView mAttributesGrid;
        private DataGridViewTextBoxColumn mKeyColumn;
        private DataGridViewTextBoxColumn mDisplayNameColumn;
        private DataGridViewTextBoxColumn mDataTypeColumn;
        private Button mAddButton;
        private Button mRemoveButton;
        private Label mDataTypeLabel;
        /// <summary>
        /// Its items are DataTypes in the same order, which is why SelectedIndex can index
        /// DataTypes directly in both directions.
        /// </summary>
        private ComboBox mDataTypeComboBox;
        private Button mOkButton;
        private Button mCancelButton;
    }
}
