// BIMReview's own dialog (missing from the first commit): edits StruMISConnectionSettings.xml for
// the current model or for all models, where StruMISStatusPlugin.GetConnectionStringFromSettingsXml
// looks for it. Opened by the host for StruMISSettingsPlugin.

using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

using Tekla.Structures.Model;

namespace BIMReview
{
    /// <summary>
    /// Settings dialog for the StruMIS connection. The file holds the contract and either a
    /// SQLDirect or a WebService element, with exactly the attributes ParseSettingsXml reads.
    /// </summary>
    public class StruMISSettingsForm : Form
    {
        /// <summary>
        /// Folder name for the all-models scope; SelectedFolderName returns it whenever the model
        /// button is not checked.
        /// </summary>
        private const string GlobalFolderName = "Global";

        /// <summary>
        /// Name of the connected model, or null when there is none (then only Global is offered).
        /// </summary>
        private readonly string mModelName;

        /// <summary>
        /// The order matters here. InitializeComponent wires the CheckedChanged handlers, and
        /// mModelName must be set before a scope button is checked, because the handler loads
        /// through SelectedFolderName, which reads mModelName.
        /// </summary>
        public StruMISSettingsForm()
        {
            this.InitializeComponent();

            this.mModelName = GetConnectedModelName();

            // Checking a scope button raises ScopeRadioButton_CheckedChanged, which loads that
            // scope's file.
            if (this.mModelName == null)
            {
                // With no connection, the model button is disabled and Global is checked, so
                // SelectedFolderName never returns the null model name.
                this.mModelRadioButton.Enabled = false;
                this.mGlobalRadioButton.Checked = true;
            }
            else
            {
                // The button shows the model name; AutoEllipsis shortens names that do not fit.
                this.mModelRadioButton.Text = "Model: " + this.mModelName;
                this.mModelRadioButton.Checked = true;
            }

            this.UpdateEnabledState();
        }

        /// <summary>
        /// The settings folder name: the model name, or "Global".
        /// </summary>
        private string SelectedFolderName
        {
            // Read when it is called, so OK saves to the scope selected at the moment the button
            // is pressed.
            get { return this.mModelRadioButton.Checked ? this.mModelName : GlobalFolderName; }
        }

        private static string GetConnectedModelName()
        {
            Model model = new Model();
            // Returns null when no model is connected, and the model scope is not offered.
            return model.GetConnectionStatus() ? model.GetInfo().ModelName : null;
        }

        /// <summary>
        /// A null element or a missing attribute both give an empty string, so LoadSettings can
        /// read from absent nodes without checks.
        /// </summary>
        private static string AttributeValue(XElement element, string name)
        {
            XAttribute attribute = (element != null) ? element.Attribute(name) : null;
            return (attribute != null) ? attribute.Value : string.Empty;
        }

        /// <summary>
        /// Fills the fields from the selected scope's file; with no file they are reset to the
        /// defaults (SQL direct with SQL login, all text empty).
        /// </summary>
        private void LoadSettings()
        {
            XElement root = null;
            string path = StruMISStatusPlugin.GetSettingsFilePath(this.SelectedFolderName);

            // Without a file, root stays null, so every field below gets its default.
            if (File.Exists(path))
            {
                root = XElement.Load(path);
            }

            XElement sqlNode = (root != null) ? root.Element("SQLDirect") : null;
            XElement webNode = (root != null) ? root.Element("WebService") : null;

            this.mContractTextBox.Text = AttributeValue(root, "Contract");

            // SQLDirect wins when both are present, as in ParseSettingsXml.
            bool useWebService = (sqlNode == null && webNode != null);
            this.mWebServiceRadioButton.Checked = useWebService;
            this.mSqlDirectRadioButton.Checked = !useWebService;

            this.mServerTextBox.Text = AttributeValue(sqlNode, "Server");
            this.mDatabaseTextBox.Text = AttributeValue(sqlNode, "Database");
            // Compares with true.ToString(), which is "True", the form BuildSettingsXml writes. A
            // lowercase "true" reads as false. With no SQLDirect node, the box starts checked.
            this.mSqlSecurityCheckBox.Checked = (sqlNode == null) || AttributeValue(sqlNode, "SQLSecurity") == true.ToString();
            this.mUsernameTextBox.Text = AttributeValue(sqlNode, "Username");
            this.mPasswordTextBox.Text = AttributeValue(sqlNode, "Password");

            this.mAddressTextBox.Text = AttributeValue(webNode, "Address");
            // Uses the same comparison; the proxy starts off when there is no WebService node.
            this.mUseProxyCheckBox.Checked = AttributeValue(webNode, "UseProxy") == true.ToString();
            // The proxy attributes share names with the SQLDirect ones but are read from the
            // WebService node.
            this.mProxyServerTextBox.Text = AttributeValue(webNode, "Server");
            this.mProxyUsernameTextBox.Text = AttributeValue(webNode, "Username");
            this.mProxyPasswordTextBox.Text = AttributeValue(webNode, "Password");
            this.mProxyDomainTextBox.Text = AttributeValue(webNode, "Domain");

            // Setting a value that does not change raises no CheckedChanged, so the enabled state
            // is refreshed here in any case.
            this.UpdateEnabledState();
        }

