/*
 * Drives the export dialog's two attribute pickers, checks the files they save in the model
 * folder, and then checks that an export carries the chosen values. The Dialogs handler answers
 * each UserAttributesForm that opens by adding the next queued row and clicking OK. The rows are
 * therefore used in the order the buttons are clicked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AC.Applications.StruWalker.Controls;
using Xunit;

namespace BIMReview.Tests
{
    public class UserAttributesFormTests
    {
        [Fact]
        public void RowsChosenFromTheExportDialogAreSavedAndExported()
        {
            using (var model = new TestModel())
            using (var form = new ExportPluginForm())
            {
                // Each row is key, display name and type. The first row goes to the report
                // properties picker and the second to the user attributes picker.
                var rows = new Queue<string[]>(new[] { new[] { "WEIGHT", "Weight kg", "Double" }, new[] { "comment", "Comment", "String" } });
                using (new Dialogs(dialog =>
                {
                    var attributesForm = dialog as UserAttributesForm;
                    // Once the queue is empty, later attribute forms are left alone.
                    if (attributesForm != null && rows.Count > 0)
                    {
                        Dialogs.Find<DataGridView>(attributesForm, "mAttributesGrid").Rows.Add(rows.Dequeue());
                        Dialogs.Find<Button>(attributesForm, "mOkButton").PerformClick();
                    }
                }))
                {
                    form.Show();
                    Dialogs.Find<Button>(form, "mReportPropertiesButton").PerformClick();
                    Dialogs.Find<Button>(form, "mUserAttributesButton").PerformClick();
                }

                // The saved files map each key to its display name and type.
                Assert.Equal(Tuple.Create("Weight kg", "Double"), UserAttributeLogic.LoadBIMReviewExportPropertiesFile(model.Folder)["WEIGHT"]);
                Assert.Equal(Tuple.Create("Comment", "String"), UserAttributeLogic.LoadBIMReviewExportAttributesFile(model.Folder)["comment"]);

                // The export reads the saved choices; P1 is the beam looked up by Mark.
                var beam = model.Export().EntityByMark("P1");
                // The report property is stored under its display name as a float.
                Assert.True(beam.Value<float>("Weight kg") > 0);
                // User attributes are keyed "EUA" + their display name, which the import reads.
                Assert.Equal("Main beam", beam.Value<string>("EUAComment"));
            }
        }
    }
}
