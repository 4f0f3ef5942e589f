/*
 * Checks the review import end to end: a review file is built and written to the test model's
 * folder, the import plug-in runs on it, and model.xml is read back to see which user properties
 * and object attributes changed. WriteReviewFile builds the file that each test needs. Each test
 * pairs it with a TestModel, which supplies the folder and the current model, and with a Dialogs,
 * which records the message boxes the plug-in shows so they don't block the run. The cases are a
 * matching file, an unreadable file and a file from another model source.
 */
using System;
using System.Drawing;
using System.IO;
using AC.Applications.StruWalker.Controls;
using AC.Shared.Geometry;
using AC.Shared.Geometry.SolidModel;
using AC.Shared.Utility;
using Xunit;

namespace BIMReview.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// The import is expected to match this GUID to object 1 of the sample model, and
        /// AssemblyGuid to object 10.
        /// </summary>
        private const string BeamGuid = "a1b2c3d4-0000-4000-8000-000000000001";
        private const string AssemblyGuid = "a1b2c3d4-0000-4000-8000-000000000010";

        /// <summary>
        /// A review file as the review application writes it: user attribute definitions keyed
        /// "EUA" + name, values on an entity and an assembly found by GUID, and one unknown GUID.
        /// </summary>
        internal static string WriteReviewFile(string folder, StruWalkerModel.ModelSource source)
        {
            var document = new StruWalkerDocument();
            var review = new StruWalkerModel(source);
            document.AddModel(review);
            // A plain GUID attribute with no user key; the import finds model objects by its
            // value.
            review.AddAttributeDefinition("GUID", typeof(string));
            // The phase definitions keep their plain names as keys. The test expects them on the
            // object's Phase and PhaseName attributes, not as user properties.
            review.AddUserAttributeDefinition("Phase Number", typeof(int));
            review.AddUserAttributeDefinition("Phase Name", typeof(string));
            // There is one definition for each value type the import must render: string, date,
            // int, float, bool and Length.
            foreach (var definition in new[] { Tuple.Create("Comment", typeof(string)), Tuple.Create("Fabricated By", typeof(string)), Tuple.Create("Date Cut", typeof(DateTime)),
                                               Tuple.Create("Count", typeof(int)), Tuple.Create("Factor", typeof(float)), Tuple.Create("Checked", typeof(bool)), Tuple.Create("Width", typeof(Length)) })
            {
                // The key is set to "EUA" plus the name, so the entity attributes below use that
                // prefix while the display name stays without it.
                review.AddUserAttributeDefinition(definition.Item1, definition.Item2).Key = "EUA" + definition.Item1;
            }

            // The first GUID matches nothing in the model. Both entities get the same values, and
            // the unmatched one must be passed over without failing the run.
            foreach (var guid in new[] { "ffffffff-0000-0000-0000-000000000000", BeamGuid })
            {
                var entity = new Entity(review, new Body(review, new BrepSolid(), false), Matrix4.Identity, Color.Gray);
                entity.SetAttribute("GUID", guid);
                entity.SetAttribute("EUAComment", "checked on site");
                entity.SetAttribute("EUAFabricated By", "Shop 2");
                entity.SetAttribute("EUADate Cut", new DateTime(2024, 3, 4));
                entity.SetAttribute("EUACount", 7);
                entity.SetAttribute("EUAFactor", 2.5f);
                entity.SetAttribute("EUAChecked", true);
                // Cast to Length so the value has the type declared for Width.
                entity.SetAttribute("EUAWidth", (Length)250.0);
                entity.SetAttribute("Phase Number", 5);
                entity.SetAttribute("Phase Name", "Phase Five");
                review.AddEntity(entity);
            }
            // The assembly carries only a fabricated-by value, which the import writes to the
            // assembly key rather than the part key.
            var assembly = new AC.Applications.StruWalker.Controls.Assembly(review);
            assembly.SetAttribute("GUID", AssemblyGuid);
            assembly.SetAttribute("EUAFabricated By", "Shop 3");
            review.AddAssembly(assembly);

            var path = Path.Combine(folder, "Review.bswx");
            // Saved as Review.bswx in the model folder, which TestModel deletes on Dispose.
            document.SerializeToFile(path, StruWalkerDocument.FileFormat.Uncompressed, new AdditionalSerialisedData());
            return path;
        }

        [Fact]
        public void PluginRunWritesValuesAndPhaseOntoObjectsWithTheSameGuid()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                // GlobalStructures is the source the import accepts; compare
                // FileFromAnotherSourceChangesNothing.
                var data = new ImportStructuresData { input_file_path = WriteReviewFile(model.Folder, StruWalkerModel.ModelSource.GlobalStructures) };
                Assert.True(new BIMReviewImportPlugin(data).Run(null));

                // Exactly one message, the completion caption; the unknown GUID adds no warning.
                Assert.Equal(new[] { BIMReviewStrings.ImportCompleteCaption }, dialogs.Messages);
                Assert.Equal("checked on site", model.UserProperty(1, "Comment"));
                Assert.Equal("7", model.UserProperty(1, "Count"));
                Assert.Equal("2.5", model.UserProperty(1, "Factor"));
                Assert.Equal(BIMReviewStrings.TrueCaption, model.UserProperty(1, "Checked"));
                // The Length value lands under its name with a unit suffix added.
                Assert.Equal("250", model.UserProperty(1, "Width [mm]"));
                // StruMIS user attributes land on their own keys; dates as seconds since 1970.
                Assert.Equal("Shop 2", model.UserProperty(1, UserAttributeLogic.StrumisPartFabricatedBy));
                // Whole seconds: the int cast truncates any fraction before the value is
                // formatted.
                Assert.Equal(((int)(new DateTime(2024, 3, 4) - new DateTime(1970, 1, 1)).TotalSeconds).ToString(), model.UserProperty(1, UserAttributeLogic.StrumisDateCut));
                // Phase values are attributes on the object element itself, not UserProperty
                // children.
                Assert.Equal("5", (string)model.Object(1).Attribute("Phase"));
                Assert.Equal("Phase Five", (string)model.Object(1).Attribute("PhaseName"));
                // Object 10 is the assembly. Its fabricated-by value lands on the assembly key,
                // while the entity's value went to the part key.
                Assert.Equal("Shop 3", model.UserProperty(10, UserAttributeLogic.StrumisAssemblyFabricatedBy));
            }
        }

        [Fact]
        public void FileThatCannotBeReadLeavesNoAssemblyLookupBehind()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                var path = Path.Combine(model.Folder, "Broken.bswx");
                File.WriteAllText(path, "not a review file");
                // The return value is not checked; only the reported message and what is left
                // afterwards count.
                new BIMReviewImportPlugin(new ImportStructuresData { input_file_path = path }).Run(null);

                // The read failure is reported with exactly one message.
                Assert.Single(dialogs.Messages);
                // The plug-in's look-up would answer this with its own assembly.
                Assert.Throws<FileNotFoundException>(() => System.Reflection.Assembly.Load("NoSuchAssembly"));
            }
        }

        [Fact]
        public void FileFromAnotherSourceChangesNothing()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                var before = File.ReadAllText(model.ModelFile);
                // The file has the same content as in the first test but names TeklaStructures as
                // its source.
                var data = new ImportStructuresData { input_file_path = WriteReviewFile(model.Folder, StruWalkerModel.ModelSource.TeklaStructures) };
                new BIMReviewImportPlugin(data).Run(null);

                // No message at all and a byte-for-byte unchanged model.xml, so the file is turned
                // away before any write.
                Assert.Empty(dialogs.Messages);
                Assert.Equal(before, File.ReadAllText(model.ModelFile));
            }
        }
    }
}
