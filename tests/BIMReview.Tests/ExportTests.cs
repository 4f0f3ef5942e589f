/*
 * Runs the export plug-in on a TestModel and reads the resulting review model back by mark. Some
 * tests first edit the model XML, or set ExportStructuresData fields through the Export callback.
 * Together they cover parts, bolts, rebars, welds, assemblies and grids, the dialog path, and the
 * bolt, plate, drawing, NC and Gantt options. They also cover failure without a writable file or
 * an open model. Messages shown are collected by Dialogs and searched for captions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AC.Applications.StruWalker.Controls;
using AC.Applications.StruWalker.Controls.Welding;
using AC.Shared.Utility;
using Xunit;

namespace BIMReview.Tests
{
    public class ExportTests
    {
        [Fact]
        public void PluginRunExportsPartsBoltsWeldsAssembliesAndGrid()
        {
            using (var model = new TestModel())
            {
                var review = model.Export();

                // The beam's attributes come back typed: text, Length values compared in
                // millimetres, and integers, with phase and lot taken from the model.
                var beam = review.EntityByMark("P1");
                Assert.Equal("a1b2c3d4-0000-4000-8000-000000000001", beam.Value<string>("GUID"));
                Assert.Equal("HEA200", beam.Value<string>("Profile"));
                Assert.Equal("A1", beam.Value<string>("Assembly Number"));
                Assert.Equal(190.0, beam.Value<Length>("Height").Millimeters);
                Assert.Equal(1, beam.Value<int>("Phase Number"));
                Assert.Equal("Lot 1", beam.Value<string>("Lot Name"));
                Assert.Equal(10.0, beam.Value<Length>("Flange Thickness 1").Millimeters);

                // Four bolts pass through the plate: four holes drilled, the area net of them.
                var plate = review.EntityByMark("P3");
                Assert.Equal(4, plate.Body.ExtractBrepSolid().DrilledHoles.Count);
                // The 500 × 250 × 10 plate has 2 × (125000 + 5000 + 2500) = 265000 mm² of surface
                // before holes.
                double grossArea = 2 * (500 * 250 + 500 * 10 + 250 * 10);
                // Each hole removes two round faces of radius 11 (2π·121 ≈ 760.27) and adds a bore
                // wall of π·22·10 ≈ 691.15, a net 22π ≈ 69.12 per hole. The expected area is
                // therefore 265000 − 276.46 ≈ 264723.54, checked to three decimals.
                Assert.Equal(grossArea - 4 * (2 * Math.PI * 121 - Math.PI * 22 * 10), plate.Value<Area>("Area").MillimetersSquared, 3);

                var bolts = review.Entities.Single(entity => entity.Attributes.Keys.Any(key => key.Key == "Bolt Count"));
                Assert.Equal(4, bolts.Value<int>("Bolt Count"));
                Assert.Equal("8.8XOX", bolts.Value<string>("Bolt Standard"));
                var bar = review.Entities.Single(entity => entity.Attributes.Keys.Any(key => key.Key == "Rebar Number"));
                Assert.Equal("R1", bar.Value<string>("Rebar Number"));
                Assert.Equal("A1", bar.Value<string>("Assembly Number"));
                // Five entities in all: the three parts, the single bolt-group entity and the bar.
                Assert.Equal(5, review.Entities.Count);

                var assembly = review.Assemblies.Single();
                Assert.Equal("A1", assembly.Value<string>("Mark"));
                Assert.Equal("Steel Assembly", assembly.Value<string>("Assembly Type"));
                Assert.Equal("P1", assembly.Value<string>("Main Part Number"));
                Assert.Equal(4, assembly.Entities.Count());

                var weld = review.Welds.Single();
                Assert.Equal(Weld.WeldTypeEnum.Fillet, weld.TypeAbove);
                Assert.Equal(Weld.WeldProcessEnum.MIG, weld.Process);
                Assert.Equal("a1b2c3d4-0000-4000-8000-000000000002", weld.SecondaryPartGuid);

                // CoordinateX "0 2*6000" expands to 0, 6000 and 12000.
                Assert.Equal(5, review.Grid.Lines.Count);
                // Label 3 carries the last expanded X value, 12000, and levels are keyed by their
                // signed text.
                Assert.Equal(12000.0, review.Grid.Lines.Single(line => line.Label == "3").Start.X);
                Assert.Equal(3500.0, review.Grid.GridLevels["+3500"]);
            }
        }

        [Fact]
        public void DialogOkExportsTheSelectionToTheTypedPath()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            using (var form = new ExportPluginForm())
            {
                form.Show();
                Assert.Equal(BIMReviewStrings.OutputFilePathCaption, Dialogs.Find<CheckBox>(form, "mOutputPathCheckbox").Text);
                Assert.Equal(string.Empty, Dialogs.Find<TextBox>(form, "mOutputPathTextBox").Text);

                // The path box starts empty; OK exports to the typed path and reports the caption,
                // then " : ", then the path.
                var path = Path.Combine(model.Folder, "Dialog.bswx");
                Dialogs.Find<TextBox>(form, "mOutputPathTextBox").Text = path;
                Dialogs.Find<Button>(form, "mOkButton").PerformClick();

                Assert.Contains(BIMReviewStrings.ExportCompleteCaption + " : " + path, dialogs.Messages);
                var review = StruWalkerDocument.DeserializeFromFile(path, null).Models[0];
                // The selected assembly comes with its three parts and the bar in P2.
                Assert.Equal(4, review.Assemblies.Single().Entities.Count());
                // NC files are made for the selection and attached by part position.
                Assert.Equal("P3.nc1", review.EntityByMark("P3").Body.Value<string>("CamFile"));
            }
        }

        [Fact]
        public void BoltsExportWholeOrSplitIntoBoltNutAndWasher()
        {
            using (var model = new TestModel())
            {
                // Without options the bolt group stays one entity, and no Nut Type attribute is
                // defined anywhere.
                var whole = model.Export();
                Assert.Single(whole.Entities, entity => entity.Attributes.Keys.Any(key => key.Key == "Bolt Count"));
                Assert.Null(whole.GetAttributeDefinition("Nut Type"));

                // With split_bolts set to 1, the group becomes three entities that each keep Bolt
                // Count, and exactly one of them carries Nut Type and one Washer Type.
                var split = model.Export(data => data.split_bolts = 1);
                var pieces = split.Entities.Where(entity => entity.Attributes.Keys.Any(key => key.Key == "Bolt Count")).ToList();
                Assert.Equal(3, pieces.Count);
                string type;
                Assert.Equal("M20", pieces.Single(piece => piece.GetAttribute("Nut Type", out type)).Value<string>("Nut Type"));
                Assert.Equal("W20", pieces.Single(piece => piece.GetAttribute("Washer Type", out type)).Value<string>("Washer Type"));
            }
        }

        [Fact]
        public void SlottedHolesTakeTheSlotAreaAndAreDrilledAsSlots()
        {
            using (var model = new TestModel())
            {
                // The model's only bolt group gets slotted holes with a slot of 10 along X, and
                // all five Hole flags set true.
                model.Edit(root =>
                {
                    var bolts = root.Descendants("BoltGroup").Single();
                    bolts.SetAttributeValue("HoleType", "HOLE_TYPE_SLOTTED");
                    bolts.SetAttributeValue("SlottedHoleX", "10");
                    foreach (var flag in new[] { "Hole1", "Hole2", "Hole3", "Hole4", "Hole5" })
                    {
                        bolts.SetAttributeValue(flag, "true");
                    }
                });
                var plate = model.Export().EntityByMark("P3");

                // A slot along X: the round section plus slot length × diameter, less the bore wall
                // (circumference plus both slot sides) over the plate thickness.
                double section = Math.PI * 121 + 10 * 22;
                // Here section ≈ 380.13 + 220 = 600.13, so each slot removes 1200.27 − 89.12 × 10
                // ≈ 309.12 mm², and the four slots take about 1236.46 from the 265000.
                double slotArea = 2 * section - (Math.PI * 22 + 2 * 10) * 10;
                double grossArea = 2 * (500 * 250 + 500 * 10 + 250 * 10);
                Assert.Equal(grossArea - 4 * slotArea, plate.Value<Area>("Area").MillimetersSquared, 3);
                // A squared slot vector of 100 means every drilled hole's slot is 10 long, the
                // SlottedHoleX set above.
                Assert.All(plate.Body.ExtractBrepSolid().DrilledHoles, hole => Assert.Equal(100.0, hole.Entry.SlotVector.LengthSquared(), 6));
            }
        }

        [Fact]
        public void PlatePrefixesRenamePlateProfiles()
        {
            using (var model = new TestModel())
            {
                // P3's plate profile takes new_prefix in place of its listed prefix, giving
                // P10*250, while HEA200 matches no prefix and is left as it is.
                var renamed = model.Export(data => { data.plate_prefixes = "FL, PLT"; data.new_prefix = "P"; });
                Assert.Equal("P10*250", renamed.EntityByMark("P3").Value<string>("Profile"));
                Assert.Equal("HEA200", renamed.EntityByMark("P1").Value<string>("Profile"));

                // With plates_us_style set, the width is dropped and only the thickness follows
                // the prefix, giving PLT10.
                var thicknessOnly = model.Export(data => { data.plate_prefixes = "PLT"; data.plates_us_style = 1; });
                Assert.Equal("PLT10", thicknessOnly.EntityByMark("P3").Value<string>("Profile"));
            }
        }

        [Fact]
        public void NcFilesAndDrawingsAttachByPosition()
        {
            using (var model = new TestModel())
            {
                // The asserts expect files to be matched by the mark at the start of their names:
                // "A1 - assembly.pdf" to assembly A1 and "P2_rev1.dwg" to part P2.
                var drawings = Path.Combine(model.Folder, "drawings");
                Directory.CreateDirectory(drawings);
                File.WriteAllText(Path.Combine(drawings, "A1 - assembly.pdf"), "pdf");
                File.WriteAllText(Path.Combine(drawings, "P2_rev1.dwg"), "dwg");
                var cam = Path.Combine(model.Folder, "nc");
                Directory.CreateDirectory(cam);
                File.WriteAllText(Path.Combine(cam, "P1.nc1"), "ST");

                var review = model.Export(data =>
                {
                    data.export_drawings = 1;
                    data.drawing_file_folder = drawings;
                    data.export_cam_files = 1;
                    data.cam_file_folder = cam;
                });

                Assert.Equal("A1 - assembly.pdf", review.Assemblies.Single().Value<string>("Drawing"));
                Assert.Equal("P2_rev1.dwg", review.EntityByMark("P2").Body.Value<string>("Drawing"));
                // Both drawings are packed into the review. Only P1 has an NC file in the folder,
                // so only P1 gets CamFile, and the container holds that one file.
                Assert.Equal(2, review.DrawingsContainer.Files.Count);
                Assert.Equal("P1.nc1", review.EntityByMark("P1").Body.Value<string>("CamFile"));
                Assert.Equal(new[] { "P1.nc1" }, review.CamFileContainer.Files.Select(file => file.FileName));
            }
        }

        [Fact]
        public void GanttChartsComeFromScenarioTasksOnlyWithWorkingDays()
        {
            using (var model = new TestModel())
            {
                // Before the non-working-days file exists, no chart is made even with
                // export_gantt_charts set.
                Assert.Empty(model.Export(data => data.export_gantt_charts = 1).GanttCharts);

                // Two four-hour shifts on the weekly Monday schedule give eight working hours a
                // day.
                File.WriteAllLines(Path.Combine(model.Folder, "nonworkingdays.nwd"), new[]
                {
                    "BEGIN:VEVENT", "DTSTART:20240304T080000", "DTEND:20240304T120000", "SUMMARY:Monday", "ISWORKINGDAY=True", "ISDAYOFWEEKSCHEDULE=True", "END:VEVENT",
                    "BEGIN:VEVENT", "DTSTART:20240304T130000", "DTEND:20240304T170000", "SUMMARY:Monday", "ISWORKINGDAY=True", "ISDAYOFWEEKSCHEDULE=True", "END:VEVENT"
                });
                var review = model.Export(data => data.export_gantt_charts = 1);

                var chart = review.GanttCharts.Single();
                // The only chart is named after its scenario and the planned caption. P1 is tied
                // to its task twice: through an EUA attribute named after the chart, and through
                // the chart's entity map.
                Assert.Equal("Erection - " + BIMReviewStrings.PlannedCaption, chart.Key.Name);
                var task = chart.Value.DataSet.Tables["Tasks"].Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal("Erect P1", task["TaskName"]);
                // PLAN_WORK 16 h over two 4 h shifts a day is two days.
                Assert.Equal(TimeSpan.FromDays(2), task["TaskDuration"]);
                Assert.Equal("Erect P1", review.EntityByMark("P1").Value<string>("EUA" + chart.Key.Name));
                Assert.Same(review.EntityByMark("P1"), chart.Value.EntityMap.Values.Single().Single());
            }
        }

        [Fact]
        public void PartMarkEqualToAnAssemblyMarkIsWarnedAbout()
        {
            using (var model = new TestModel())
            {
                // String fields are set to empty by hand, as TeklaHost's CreatePlugin does for
                // fields that are not given, because here the plug-in is built and run directly
                // with no input.
                var data = new ExportStructuresData { output_file_path = Path.Combine(model.Folder, "Model.bswx"), drawing_file_folder = "", cam_file_folder = "", plate_prefixes = "", new_prefix = "" };
                using (var dialogs = new Dialogs())
                {
                    new BIMReviewExportPlugin(data).Run(null);
                    Assert.DoesNotContain(BIMReviewStrings.DuplicateMarksWarningCaption, dialogs.Messages);
                }

                // Giving the first beam the PartPos "a1 " must still clash with assembly A1, so
                // the check is expected to ignore case and the trailing space.
                model.Edit(root => root.Descendants("Beam").First().SetAttributeValue("PartPos", "a1 "));
                using (var dialogs = new Dialogs())
                {
                    new BIMReviewExportPlugin(data).Run(null);
                    Assert.Contains(BIMReviewStrings.DuplicateMarksWarningCaption, dialogs.Messages);
                }
            }
        }

        [Fact]
        public void PluginRunFailsWhenTheFileCannotBeWritten()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                // The missing folder is never created, so the write fails. Run must then return
                // false and show exactly one message that names DirectoryNotFoundException.
                var data = new ExportStructuresData { output_file_path = Path.Combine(model.Folder, "missing", "Model.bswx"), drawing_file_folder = "", cam_file_folder = "", plate_prefixes = "", new_prefix = "" };
                Assert.False(new BIMReviewExportPlugin(data).Run(null));
                Assert.Contains("DirectoryNotFoundException", dialogs.Messages.Single());
            }
        }

        [Fact]
        public void WithoutAModelNothingIsWritten()
        {
            // Clearing TEKLA_MODEL leaves no model to open. The new GUID file name keeps an
            // earlier run from leaving the file behind, so the final check is meaningful.
            Environment.SetEnvironmentVariable("TEKLA_MODEL", null);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bswx");
            var options = new ExportStructuresData { output_file_path = path, drawing_file_folder = "", cam_file_folder = "", plate_prefixes = "", new_prefix = "" };
            using (new Dialogs())
            {
                Assert.False(new BIMReviewExport().CreateBIMReviewModel(options.DataAsDictionary()));
            }
            Assert.False(File.Exists(path));
        }
    }
}
