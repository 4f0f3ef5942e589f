/*
 * Gives each test its own copy of the sample model, plus helpers that drive the plug-ins' windows.
 * TestModel copies model.xml to a fresh temporary folder, points TEKLA_MODEL at it, and lets tests
 * edit the XML and read objects by Id straight from it; Dispose clears the variable and deletes
 * the folder. Dialogs polls for modal windows on the test thread, and ReviewModelExtensions reads
 * entities and attributes from an exported review model. Tests run one at a time because
 * TEKLA_MODEL is process-wide and Dialogs inspects every open form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using AC.Applications.StruWalker.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BIMReview.Tests
{
    /// <summary>
    /// A copy of examples/SampleModel in a temporary folder, opened as the current model.
    /// </summary>
    internal sealed class TestModel : IDisposable
    {
        internal TestModel()
        {
            // The folder name is BIMReviewTest plus the first 8 hex digits of a new GUID. Name,
            // the folder's last part, also serves as the contract.
            Folder = Path.Combine(Path.GetTempPath(), "BIMReviewTest" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Folder);
            File.Copy(Path.Combine(RepositoryFolder, "examples", "SampleModel", "model.xml"), ModelFile);
            // This variable is process-wide, so only one TestModel may be open at a time.
            Environment.SetEnvironmentVariable("TEKLA_MODEL", Folder);
        }

        internal string Folder { get; private set; }

        internal string Name { get { return Path.GetFileName(Folder); } }

        internal string ModelFile { get { return Path.Combine(Folder, "model.xml"); } }

        /// <summary>
        /// Walks up from the test assembly's folder to the first folder that contains an examples
        /// folder. If none is found, GetDirectoryName returns null at the root and Path.Combine
        /// throws.
        /// </summary>
        internal static string RepositoryFolder
        {
            get
            {
                var folder = Path.GetDirectoryName(typeof(TestModel).Assembly.Location);
                while (!Directory.Exists(Path.Combine(folder, "examples")))
                {
                    folder = Path.GetDirectoryName(folder);
                }
                return folder;
            }
        }

        /// <summary>
        /// Changes model.xml; the next read of the model sees the change.
        /// </summary>
        internal void Edit(Action<XElement> edit)
        {
            // Load, change and save happen in one call; nothing is cached, so every later read
            // loads the file afresh.
            var document = XDocument.Load(ModelFile);
            edit(document.Root);
            document.Save(ModelFile);
        }

        internal XElement Object(int id)
        {
            // Loads the file on each call and returns the first element, at any depth, whose Id
            // equals the number; First throws if no element has it.
            return XDocument.Load(ModelFile).Root.Descendants().First(element => (string)element.Attribute("Id") == id.ToString());
        }

        internal string UserProperty(int id, string name)
        {
            // Gives the value of the first UserProperty child with that name, or null if there is
            // none.
            return Object(id).Elements("UserProperty").Where(p => (string)p.Attribute("Name") == name).Select(p => (string)p.Attribute("Value")).FirstOrDefault();
        }

        /// <summary>
        /// Runs the export plug-in as the host does, with the given fields over the defaults, and
        /// reads the written file back.
        /// </summary>
        internal StruWalkerModel Export(Action<ExportStructuresData> setFields = null)
        {
            // Defaults: the review file goes into the model folder, and the folder and prefix
            // fields are empty.
            var data = new ExportStructuresData
            {
                output_file_path = Path.Combine(Folder, "Model.bswx"),
                drawing_file_folder = string.Empty,
                cam_file_folder = string.Empty,
                plate_prefixes = string.Empty,
                new_prefix = string.Empty
            };
            // setFields runs after the defaults, so whatever it sets overrides them.
            if (setFields != null)
            {
                setFields(data);
            }
            // Message boxes raised during the export are closed so that Run does not block.
            using (new Dialogs())
            {
                Assert.True(new BIMReviewExportPlugin(data).Run(new List<Tekla.Structures.Plugins.InputDefinition>()));
            }
            // Reads the written file back and returns its first model.
            return StruWalkerDocument.DeserializeFromFile(data.output_file_path, null).Models[0];
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TEKLA_MODEL", null);
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Answers the modal windows a job opens on this thread: message boxes are recorded and closed,
    /// other windows go to the handler.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// This is a WinForms timer: it ticks on this thread only while a message loop runs, which
        /// a modal window's own loop provides.
        /// </summary>
        private readonly Timer mTimer = new Timer { Interval = 100 };

        internal Dialogs(Action<Form> handler = null)
        {
            Messages = new List<string>();
            mTimer.Tick += (sender, e) =>
            {
                // Copied to a list before any form is closed, since closing changes OpenForms.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                {
                    // A form with a private msgbox_text field is taken to be a message box; its
                    // text is recorded and the form closed.
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        Messages.Add((string)text.GetValue(form));
                        form.Close();
                    }
                    else if (handler != null)
                    {
                        handler(form);
                    }
                }
            };
            mTimer.Start();
        }

        internal List<string> Messages { get; private set; }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws unless exactly one control has that name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Types a file name into a file dialog and accepts it.
        /// </summary>
        internal static void ChooseFile(Form fileDialog, string path)
        {
            var controls = All(fileDialog).ToList();
            // The file-name field is the first editable box of exactly the ComboBox type, so
            // subclasses and drop-down lists are skipped.
            controls.OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
            controls.OfType<Button>().First(button => button.Text == "Save" || button.Text == "Open").PerformClick();
        }

        /// <summary>
        /// Depth first, yielding each control before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        public void Dispose()
        {
            mTimer.Dispose();
        }
    }

    internal static class ReviewModelExtensions
    {
        internal static Entity EntityByMark(this StruWalkerModel model, string mark)
        {
            string value;
            // Single throws unless exactly one entity has that Mark.
            return model.Entities.Single(entity => entity.GetAttribute("Mark", out value) && value == mark);
        }

        internal static T Value<T>(this AttributeHolder holder, string key)
        {
            T value;
            // Fails the test when the attribute is missing, with the key as the message.
            Assert.True(holder.GetAttribute(key, out value), key);
            return value;
        }
    }
}
