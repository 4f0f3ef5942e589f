// BIMReview's own window (missing from the first commit): shows the StruMIS values (SM_* user
// properties) of one picked part or assembly. Opened by StruMISDataLogic.DisplayStruMISData.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Tekla.Structures.Model;

namespace BIMReview
{
    /// <summary>
    /// One group box per StruMIS group, one row per key: the display name, then the value in a
    /// read-only text box named after the key.
    /// </summary>
    public class StruMISDataForm : Form
    {
        private const int RowHeight = 26;

        private readonly ModelObject mModelObject;

        public StruMISDataForm(ModelObject modelObject, Model model)
        {
            this.mModelObject = modelObject;

            this.InitializeComponent();

            this.Text = "StruMIS data - " + this.GetObjectCaption();

            int top = 8;
            top = this.AddGroup("Progress", UserAttributeLogic.ProgressAttributeKeys, top);
            top = this.AddGroup("Categories", UserAttributeLogic.AssemblyCategoriesAttributeKeys, top);
            top = this.AddGroup("Purchasing", UserAttributeLogic.PurchasingAttributeKeys, top);
            this.AddGroup("Document Management", UserAttributeLogic.DocumentManagementAttributeKeys, top);

            // Focus on Close rather than on the first value box, whose text would show selected.
            this.ActiveControl = this.mCloseButton;
        }

        /// <summary>
        /// The object's NAME, else its part or assembly position.
        /// </summary>
        private string GetObjectCaption()
        {
            string name = string.Empty;
            if (this.mModelObject.GetReportProperty("NAME", ref name) && !string.IsNullOrEmpty(name))
            {
                return name;
            }

            string position = string.Empty;
            this.mModelObject.GetReportProperty(this.mModelObject is Assembly ? "ASSEMBLY_POS" : "PART_POS", ref position);
            return position ?? string.Empty;
        }

        /// <summary>
        /// Adds a group box holding one row per key below <paramref name="top"/> and returns the
        /// top of the next group.
        /// </summary>
        private int AddGroup(string caption, Dictionary<string, string> keys, int top)
        {
            GroupBox group = new GroupBox();
            group.Text = caption;
            group.Location = new Point(8, top);
            // Room is left for the panel's vertical scroll bar.
            group.Width = this.mValuesPanel.ClientSize.Width - 16 - SystemInformation.VerticalScrollBarWidth;
            group.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            int rowTop = 20;
            foreach (KeyValuePair<string, string> key in keys)
            {
                Label label = new Label();
                label.Text = key.Value;
                label.Location = new Point(10, rowTop + 3);
                label.Size = new Size(190, 20);

                TextBox value = new TextBox();
                value.Name = key.Key;
                value.ReadOnly = true;
                value.Text = this.ReadValue(key.Key);
                value.Location = new Point(205, rowTop);
                value.Width = group.Width - 215;
                value.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                group.Controls.Add(label);
                group.Controls.Add(value);
                rowTop += RowHeight;
            }

            group.Height = rowTop + 4;
            this.mValuesPanel.Controls.Add(group);
            return top + group.Height + 8;
        }

        /// <summary>
        /// Date keys hold seconds since UnixEpochTime (double or int) and show as a short date;
        /// the others show the string, else the int, else the double. Missing values are empty.
        /// </summary>
        private string ReadValue(string key)
        {
            double doubleValue = 0.0;
            int intValue = 0;

            if (UserAttributeLogic.DateUserAttributeKeys.Contains(key))
            {
                if (this.mModelObject.GetUserProperty(key, ref doubleValue))
                {
                    return UserAttributeLogic.UnixEpochTime.AddSeconds(doubleValue).ToShortDateString();
                }
                if (this.mModelObject.GetUserProperty(key, ref intValue))
                {
                    return UserAttributeLogic.UnixEpochTime.AddSeconds(intValue).ToShortDateString();
                }
                return string.Empty;
            }

            string stringValue = string.Empty;
            if (this.mModelObject.GetUserProperty(key, ref stringValue))
            {
                return stringValue ?? string.Empty;
            }
            if (this.mModelObject.GetUserProperty(key, ref intValue))
            {
                return intValue.ToString(CultureInfo.InvariantCulture);
            }
            if (this.mModelObject.GetUserProperty(key, ref doubleValue))
            {
                return doubleValue.ToString(CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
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
            this.mValuesPanel = new System.Windows.Forms.Panel();
            this.mCloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mValuesPanel
            // 
            this.mValuesPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.mValuesPanel.AutoScroll = true;
            this.mValuesPanel.Location = new System.Drawing.Point(0, 0);
            this.mValuesPanel.Name = "mValuesPanel";
            this.mValuesPanel.Size = new System.Drawing.Size(464, 560);
            this.mValuesPanel.TabIndex = 0;
            // 
            // mCloseButton
            // 
            this.mCloseButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.mCloseButton.Location = new System.Drawing.Point(377, 567);
            this.mCloseButton.Name = "mCloseButton";
            this.mCloseButton.Size = new System.Drawing.Size(75, 23);
            this.mCloseButton.TabIndex = 1;
            this.mCloseButton.Text = "Close";
            this.mCloseButton.UseVisualStyleBackColor = true;
            this.mCloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // StruMISDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.mCloseButton;
            this.ClientSize = new System.Drawing.Size(464, 600);
            this.Controls.Add(this.mValuesPanel);
            this.Controls.Add(this.mCloseButton);
            this.Name = "StruMISDataForm";
            this.Text = "StruMIS data";
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Panel mValuesPanel;
        private Button mCloseButton;
    }
}