        /// <summary>
        /// Builds the file content. User name and password are written only for SQL login, and
        /// the proxy attributes only when the proxy is on, since the plug-in reads no others.
        /// </summary>
        private XElement BuildSettingsXml()
        {
            // Text values are trimmed before they are written; passwords are written exactly as
            // typed.
            XElement root = new XElement("StruMISConnectionSettings",
                new XAttribute("Contract", this.mContractTextBox.Text.Trim()));

            // Only the chosen connection element is written, so saving with the web service
            // selected leaves no SQLDirect settings in the file.
            if (this.mSqlDirectRadioButton.Checked)
            {
                XElement sqlNode = new XElement("SQLDirect",
                    new XAttribute("Server", this.mServerTextBox.Text.Trim()),
                    new XAttribute("Database", this.mDatabaseTextBox.Text.Trim()),
                    new XAttribute("SQLSecurity", this.mSqlSecurityCheckBox.Checked.ToString()));
                // With SQL login off, SQLSecurity is written as False and no credentials are
                // stored.
                if (this.mSqlSecurityCheckBox.Checked)
                {
                    sqlNode.Add(new XAttribute("Username", this.mUsernameTextBox.Text.Trim()),
                                new XAttribute("Password", this.mPasswordTextBox.Text));
                }
                root.Add(sqlNode);
            }
            else
            {
                XElement webNode = new XElement("WebService",
                    new XAttribute("Address", this.mAddressTextBox.Text.Trim()),
                    new XAttribute("UseProxy", this.mUseProxyCheckBox.Checked.ToString()));
                if (this.mUseProxyCheckBox.Checked)
                {
                    webNode.Add(new XAttribute("Server", this.mProxyServerTextBox.Text.Trim()),
                                new XAttribute("Username", this.mProxyUsernameTextBox.Text.Trim()),
                                new XAttribute("Password", this.mProxyPasswordTextBox.Text),
                                new XAttribute("Domain", this.mProxyDomainTextBox.Text.Trim()));
                }
                root.Add(webNode);
            }

            return root;
        }

        /// <summary>
        /// A disabled group box also disables its children. The credential and proxy boxes
        /// additionally follow their check boxes: SQL direct with SQL login off leaves user name
        /// and password disabled.
        /// </summary>
        private void UpdateEnabledState()
        {
            bool sqlDirect = this.mSqlDirectRadioButton.Checked;
            this.mSqlGroupBox.Enabled = sqlDirect;
            this.mUsernameTextBox.Enabled = this.mSqlSecurityCheckBox.Checked;
            this.mPasswordTextBox.Enabled = this.mSqlSecurityCheckBox.Checked;

            this.mWebServiceGroupBox.Enabled = !sqlDirect;
            this.mProxyServerTextBox.Enabled = this.mUseProxyCheckBox.Checked;
            this.mProxyUsernameTextBox.Enabled = this.mUseProxyCheckBox.Checked;
            this.mProxyPasswordTextBox.Enabled = this.mUseProxyCheckBox.Checked;
            this.mProxyDomainTextBox.Enabled = this.mUseProxyCheckBox.Checked;
        }

