/*
 * Clicks the main form's export and import buttons against a test model, then checks the exported
 * review file and the comment that the import writes back into the model.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AC.Applications.StruWalker.Controls;
using Xunit;

namespace BIMReview.Tests
{
    public class ApplicationFormTests
    {
        [Fact]
        public void ItsButtonsExportTheSelectionAndImportAReviewFile()
        {
            using (var model = new TestModel())
            using (var form = new ApplicationForm())
            {
                var exported = Path.Combine(model.Folder, "Program.bswx");
                var chosen = exported;
                // The handler reads chosen only when a file dialog opens, so reassigning it after
                // the export click makes the import dialog pick the review file instead of the
                // export path.
                using (var dialogs = new Dialogs(dialog => { if (dialog is Form && dialog.GetType().Name == "DialogForm") Dialogs.ChooseFile(dialog, chosen); }))
                {
                    form.Show();
                    Dialogs.Find<Button>(form, "mStruWalkerExportButton").PerformClick();
                    chosen = ImportTests.WriteReviewFile(model.Folder, StruWalkerModel.ModelSource.GlobalStructures);
                    Dialogs.Find<Button>(form, "mStruWalkerImportButton").PerformClick();
                    Assert.Contains(BIMReviewStrings.ImportCompleteCaption, dialogs.Messages);
                }

                Assert.Equal(4, StruWalkerDocument.DeserializeFromFile(exported, null).Models[0].Assemblies.Single().Entities.Count());
                Assert.Equal("checked on site", model.UserProperty(1, "Comment"));
            }
        }
    }
}
