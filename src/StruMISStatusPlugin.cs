/*
 * Tekla plugin that looks up contract status for the selected assemblies and parts, or for the
 * whole model when nothing is selected, and writes the results back to them as attributes. Run
 * checks the model connection, collects identifiers, and reads a connection string from a
 * per-model or global XML settings file. It then queries an ACELibrary ContractMark, once for
 * assemblies and once for parts. Parsing the settings also sets static Shared fields for the
 * web-service and proxy case. When either list holds exactly one entry, Run writes a macro into
 * every macro folder and starts it on another thread to show that object's properties.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Tekla.Structures.Plugins;

using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Geometry3d;
using ACELibrary;
using System.Data;
using System.Windows.Forms;
using Tekla.Structures;
using System.Xml.Linq;

namespace BIMReview
{
    [Plugin("StruMISStatus")]
    [PluginUserInterface("")]
    [InputObjectDependency(PluginBase.InputObjectDependency.INDEPENDENT)]
    public class StruMISStatusPlugin : PluginBase
    {
        /// <summary>
        /// Source of an Akit user script, kept as C# text because Run writes it out as a .cs macro
        /// file. When run, it opens the selected object's property dialog and then switches tabs in
        /// the assembly, beam, column and contour plate dialogs.
        /// </summary>
        readonly string SHOW_USER_PROPS_MACRO = "namespace Tekla.Technology.Akit.UserScript" + Environment.NewLine +
                                                    "{" + Environment.NewLine +
                                                    "public class Script" + Environment.NewLine +
                                                    "{" + Environment.NewLine +
                                                    "public static void Run(Tekla.Technology.Akit.IScript akit)" + Environment.NewLine +
                                                    "{" + Environment.NewLine +
                                                    "akit.Callback(\"acmd_display_selected_object_dialog\", \"object_attr\", \"View_01 window_1\");" + Environment.NewLine +
                                                    "akit.TabChange(\"steelassembly_1\", \"tw\", \"tab203\");" + Environment.NewLine +
                                                    "akit.TabChange(\"beam_1\", \"tw\", \"tab204\");" + Environment.NewLine +
                                                    "akit.TabChange(\"column_1\", \"tw\", \"tab204\");" + Environment.NewLine +
                                                    "akit.TabChange(\"contourplate_1\", \"tw\", \"tab204\");" + Environment.NewLine +
                                                    "}" + Environment.NewLine +
                                                    "}" + Environment.NewLine +
                                                    "}";

        #region Plugin Methods

        /// <summary>
        /// Define the input object dependency.
        /// </summary>
        public override List<InputDefinition> DefineInput()
        {
            // Asks the user to pick one object; its identifier becomes the plugin's single input.
            // Run never reads Input and works from the current model selection instead.
            Picker picker = new Picker();
            var part = picker.PickObject(Picker.PickObjectEnum.PICK_ONE_OBJECT, "Please pick a part or assembly to view it's StruMIS data");
            return new List<InputDefinition>(new[] { new InputDefinition(part.Identifier) });
        }

        /// <summary>
        /// Gets Strumis Documentation Statuses and sets UDA values for assemlbies
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public override bool Run(List<InputDefinition> Input)
        {

            // Only ApplicationException is turned into a false result here; any other exception
            // leaves Run.
            try
            {
                Model teklaModel;
                try
                {
                    // Connecting to the running model can throw or report no connection; either
                    // way Run returns false before it reads the selection.
                    teklaModel = new Model();
                    if (teklaModel.GetConnectionStatus() == false)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return false;
                }

                var assemblySelection = new ArrayList();
                var partSelection = new ArrayList();
                ModelObjectEnumerator modelObjectEnum = teklaModel.GetModelObjectSelector().GetSelectedObjects();
                while (modelObjectEnum.MoveNext())
                {
                    // In this branch anything that is not an Assembly goes into partSelection,
                    // whatever its type.
                    if (modelObjectEnum.Current is Assembly)
                    {
                        assemblySelection.Add(modelObjectEnum.Current.Identifier);
                    }
                    else
                    {
                        partSelection.Add(modelObjectEnum.Current.Identifier);
                    }
                }

                // With nothing selected the whole model is scanned, and here only Assembly and
                // Part objects are kept.
                if (assemblySelection.Count == 0 && partSelection.Count == 0)
                {
                    var selector = teklaModel.GetModelObjectSelector();
                    modelObjectEnum = selector.GetAllObjects();
                    while (modelObjectEnum.MoveNext())
                    {
                        if (modelObjectEnum.Current is Assembly)
                        {
                            assemblySelection.Add(modelObjectEnum.Current.Identifier);
                        }
                        else if (modelObjectEnum.Current is Part)
                        {
                            partSelection.Add(modelObjectEnum.Current.Identifier);
                        }
                    }
                }

                //read in settings xml from Program Data 
                string contractConnectionString = GetConnectionStringFromSettingsXml(teklaModel.GetInfo().ModelName);

                // Null means neither settings file exists, or the file has neither a SQLDirect nor
                // a WebService element. The status query is then skipped, but the redraw and
                // dialog steps below still run.
                if (contractConnectionString != null)
                {
                    GetStruMISStatusForSelectedItems(teklaModel, assemblySelection, partSelection, contractConnectionString);
                }


                // Redraws every visible view once the attribute values have been written.
                var views = ViewHandler.GetVisibleViews();
                while (views.MoveNext())
                {
                    if (views.Current != null)
                    {
                        ViewHandler.RedrawView(views.Current);
                    }
                }

                //Need to get UDAs to pop up for user
                if (assemblySelection.Count == 1 || partSelection.Count == 1)
                {
                    // An assembly is used only when the assembly list has exactly one entry. With
                    // 1 assembly and 3 parts the assembly is shown; with 0 assemblies and 1 part,
                    // the part. With 2 assemblies and 1 part it is also the part, because the
                    // outer test passed on the part count.
                    var selectedObject = teklaModel.SelectModelObject(assemblySelection.Count == 1 ? (Identifier)assemblySelection[0] : (Identifier)partSelection[0]);
                    // The type test skips any result that is neither an Assembly nor a Part.
                    if (selectedObject is Assembly || selectedObject is Part)
                    {
                        // Selecting the object in the user interface gives the macro's
                        // selected-object dialog its target.
                        var selector = new Tekla.Structures.Model.UI.ModelObjectSelector();
                        var list = new ArrayList { selectedObject };
                        selector.Select(list);

                        //Need to add Show Status Props macro to macros folder
                        var macroDirectory = string.Empty;
                        // XS_MACRO_DIRECTORY can list several folders separated by semicolons, and
                        // the script is written into the modeling subfolder of each one. That way
                        // the file exists in every listed folder.
                        teklaModel.GetAdvancedOption("XS_MACRO_DIRECTORY", ref macroDirectory);

                        //Write macro to all macro registered macro directories

                        var macroPaths = macroDirectory.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var macroPath in macroPaths)
                        {
                            string path = Path.Combine(macroPath, @"modeling\Show StruMIS Props.cs");
                            // File.Delete does not throw if the file is absent, so the first run
                            // also works; a missing modeling subfolder is made first.
                            Directory.CreateDirectory(Path.Combine(macroPath, "modeling"));
                            File.Delete(path);

                            using (StreamWriter sw = new StreamWriter(path, false))
                            {
                                sw.Write(SHOW_USER_PROPS_MACRO);
                                sw.Close();
                            }
                        }

                        // The macro runs on a separate thread, and Run goes on to return true
                        // without waiting for it.
                        Thread execThread = new Thread(DisplayUDADialog);
                        execThread.Start();
                        Thread.SpinWait(10);
                    }
                }

                return true;
            }
            catch (ApplicationException)
            {
                return false;
            }
        }


        /// <summary>
        /// Runs the script by file name alone, so this name must match the file that Run writes
        /// under each modeling folder.
        /// </summary>
        public static void DisplayUDADialog()
        {
            Tekla.Structures.Model.Operations.Operation.RunMacro("Show StruMIS Props.cs");
        }

        /// <summary>
        /// Gets the connection string from the StruMisConnectionSettings.xml file in the ProgramData folder
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionStringFromSettingsXml(string teklaModelName)
        {
            // Looks first in the folder named after the model, then in the one named Global. The
            // model's file wins when both exist, and null is returned when neither does.
            var xmlPath = GetSettingsFilePath(teklaModelName);

            if (File.Exists(xmlPath))
            {
                return ParseSettingsXml(xmlPath);
            }

            //if the settings file is not present in the model folder, look in the global settings folder
            xmlPath = GetSettingsFilePath("Global");

            if (File.Exists(xmlPath))
            {
                return ParseSettingsXml(xmlPath);
            }

            return null;
        }


        /// <summary>
        /// Path of the settings file in the given connections folder (a model name or "Global")
        /// under the common application data folder; StruMISSettingsForm writes it there.
        /// </summary>
        internal static string GetSettingsFilePath(string folderName)
        {
            // Builds common application data, then a vendor folder, the connections folder,
            // folderName and the settings file name. The model name is used as a folder name as it
            // stands, so a model called Bridge maps to a Bridge subfolder.
            var programFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            @"LorviVia Software Ltd\BIMReview\");
            var connectionsFolder = Path.Combine(programFolder, @"StruMISTekla_Connections");
            var localConnectionsFolder = Path.Combine(connectionsFolder, folderName);
            return Path.Combine(localConnectionsFolder, "StruMISConnectionSettings.xml");
        }

        /// <summary>
        /// Parses the settings xml to return the connection string
        /// </summary>
        /// <param name="settingsXmlPath"> path to your xml file</param>
        /// <returns></returns>
        private static string ParseSettingsXml(string settingsXmlPath)
        {
            // The root element must carry a Contract attribute. Every non-null result starts with
            // its value and a comma, followed by the web address or SQL connection string, and Run
            // splits these apart again.
            XElement doc = XElement.Load(settingsXmlPath);

            string contract = doc.Attribute("Contract").Value;

            // A SQLDirect element takes precedence; WebService is read only when SQLDirect is
            // absent.
            XElement sqlNode = doc.Element("SQLDirect");

            if (sqlNode == null)   // no sql element, so check for Web Service element
            {
                sqlNode = doc.Element("WebService");
                if (sqlNode != null)
                {
                    // Static Shared fields record web-service mode and proxy details as a side
                    // effect of parsing. The SQL branch sets UseWebServices to 0 but leaves the
                    // proxy fields as they were.
                    Shared.UseWebServices = 1;

                    string webServiceAddress = sqlNode.Attribute("Address").Value;
                    Shared.WebAddress = webServiceAddress;

                    string useProxy = sqlNode.Attribute("UseProxy").Value;
                    // The value is compared with true.ToString(), which is "True", and the match
                    // is case sensitive, so "true" leaves the proxy off.
                    Shared.UseProxy = (useProxy == true.ToString());

                    // Proxy server, user, password and domain travel only through Shared; both
                    // branches return the same contract-plus-address string.
                    if (useProxy == true.ToString())
                    {
                        string proxyServer = sqlNode.Attribute("Server").Value;
                        string proxyUser = sqlNode.Attribute("Username").Value;
                        string proxyPass = sqlNode.Attribute("Password").Value;
                        string proxyDomain = sqlNode.Attribute("Domain").Value;
                        Shared.ProxyUsername = proxyUser;
                        Shared.ProxyPassword = proxyPass;
                        Shared.ProxyServer = proxyServer;
                        Shared.ProxyDomain = proxyDomain;
                        return contract + "," + webServiceAddress;
                    }

                    return contract + "," + webServiceAddress;
                }
            }
            else
            {
                Shared.UseWebServices = 0;

                string server = sqlNode.Attribute("Server").Value;
                string db = sqlNode.Attribute("Database").Value;
                // SQLSecurity equal to "True" selects a SQL login with the stored Username and
                // Password; any other value uses Windows integrated security.
                string trust = sqlNode.Attribute("SQLSecurity").Value;

                if (trust == true.ToString())
                {
                    string username = sqlNode.Attribute("Username").Value;
                    string password = sqlNode.Attribute("Password").Value;
                    // Result example: "C1,Data Source=srv;Connect Timeout=60;user
                    // id=u;password=p;Initial Catalog=db".
                    return contract + ",Data Source=" + server + ";Connect Timeout=60;user id=" + username + ";password=" + password + ";Initial Catalog=" + db;
                }
                else
                {
                    // Result example: "C1,Data Source=srv;Integrated Security=SSPI;Connect
                    // Timeout=60;Initial Catalog=db".
                    return contract + ",Data Source=" + server + ";Integrated Security=SSPI;Connect Timeout=60;Initial Catalog=" + db;
                }
            }

            // Reached only when the file has neither a SQLDirect nor a WebService element.
            return null;
        }

        [Obsolete]
        private void GetStruMISStatusForSelectedItem(ModelObject selectedObject, string contractConnectionString)
        {
        }

        /// <summary>
        /// Makes at most two ContractMark queries: one with the assembly GUIDs and entity type 2,
        /// one with the part GUIDs and entity type 3. Each returned row goes to UserAttributeLogic
        /// together with the model object whose GUID it carries.
        /// </summary>
        private void GetStruMISStatusForSelectedItems(Model teklaModel, ArrayList selectedAssemblyIdentifiers, ArrayList selectedPartIdentifiers, string contractConnectionString)
        {
            var guid = GetSelectedGuidXMLString(teklaModel, selectedAssemblyIdentifiers);
            byte entityType = 2;
            // connection[0] is the contract and connection[1] the SQL string or web address, which
            // may itself hold commas; RemoveEmptyEntries means an empty contract shifts these and fails.
            string[] connection = contractConnectionString.Split(new[] { ',' }, 2, StringSplitOptions.RemoveEmptyEntries);

            //Create a contract mark instance.
            ACELibrary.ContractManagement.Detailed.ContractMark mk = new ACELibrary.ContractManagement.Detailed.ContractMark("Admin", connection[1]);
            if (selectedAssemblyIdentifiers.Count > 0)
            {
                var ds = mk.GetMarkStatusForTekla(connection[0], entityType, guid);
                // Each row in the first table needs a GUID column that resolves to an Assembly in
                // this model for the cast below to succeed.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    var modelObject = teklaModel.SelectModelObject(teklaModel.GetIdentifierByGUID(row["GUID"].ToString()));
                    UserAttributeLogic.SetStrumisRoleAttributes((Assembly)modelObject, row);
                }
            }

            if (selectedPartIdentifiers.Count > 0)
            {
                // The GUID XML and entity type are rebuilt for parts; rows are handled the same
                // way, but cast to Part.
                guid = GetSelectedGuidXMLString(teklaModel, selectedPartIdentifiers);
                entityType = 3;

                var ds = mk.GetMarkStatusForTekla(connection[0], entityType, guid);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    var modelObject = teklaModel.SelectModelObject(teklaModel.GetIdentifierByGUID(row["GUID"].ToString()));
                    UserAttributeLogic.SetStrumisRoleAttributes((Part)modelObject, row);
                }
            }

        }

        /// <summary>
        /// Serialises the GUIDs of the given identifiers as XML for GetMarkStatusForTekla. Two
        /// items give &lt;?xml version="1.0"
        /// encoding="utf-16"?&gt;&lt;DataSet&gt;&lt;Item&gt;&lt;GUID&gt;g1&lt;/GUID&gt;&lt;/Item&gt;&lt;Item&gt;&lt;GUID&gt;g2&lt;/GUID&gt;&lt;/Item&gt;&lt;/DataSet&gt;,
        /// and an empty list gives an empty DataSet element. The declaration comes from XmlWriter's
        /// defaults over a StringWriter.
        /// </summary>
        private string GetSelectedGuidXMLString(Model teklaModel, ArrayList selectedIdentifiers)
        {
            using (TextWriter writer = new StringWriter())
            {
                using (var dataWriter = System.Xml.XmlWriter.Create(writer))
                {
                    
                    dataWriter.WriteStartElement("DataSet");
                    foreach (var identifier in selectedIdentifiers)
                    {
                        dataWriter.WriteStartElement("Item");

                        dataWriter.WriteElementString("GUID", teklaModel.GetGUIDByIdentifier((Identifier)identifier));
                        
                        dataWriter.WriteEndElement();
                    }
                    dataWriter.WriteEndElement();
                }
                // Read only after the inner using has disposed the XmlWriter, which flushes the
                // closing tags into the StringWriter; reading earlier could return unfinished XML.
                return writer.ToString();
            }
        }

        #endregion
    }
}