        private void ScopeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both buttons raise the event on a switch; load once, for the one now checked.
            if (((RadioButton)sender).Checked)
            {
                this.LoadSettings();
            }
        }

        /// <summary>
        /// Shared by both connection buttons and both check boxes; it only refreshes which fields
        /// can be edited.
        /// </summary>
        private void Option_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateEnabledState();
        }

        /// <summary>
        /// Writes the file (creating its folders) and closes.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // This is the same path LoadSettings reads for the scope selected when OK is clicked.
            string path = StruMISStatusPlugin.GetSettingsFilePath(this.SelectedFolderName);
            // CreateDirectory leaves an existing folder as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Save replaces the whole file, so any attribute not built by BuildSettingsXml is
            // dropped.
            this.BuildSettingsXml().Save(path);

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Cancel closes the dialog without writing anything.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so the null check is what keeps
            // this step from running.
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
            this.mScopeGroupBox = new System.Windows.Forms.GroupBox();
            this.mModelRadioButton = new System.Windows.Forms.RadioButton();
            this.mGlobalRadioButton = new System.Windows.Forms.RadioButton();
            this.mContractLabel = new System.Windows.Forms.Label();
            this.mContractTextBox = new System.Windows.Forms.TextBox();
            this.mSqlDirectRadioButton = new System.Windows.Forms.RadioButton();
            this.mSqlGroupBox = new System.Windows.Forms.GroupBox();
            this.mServerLabel = new System.Windows.Forms.Label();
            this.mServerTextBox = new System.Windows.Forms.TextBox();
            this.mDatabaseLabel = new System.Windows.Forms.Label();
            this.mDatabaseTextBox = new System.Windows.Forms.TextBox();
            this.mSqlSecurityCheckBox = new System.Windows.Forms.CheckBox();
            this.mUsernameLabel = new System.Windows.Forms.Label();
            this.mUsernameTextBox = new System.Windows.Forms.TextBox();
            this.mPasswordLabel = new System.Windows.Forms.Label();
            this.mPasswordTextBox = new System.Windows.Forms.TextBox();
            this.mWebServiceRadioButton = new System.Windows.Forms.RadioButton();
            this.mWebServiceGroupBox = new System.Windows.Forms.GroupBox();
            this.mAddressLabel = new System.Windows.Forms.Label();
            this.mAddressTextBox = new System.Windows.Forms.TextBox();
            this.mUseProxyCheckBox = new System.Windows.Forms.CheckBox();
            this.mProxyServerLabel = new System.Windows.Forms.Label();
            this.mProxyServerTextBox = new System.Windows.Forms.TextBox();
            this.mProxyUsernameLabel = new System.Windows.Forms.Label();
            this.mProxyUsernameTextBox = new System.Windows.Forms.TextBox();
            this.mProxyPasswordLabel = new System.Windows.Forms.Label();
            this.mProxyPasswordTextBox = new System.Windows.Forms.TextBox();
            this.mProxyDomainLabel = new System.Windows.Forms.Label();
            this.mProxyDomainTextBox = new System.Windows.Forms.TextBox();
            this.mOkButton = new System.Windows.Forms.Button();
            this.mCancelButton = new System.Windows.Forms.Button();
            this.mScopeGroupBox.SuspendLayout();
            this.mSqlGroupBox.SuspendLayout();
            this.mWebServiceGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mScopeGroupBox
            // 
            this.mScopeGroupBox.Controls.Add(this.mModelRadioButton);
            this.mScopeGroupBox.Controls.Add(this.mGlobalRadioButton);
            this.mScopeGroupBox.Location = new System.Drawing.Point(12, 12);
            this.mScopeGroupBox.Name = "mScopeGroupBox";
            this.mScopeGroupBox.Size = new System.Drawing.Size(396, 48);
            this.mScopeGroupBox.TabIndex = 0;
            this.mScopeGroupBox.TabStop = false;
            this.mScopeGroupBox.Text = "Settings for";
            // 
            // mModelRadioButton
            // 
            this.mModelRadioButton.AutoEllipsis = true;
            this.mModelRadioButton.Location = new System.Drawing.Point(10, 19);
            this.mModelRadioButton.Name = "mModelRadioButton";
            this.mModelRadioButton.Size = new System.Drawing.Size(200, 20);
            this.mModelRadioButton.TabIndex = 0;
            this.mModelRadioButton.Text = "Current model";
            this.mModelRadioButton.UseVisualStyleBackColor = true;
            this.mModelRadioButton.CheckedChanged += new System.EventHandler(this.ScopeRadioButton_CheckedChanged);
            // 
            // mGlobalRadioButton
            // 
            this.mGlobalRadioButton.Location = new System.Drawing.Point(220, 19);
            this.mGlobalRadioButton.Name = "mGlobalRadioButton";
            this.mGlobalRadioButton.Size = new System.Drawing.Size(166, 20);
            this.mGlobalRadioButton.TabIndex = 1;
            this.mGlobalRadioButton.Text = "Global (all models)";
            this.mGlobalRadioButton.UseVisualStyleBackColor = true;
            this.mGlobalRadioButton.CheckedChanged += new System.EventHandler(this.ScopeRadioButton_CheckedChanged);
            // 
            // mContractLabel
            // 
            this.mContractLabel.Location = new System.Drawing.Point(12, 73);
            this.mContractLabel.Name = "mContractLabel";
            this.mContractLabel.Size = new System.Drawing.Size(130, 20);
            this.mContractLabel.TabIndex = 1;
            this.mContractLabel.Text = "Contract";
            // 
            // mContractTextBox
            // 
            this.mContractTextBox.Location = new System.Drawing.Point(150, 70);
            this.mContractTextBox.Name = "mContractTextBox";
            this.mContractTextBox.Size = new System.Drawing.Size(258, 20);
            this.mContractTextBox.TabIndex = 2;
            // 
            // mSqlDirectRadioButton
            // 
            this.mSqlDirectRadioButton.Location = new System.Drawing.Point(12, 100);
            this.mSqlDirectRadioButton.Name = "mSqlDirectRadioButton";
            this.mSqlDirectRadioButton.Size = new System.Drawing.Size(200, 20);
            this.mSqlDirectRadioButton.TabIndex = 3;
            this.mSqlDirectRadioButton.Text = "SQL direct";
            this.mSqlDirectRadioButton.UseVisualStyleBackColor = true;
            this.mSqlDirectRadioButton.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // mSqlGroupBox
            // 
            this.mSqlGroupBox.Controls.Add(this.mServerLabel);
            this.mSqlGroupBox.Controls.Add(this.mServerTextBox);
            this.mSqlGroupBox.Controls.Add(this.mDatabaseLabel);
            this.mSqlGroupBox.Controls.Add(this.mDatabaseTextBox);
            this.mSqlGroupBox.Controls.Add(this.mSqlSecurityCheckBox);
            this.mSqlGroupBox.Controls.Add(this.mUsernameLabel);
            this.mSqlGroupBox.Controls.Add(this.mUsernameTextBox);
            this.mSqlGroupBox.Controls.Add(this.mPasswordLabel);
            this.mSqlGroupBox.Controls.Add(this.mPasswordTextBox);
            this.mSqlGroupBox.Location = new System.Drawing.Point(12, 122);
            this.mSqlGroupBox.Name = "mSqlGroupBox";
            this.mSqlGroupBox.Size = new System.Drawing.Size(396, 154);
            this.mSqlGroupBox.TabIndex = 4;
            this.mSqlGroupBox.TabStop = false;
            this.mSqlGroupBox.Text = "Database";
            // 
            // mServerLabel
            // 
            this.mServerLabel.Location = new System.Drawing.Point(10, 23);
            this.mServerLabel.Name = "mServerLabel";
            this.mServerLabel.Size = new System.Drawing.Size(126, 20);
            this.mServerLabel.TabIndex = 0;
            this.mServerLabel.Text = "Server";
            // 
            // mServerTextBox
            // 
            this.mServerTextBox.Location = new System.Drawing.Point(138, 20);
            this.mServerTextBox.Name = "mServerTextBox";
            this.mServerTextBox.Size = new System.Drawing.Size(248, 20);
            this.mServerTextBox.TabIndex = 1;
            // 
            // mDatabaseLabel
            // 
            this.mDatabaseLabel.Location = new System.Drawing.Point(10, 49);
            this.mDatabaseLabel.Name = "mDatabaseLabel";
            this.mDatabaseLabel.Size = new System.Drawing.Size(126, 20);
            this.mDatabaseLabel.TabIndex = 2;
            this.mDatabaseLabel.Text = "Database";
            // 
            // mDatabaseTextBox
            // 
            this.mDatabaseTextBox.Location = new System.Drawing.Point(138, 46);
            this.mDatabaseTextBox.Name = "mDatabaseTextBox";
            this.mDatabaseTextBox.Size = new System.Drawing.Size(248, 20);
            this.mDatabaseTextBox.TabIndex = 3;
            // 
            // mSqlSecurityCheckBox
            // 
            this.mSqlSecurityCheckBox.Location = new System.Drawing.Point(10, 72);
            this.mSqlSecurityCheckBox.Name = "mSqlSecurityCheckBox";
            this.mSqlSecurityCheckBox.Size = new System.Drawing.Size(376, 20);
            this.mSqlSecurityCheckBox.TabIndex = 4;
            this.mSqlSecurityCheckBox.Text = "Log in with user name and password (else integrated security)";
            this.mSqlSecurityCheckBox.UseVisualStyleBackColor = true;
            this.mSqlSecurityCheckBox.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // mUsernameLabel
            // 
            this.mUsernameLabel.Location = new System.Drawing.Point(10, 101);
            this.mUsernameLabel.Name = "mUsernameLabel";
            this.mUsernameLabel.Size = new System.Drawing.Size(126, 20);
            this.mUsernameLabel.TabIndex = 5;
            this.mUsernameLabel.Text = "User name";
            // 
            // mUsernameTextBox
            // 
            this.mUsernameTextBox.Location = new System.Drawing.Point(138, 98);
            this.mUsernameTextBox.Name = "mUsernameTextBox";
            this.mUsernameTextBox.Size = new System.Drawing.Size(248, 20);
            this.mUsernameTextBox.TabIndex = 6;
            // 
            // mPasswordLabel
            // 
            this.mPasswordLabel.Location = new System.Drawing.Point(10, 127);
            this.mPasswordLabel.Name = "mPasswordLabel";
            this.mPasswordLabel.Size = new System.Drawing.Size(126, 20);
            this.mPasswordLabel.TabIndex = 7;
            this.mPasswordLabel.Text = "Password";
            // 
            // mPasswordTextBox
            // 
            this.mPasswordTextBox.Location = new System.Drawing.Point(138, 124);
            this.mPasswordTextBox.Name = "mPasswordTextBox";
            this.mPasswordTextBox.PasswordChar = '*';
            this.mPasswordTextBox.Size = new System.Drawing.Size(248, 20);
            this.mPasswordTextBox.TabIndex = 8;
            // 
            // mWebServiceRadioButton
            // 
            this.mWebServiceRadioButton.Location = new System.Drawing.Point(12, 286);
            this.mWebServiceRadioButton.Name = "mWebServiceRadioButton";
            this.mWebServiceRadioButton.Size = new System.Drawing.Size(200, 20);
            this.mWebServiceRadioButton.TabIndex = 5;
            this.mWebServiceRadioButton.Text = "Web service";
            this.mWebServiceRadioButton.UseVisualStyleBackColor = true;
            this.mWebServiceRadioButton.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // mWebServiceGroupBox
            // 
            this.mWebServiceGroupBox.Controls.Add(this.mAddressLabel);
            this.mWebServiceGroupBox.Controls.Add(this.mAddressTextBox);
            this.mWebServiceGroupBox.Controls.Add(this.mUseProxyCheckBox);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyServerLabel);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyServerTextBox);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyUsernameLabel);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyUsernameTextBox);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyPasswordLabel);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyPasswordTextBox);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyDomainLabel);
            this.mWebServiceGroupBox.Controls.Add(this.mProxyDomainTextBox);
            this.mWebServiceGroupBox.Location = new System.Drawing.Point(12, 308);
            this.mWebServiceGroupBox.Name = "mWebServiceGroupBox";
            this.mWebServiceGroupBox.Size = new System.Drawing.Size(396, 180);
            this.mWebServiceGroupBox.TabIndex = 6;
            this.mWebServiceGroupBox.TabStop = false;
            this.mWebServiceGroupBox.Text = "Web service";
            // 
            // mAddressLabel
            // 
            this.mAddressLabel.Location = new System.Drawing.Point(10, 23);
            this.mAddressLabel.Name = "mAddressLabel";
            this.mAddressLabel.Size = new System.Drawing.Size(126, 20);
            this.mAddressLabel.TabIndex = 0;
            this.mAddressLabel.Text = "Address";
            // 
            // mAddressTextBox
            // 
            this.mAddressTextBox.Location = new System.Drawing.Point(138, 20);
            this.mAddressTextBox.Name = "mAddressTextBox";
            this.mAddressTextBox.Size = new System.Drawing.Size(248, 20);
            this.mAddressTextBox.TabIndex = 1;
            // 
            // mUseProxyCheckBox
            // 
            this.mUseProxyCheckBox.Location = new System.Drawing.Point(10, 46);
            this.mUseProxyCheckBox.Name = "mUseProxyCheckBox";
            this.mUseProxyCheckBox.Size = new System.Drawing.Size(376, 20);
            this.mUseProxyCheckBox.TabIndex = 2;
            this.mUseProxyCheckBox.Text = "Use a proxy server";
            this.mUseProxyCheckBox.UseVisualStyleBackColor = true;
            this.mUseProxyCheckBox.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // mProxyServerLabel
            // 
            this.mProxyServerLabel.Location = new System.Drawing.Point(10, 75);
            this.mProxyServerLabel.Name = "mProxyServerLabel";
            this.mProxyServerLabel.Size = new System.Drawing.Size(126, 20);
            this.mProxyServerLabel.TabIndex = 3;
            this.mProxyServerLabel.Text = "Proxy server";
            // 
            // mProxyServerTextBox
            // 
            this.mProxyServerTextBox.Location = new System.Drawing.Point(138, 72);
            this.mProxyServerTextBox.Name = "mProxyServerTextBox";
            this.mProxyServerTextBox.Size = new System.Drawing.Size(248, 20);
            this.mProxyServerTextBox.TabIndex = 4;
            // 
            // mProxyUsernameLabel
            // 
            this.mProxyUsernameLabel.Location = new System.Drawing.Point(10, 101);
            this.mProxyUsernameLabel.Name = "mProxyUsernameLabel";
            this.mProxyUsernameLabel.Size = new System.Drawing.Size(126, 20);
            this.mProxyUsernameLabel.TabIndex = 5;
            this.mProxyUsernameLabel.Text = "Proxy user name";
            // 
            // mProxyUsernameTextBox
            // 
            this.mProxyUsernameTextBox.Location = new System.Drawing.Point(138, 98);
            this.mProxyUsernameTextBox.Name = "mProxyUsernameTextBox";
            this.mProxyUsernameTextBox.Size = new System.Drawing.Size(248, 20);
            this.mProxyUsernameTextBox.TabIndex = 6;
            // 
            // mProxyPasswordLabel
            // 
            this.mProxyPasswordLabel.Location = new System.Drawing.Point(10, 127);
            this.mProxyPasswordLabel.Name = "mProxyPasswordLabel";
            this.mProxyPasswordLabel.Size = new System.Drawing.Size(126, 20);
            this.mProxyPasswordLabel.TabIndex = 7;
            this.mProxyPasswordLabel.Text = "Proxy password";
            // 
            // mProxyPasswordTextBox
            // 
            this.mProxyPasswordTextBox.Location = new System.Drawing.Point(138, 124);
            this.mProxyPasswordTextBox.Name = "mProxyPasswordTextBox";
            this.mProxyPasswordTextBox.PasswordChar = '*';
            this.mProxyPasswordTextBox.Size = new System.Drawing.Size(248, 20);
            this.mProxyPasswordTextBox.TabIndex = 8;
            // 
            // mProxyDomainLabel
            // 
            this.mProxyDomainLabel.Location = new System.Drawing.Point(10, 153);
            this.mProxyDomainLabel.Name = "mProxyDomainLabel";
            this.mProxyDomainLabel.Size = new System.Drawing.Size(126, 20);
            this.mProxyDomainLabel.TabIndex = 9;
            this.mProxyDomainLabel.Text = "Proxy domain";
            // 
            // mProxyDomainTextBox
            // 
            this.mProxyDomainTextBox.Location = new System.Drawing.Point(138, 150);
            this.mProxyDomainTextBox.Name = "mProxyDomainTextBox";
            this.mProxyDomainTextBox.Size = new System.Drawing.Size(248, 20);
            this.mProxyDomainTextBox.TabIndex = 10;
            // 
            // mOkButton
            // 
            this.mOkButton.Location = new System.Drawing.Point(252, 500);
            this.mOkButton.Name = "mOkButton";
            this.mOkButton.Size = new System.Drawing.Size(75, 23);
            this.mOkButton.TabIndex = 7;
            this.mOkButton.Text = "OK";
            this.mOkButton.UseVisualStyleBackColor = true;
            this.mOkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // mCancelButton
            // 
            this.mCancelButton.Location = new System.Drawing.Point(333, 500);
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.Size = new System.Drawing.Size(75, 23);
            this.mCancelButton.TabIndex = 8;
            this.mCancelButton.Text = "Cancel";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // StruMISSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 535);
            this.Controls.Add(this.mScopeGroupBox);
            this.Controls.Add(this.mContractLabel);
            this.Controls.Add(this.mContractTextBox);
            this.Controls.Add(this.mSqlDirectRadioButton);
            this.Controls.Add(this.mSqlGroupBox);
            this.Controls.Add(this.mWebServiceRadioButton);
            this.Controls.Add(this.mWebServiceGroupBox);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StruMISSettingsForm";
            this.Text = "StruMIS Connection Settings";
            this.mScopeGroupBox.ResumeLayout(false);
            this.mSqlGroupBox.ResumeLayout(false);
            this.mSqlGroupBox.PerformLayout();
            this.mWebServiceGroupBox.ResumeLayout(false);
            this.mWebServiceGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Stays null; the controls below are created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox mScopeGroupBox;
        private RadioButton mModelRadioButton;
        private RadioButton mGlobalRadioButton;
        private Label mContractLabel;
        private TextBox mContractTextBox;
        private RadioButton mSqlDirectRadioButton;
        private GroupBox mSqlGroupBox;
        private Label mServerLabel;
        private TextBox mServerTextBox;
        private Label mDatabaseLabel;
        private TextBox mDatabaseTextBox;
        private CheckBox mSqlSecurityCheckBox;
        private Label mUsernameLabel;
        private TextBox mUsernameTextBox;
        private Label mPasswordLabel;
        private TextBox mPasswordTextBox;
        private RadioButton mWebServiceRadioButton;
        private GroupBox mWebServiceGroupBox;
        private Label mAddressLabel;
        private TextBox mAddressTextBox;
        private CheckBox mUseProxyCheckBox;
        private Label mProxyServerLabel;
        private TextBox mProxyServerTextBox;
        private Label mProxyUsernameLabel;
        private TextBox mProxyUsernameTextBox;
        private Label mProxyPasswordLabel;
        private TextBox mProxyPasswordTextBox;
        private Label mProxyDomainLabel;
        private TextBox mProxyDomainTextBox;
        private Button mOkButton;
        private Button mCancelButton;
    }
}
