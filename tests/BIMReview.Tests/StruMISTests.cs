/*
 * Runs the status plug-in, its settings window and its data window against a MySQL test database
 * named by environment variables. Each test builds a TestModel and writes a settings file for it
 * through WriteSettings, using a direct SQL login, an integrated login or the web service started
 * by StartWebService. It then seeds MarkStatus rows with InsertStatus, using the model's name as
 * the contract, runs the plug-in and reads model.xml back. The Cleanup objects returned by the
 * helpers undo each step as the using blocks end, in reverse order. Dates are compared as seconds
 * since 1970 through Seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Linq;
using MySqlConnector;
using Tekla.Structures.Plugins;
using Xunit;

namespace BIMReview.Tests
{
    public class StruMISTests
    {
        /// <summary>
        /// Reads one environment variable and fails the test when it is missing or empty, with the
        /// variable's name in the message, so no test runs without a database.
        /// </summary>
        private static string Setting(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            Assert.False(string.IsNullOrEmpty(value), name + " must name the test database (.ci/run sets it)");
            return value;
        }

        /// <summary>
        /// The model's own settings file, pointing at the test database (with the SQL login unless
        /// another connection element is given); removed afterwards.
        /// </summary>
        private static IDisposable WriteSettings(TestModel model, XElement connection = null)
        {
            // The root names the contract after the model folder. The default child is a SQLDirect
            // element holding the SQL login from the environment; a connection element passed in
            // replaces it whole.
            var settings = new XElement("StruMISConnectionSettings", new XAttribute("Contract", model.Name),
                connection ?? new XElement("SQLDirect", new XAttribute("Server", Setting("STRUMIS_TEST_SERVER")), new XAttribute("Database", Setting("STRUMIS_TEST_DATABASE")),
                    new XAttribute("SQLSecurity", "True"), new XAttribute("Username", Setting("STRUMIS_TEST_USER")), new XAttribute("Password", Setting("STRUMIS_TEST_PASSWORD"))));
            // The path comes from the plug-in itself, so the test and the plug-in agree on where
            // the file lives. Its folder may not exist yet, hence CreateDirectory.
            var path = StruMISStatusPlugin.GetSettingsFilePath(model.Name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            settings.Save(path);
            // Dispose removes the whole settings folder, not only the file.
            return new Cleanup(() => Directory.Delete(Path.GetDirectoryName(path), true));
        }

        private static string TestDatabase()
        {
            // The same server, database and login as the settings, built as a MySqlConnector
            // string. It is used both for seeding rows and by the web service.
            return new MySqlConnectionStringBuilder
            {
                Server = Setting("STRUMIS_TEST_SERVER"),
                Database = Setting("STRUMIS_TEST_DATABASE"),
                UserID = Setting("STRUMIS_TEST_USER"),
                Password = Setting("STRUMIS_TEST_PASSWORD")
            }.ConnectionString;
        }

        /// <summary>
        /// The web-service stand-in on a free port of this machine, answering from the test
        /// database; stopped afterwards.
        /// </summary>
        private static IDisposable StartWebService(out string address)
        {
            // Binding port 0 makes the system choose an unused loopback port. The listener is
            // stopped at once so the service can bind that port.
            var freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            address = "http://localhost:" + ((IPEndPoint)freePort.LocalEndpoint).Port + "/strumis/";
            freePort.Stop();

            var program = Path.Combine(Path.GetDirectoryName(typeof(StruMISTests).Assembly.Location), "StruMISWebService.exe");
            // The service runs under mono with the address and the connection string as arguments.
            // Its standard output is redirected so the next line can wait on it.
            var service = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", program, address, TestDatabase()))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the service prints its first line, so no request is sent before it
            // listens.
            service.StandardOutput.ReadLine();   // "Listening on ..."
            return new Cleanup(() => service.Kill());
        }

        private static void InsertStatus(string contract, string guid, int entityType, params Tuple<string, object>[] columns)
        {
            using (var db = new MySqlConnection(TestDatabase()))
            using (var command = db.CreateCommand())
            {
                db.Open();
                command.CommandText = string.Format("INSERT INTO MarkStatus (Contract, GUID, EntityType{0}) VALUES (@contract, @guid, @type{1})",
                    string.Concat(columns.Select(column => ", " + column.Item1)), string.Concat(columns.Select(column => ", @" + column.Item1)));
                command.Parameters.AddWithValue("@contract", contract);
                command.Parameters.AddWithValue("@guid", guid);
                command.Parameters.AddWithValue("@type", entityType);
                foreach (var column in columns)
                {
                    command.Parameters.AddWithValue("@" + column.Item1, column.Item2);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Fractional seconds since 1970, kept as a double so it compares directly with the parsed
        /// property values.
        /// </summary>
        private static double Seconds(DateTime date)
        {
            return (date - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        [Fact]
        public void StatusOfThePickedSelectionBecomesUserPropertiesAndTheMacroIsWritten()
        {
            using (var model = new TestModel())
            using (WriteSettings(model))
            {
                // The second macro directory has no modeling folder yet.
                var macros = Path.Combine(model.Folder, "macros");
                var otherMacros = Path.Combine(model.Folder, "other macros");
                Directory.CreateDirectory(Path.Combine(macros, "modeling"));
                // Both folders go into XS_MACRO_DIRECTORY, separated by a semicolon. The test
                // expects the macro in each, so the plug-in must create the missing modeling
                // folder.
                model.Edit(root => root.Element("Options").Add(new XElement("Option", new XAttribute("Name", "XS_MACRO_DIRECTORY"), new XAttribute("Value", macros + ";" + otherMacros))));
                // Rows for the assembly GUID and the beam GUID under this model's contract.
                InsertStatus(model.Name, "a1b2c3d4-0000-4000-8000-000000000010", 2, Tuple.Create("FabricatedBy", (object)"Shop 1"), Tuple.Create("DateReleased", (object)new DateTime(2024, 5, 6)),
                             Tuple.Create("OnHold", (object)true));
                InsertStatus(model.Name, "a1b2c3d4-0000-4000-8000-000000000001", 3, Tuple.Create("Supplier", (object)"Steel Co"), Tuple.Create("DateCut", (object)new DateTime(2024, 5, 1)),
                             Tuple.Create("OnHold", (object)true));
                // The same GUID under another contract. Its supplier must not reach the model,
                // which is why the assertion below sees Steel Co.
                InsertStatus("other contract", "a1b2c3d4-0000-4000-8000-000000000001", 3, Tuple.Create("Supplier", (object)"Wrong Co"));

                var plugin = new StruMISStatusPlugin();
                // Runs with the plug-in's own input definition.
                Assert.True(plugin.Run(plugin.DefineInput()));

                Assert.Equal("Shop 1", model.UserProperty(10, UserAttributeLogic.StrumisAssemblyFabricatedBy));
                // Flags are 1 for true, as the import writes them too.
                Assert.Equal("1", model.UserProperty(10, UserAttributeLogic.StrumisAssemblyOnHold));
                Assert.Equal(Seconds(new DateTime(2024, 5, 6)), double.Parse(model.UserProperty(10, UserAttributeLogic.StrumisDateReleased), CultureInfo.InvariantCulture));
                Assert.Equal("Steel Co", model.UserProperty(1, UserAttributeLogic.StrumisSupplierName));
                Assert.Equal(Seconds(new DateTime(2024, 5, 1)), double.Parse(model.UserProperty(1, UserAttributeLogic.StrumisDateCut), CultureInfo.InvariantCulture));
                Assert.Equal("1", model.UserProperty(1, UserAttributeLogic.StrumisPartOnHold));
                // No row in this contract names object 2, so it gets no supplier property.
                Assert.Null(model.UserProperty(2, UserAttributeLogic.StrumisSupplierName));
                // The macro file is written under modeling in both macro directories.
                Assert.True(File.Exists(Path.Combine(macros, "modeling", "Show StruMIS Props.cs")));
                Assert.True(File.Exists(Path.Combine(otherMacros, "modeling", "Show StruMIS Props.cs")));
            }
        }

        [Fact]
        public void StatusComesThroughTheWebService()
        {
            string address;
            using (var model = new TestModel())
            using (StartWebService(out address))
            using (WriteSettings(model, new XElement("WebService", new XAttribute("Address", address), new XAttribute("UseProxy", "False"))))
            {
                // These rows go straight into the database; the plug-in reaches them only through
                // the service.
                InsertStatus(model.Name, "a1b2c3d4-0000-4000-8000-000000000010", 2, Tuple.Create("DateReleased", (object)new DateTime(2024, 5, 6)), Tuple.Create("OnHold", (object)true));
                InsertStatus(model.Name, "a1b2c3d4-0000-4000-8000-000000000001", 3, Tuple.Create("Supplier", (object)"Steel Co"));

                Assert.True(new StruMISStatusPlugin().Run(new List<InputDefinition>()));

                // The answer keeps the column types: dates as seconds, flags as 1.
                Assert.Equal(Seconds(new DateTime(2024, 5, 6)), double.Parse(model.UserProperty(10, UserAttributeLogic.StrumisDateReleased), CultureInfo.InvariantCulture));
                Assert.Equal("1", model.UserProperty(10, UserAttributeLogic.StrumisAssemblyOnHold));
                Assert.Equal("Steel Co", model.UserProperty(1, UserAttributeLogic.StrumisSupplierName));
            }
        }

        [Fact]
        public void IntegratedSecurityLogsInAsTheOperatingSystemUser()
        {
            // SQLSecurity False, with the server taken from STRUMIS_TEST_SOCKET: the settings
            // carry no user name or password.
            using (var model = new TestModel())
            using (WriteSettings(model, new XElement("SQLDirect", new XAttribute("Server", Setting("STRUMIS_TEST_SOCKET")),
                new XAttribute("Database", Setting("STRUMIS_TEST_DATABASE")), new XAttribute("SQLSecurity", "False"))))
            {
                InsertStatus(model.Name, "a1b2c3d4-0000-4000-8000-000000000001", 3, Tuple.Create("Supplier", (object)"Steel Co"));

                Assert.True(new StruMISStatusPlugin().Run(new List<InputDefinition>()));

                Assert.Equal("Steel Co", model.UserProperty(1, UserAttributeLogic.StrumisSupplierName));
            }
        }

        [Fact]
        public void WithNothingSelectedTheWholeModelIsRead()
        {
            using (var model = new TestModel())
            using (WriteSettings(model))
            {
                // Removing the Selection element leaves nothing picked, so the run covers every
                // object, object 2 included.
                model.Edit(root => root.Element("Selection").Remove());
                InsertStatus(model.Name, "a1b2c3d4-0000-4000-8000-000000000002", 3, Tuple.Create("Supplier", (object)"Steel Co"));

                Assert.True(new StruMISStatusPlugin().Run(new List<InputDefinition>()));

                Assert.Equal("Steel Co", model.UserProperty(2, UserAttributeLogic.StrumisSupplierName));
            }
        }

        [Fact]
        public void WithoutSettingsNothingIsFetched()
        {
            using (var model = new TestModel())
            {
                // With no settings file, the connection lookup gives null.
                Assert.Null(StruMISStatusPlugin.GetConnectionStringFromSettingsXml(model.Name));

                // Run still reports success.
                Assert.True(new StruMISStatusPlugin().Run(new List<InputDefinition>()));

                // Searches the whole model file for a quoted name starting with SM_ to show that
                // no such property was written.
                Assert.DoesNotContain("\"SM_", File.ReadAllText(model.ModelFile));
            }
        }

        [Fact]
        public void SettingsFormSavesWhatTheStatusJobReads()
        {
            // The form writes the settings file itself, so the cleanup is set up by hand rather
            // than through WriteSettings.
            using (var model = new TestModel())
            using (new Cleanup(() => Directory.Delete(Path.GetDirectoryName(StruMISStatusPlugin.GetSettingsFilePath(model.Name)), true)))
            {
                using (var form = new StruMISSettingsForm())
                {
                    form.Show();
                    // A fresh form starts with the model option chosen, so what it saves is read
                    // back under this model's name.
                    Assert.True(Dialogs.Find<RadioButton>(form, "mModelRadioButton").Checked);
                    Dialogs.Find<TextBox>(form, "mContractTextBox").Text = "C1";
                    Dialogs.Find<TextBox>(form, "mServerTextBox").Text = "db.example";
                    Dialogs.Find<TextBox>(form, "mDatabaseTextBox").Text = "strumis";
                    Dialogs.Find<CheckBox>(form, "mSqlSecurityCheckBox").Checked = true;
                    Dialogs.Find<TextBox>(form, "mUsernameTextBox").Text = "reader";
                    Dialogs.Find<TextBox>(form, "mPasswordTextBox").Text = "secret";
                    Dialogs.Find<Button>(form, "mOkButton").PerformClick();
                }
                // The result is the contract, a comma, then the SQL connection string. Connect
                // Timeout=60 is added although the form has no field for it.
                Assert.Equal("C1,Data Source=db.example;Connect Timeout=60;user id=reader;password=secret;Initial Catalog=strumis",
                             StruMISStatusPlugin.GetConnectionStringFromSettingsXml(model.Name));

                // A second form loads what the first one saved.
                using (var form = new StruMISSettingsForm())
                {
                    form.Show();
                    Assert.Equal("db.example", Dialogs.Find<TextBox>(form, "mServerTextBox").Text);
                    Dialogs.Find<CheckBox>(form, "mSqlSecurityCheckBox").Checked = false;
                    Dialogs.Find<Button>(form, "mOkButton").PerformClick();
                }
                // With SQL security off, Integrated Security=SSPI replaces the user id and
                // password.
                Assert.Equal("C1,Data Source=db.example;Integrated Security=SSPI;Connect Timeout=60;Initial Catalog=strumis",
                             StruMISStatusPlugin.GetConnectionStringFromSettingsXml(model.Name));
            }
        }

        [Fact]
        public void DataWindowShowsThePickedPartsValues()
        {
            using (var model = new TestModel())
            {
                model.Edit(root =>
                {
                    // Picks object 1 only.
                    root.Element("Selection").SetAttributeValue("Ids", "1");
                    // The first Beam element gets two properties: a text value and a date stored
                    // as seconds.
                    var beam = root.Descendants("Beam").First();
                    beam.Add(new XElement("UserProperty", new XAttribute("Name", UserAttributeLogic.StrumisPartFabricatedBy), new XAttribute("Type", "string"), new XAttribute("Value", "Shop 2")));
                    beam.Add(new XElement("UserProperty", new XAttribute("Name", UserAttributeLogic.StrumisDateCut), new XAttribute("Type", "double"), new XAttribute("Value", Seconds(new DateTime(2024, 5, 1)))));
                });

                // Run leaves a non-modeless window open, found below among the open forms.
                Assert.True(new StruMISDataPlugin().Run(null));

                // Single fails if the run opened no such window or more than one; the using block
                // closes it.
                using (var form = Application.OpenForms.OfType<StruMISDataForm>().Single())
                {
                    Assert.Equal("Shop 2", Dialogs.Find<TextBox>(form, UserAttributeLogic.StrumisPartFabricatedBy).Text);
                    // The seconds are shown as a short date in the current culture.
                    Assert.Equal(new DateTime(2024, 5, 1).ToShortDateString(), Dialogs.Find<TextBox>(form, UserAttributeLogic.StrumisDateCut).Text);
                    // A property the part lacks shows as empty text.
                    Assert.Equal(string.Empty, Dialogs.Find<TextBox>(form, UserAttributeLogic.StrumisSupplierName).Text);
                }
            }
        }
    }

    /// <summary>
    /// Runs the given action on Dispose, so a using block can undo a setup step; each Dispose call
    /// runs it again.
    /// </summary>
    internal sealed class Cleanup : IDisposable
    {
        private readonly Action mAction;

        internal Cleanup(Action action)
        {
            mAction = action;
        }

        public void Dispose()
        {
            mAction();
        }
    }
}
