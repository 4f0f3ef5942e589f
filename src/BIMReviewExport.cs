/*
 * Exports the connected Tekla Structures model to a StruWalker document file, turning parts,
 * assemblies, welds, bolts, grids, reinforcement and scheduling tasks into entities, assemblies,
 * grid lines and Gantt chart data. ExportBIMReviewFile asks for the output path and format, then
 * CreateBIMReviewModel reads the options, connects, defines the attributes and runs
 * ProcessTeklaModel, which dispatches each model object to a per-type handler and then drills
 * complex bolt holes and totals assembly area, volume and weight. Drawings, CAM files, Gantt
 * charts and the mark check run only after that pass, because they read the part, assembly and
 * position maps it fills. Static collections are shared by every instance and cleared by the
 * constructor. The hole area and volume helpers change the Tekla work plane, so
 * CalculateHoleAreaVolumes saves and restores it around them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AC.Applications.StruWalker.Controls;
using AC.Shared.Geometry;
using AC.Shared.Geometry.SolidModel;
using AC.Shared.StruCad;

using AC.Shared.Utility;
using Tekla.Structures.Geometry3d;
using TeklaGeometry = Tekla.Structures.Geometry3d;
using SolidModel = AC.Shared.Geometry.SolidModel;
using System.Xml;
namespace BIMReview
{
	using CoordSystem = AC.Shared.Geometry.CoordinateSystem;
	using Hole = AC.Shared.Geometry.SolidModel.Drill.Hole;
	using ISolid = AC.Shared.Geometry.SolidModel.ISolid;
	using Model = Tekla.Structures.Model.Model;
	using ModelPart = Tekla.Structures.Model.Part;
	using PartAssembly = Tekla.Structures.Model.Assembly;
	using Plane = AC.Shared.Geometry.SolidModel.Plane;
	using Point = Tekla.Structures.Geometry3d.Point;
	using Vector = TeklaGeometry.Vector;
	using Vector3 = AC.Shared.Geometry.Vector3;
    using AC.Applications.StruWalker.Controls.Profiles;
    using Tekla.Structures.Model;
    using Body = AC.Applications.StruWalker.Controls.Body;
    using Operation = Tekla.Structures.Model.Operations.Operation;
    using Task = Tekla.Structures.Model.Task;
    using Weld = AC.Applications.StruWalker.Controls.Welding.Weld;
    using Profile = AC.Applications.StruWalker.Controls.Profiles.Profile;
    using Solid = Tekla.Structures.Model.Solid;
    using Identifier = Tekla.Structures.Identifier;

    internal sealed partial class BIMReviewExport
    {
        
        #region Enums

        /// <summary>
        /// Says whether a bolt group's axis runs through a profile's web or its flange, as decided
        /// by GetBoltGroupLocation from the axis direction in part coordinates.
        /// </summary>
        public enum BoltGroupLocation
        {
            BoltIsOnWeb,
            BoltIsOnFlange
        }

        /// <summary>
        /// Hole-counting category for a Tekla PROFILE_TYPE report value: IdentifyPartType maps "B"
        /// and "L" to Plate, "I", "T" and "U" to ProfileWithWebAndFlanges, and every other string
        /// to SpecialProfiles.
        /// </summary>
        public enum ProfileTypes
        {
            Plate,
            ProfileWithWebAndFlanges,
            SpecialProfiles
        }

        /// <summary>
        /// Which slot dimensions are non-zero; SlottedDirectionType returns SlotOnBothAxes when
        /// both or neither are non-zero, so an unslotted pair of zeros also lands there.
        /// </summary>
        public enum SlotDirection
        {
            SlotOnBothAxes,
            SlotOnXAxis,
            SlotOnYAxis
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The cleared collections are static and therefore shared across instances, so clearing
        /// them here keeps one export from inheriting tasks, dependencies or position matches from
        /// an earlier export in the same process. The static plate-dimension map and the drawing
        /// settings are not reset here; the drawing settings are overwritten by
        /// CreateBIMReviewModel instead.
        /// </summary>
        public BIMReviewExport()
        {
            ProcessedAssemblyIDs.Clear();
            PositionEntityMap.Clear();
            PositionAssemblyMap.Clear();
            TeklaTaskDependencies.Clear();
            TeklaScenarioTaskMap.Clear();
        }
        #endregion

        #region Fields (Private) 
        // gantt
        private static double HoursInWorkingDay = 8;

        // drawings
        private static bool AttachDrawingsChecked = false;
        /// <summary>
        /// Folder searched by AttachDrawings; an empty value there makes it fall back to the model
        /// folder.
        /// </summary>
        private static string DrawingOutputFolder = string.Empty;

        // indexers for linking
        private static List<int> ProcessedAssemblyIDs = new List<int>();
        /// <summary>
        /// Maps a position code to the entities that carry it; AttachDrawings and
        /// CreateAndAttachCamFiles look up file-name pieces here to decide which entities receive a
        /// drawing or CAM file name.
        /// </summary>
        private static Dictionary<string, List<Entity>> PositionEntityMap = new Dictionary<string, List<Entity>>();
        /// <summary>
        /// Maps a position code to assemblies; AttachDrawings consults it only when a file-name
        /// piece matched no entity position.
        /// </summary>
        private static Dictionary<string, List<AC.Applications.StruWalker.Controls.Assembly>> PositionAssemblyMap = new Dictionary<string, List<AC.Applications.StruWalker.Controls.Assembly>>();


        // colours
        private static readonly int NumberOfClasses = 14;
        /// <summary>
        /// Colour returned by GetClassColour for an empty class, a class of 0, or any class string
        /// that fails to parse or map.
        /// </summary>
        private static readonly Color ClassZeroColour = Color.FromArgb(255, 0, 0);
        /// <summary>
        /// Keyed 0 to 13 so every non-negative remainder of a class code modulo NumberOfClasses
        /// finds an entry; class 15 gives key 1 (grey) and class 14 gives key 0, which is this
        /// table's colour rather than ClassZeroColour.
        /// </summary>
        private static readonly Dictionary<int, Color> ClassColours = new Dictionary<int, Color>
        {
            {1, Color.FromArgb(128, 128, 128)},
            {2, Color.FromArgb(255, 0, 0)},
            {3, Color.FromArgb(0, 255, 33)},
            {4, Color.FromArgb(0, 38, 255)},
            {5, Color.FromArgb(0, 255, 255)},
            {6, Color.FromArgb(255, 255, 0)},
            {7, Color.FromArgb(255, 0, 110)},
            {8, Color.FromArgb(64, 64, 64)},
            {9, Color.FromArgb(165, 0, 0)},
            {10, Color.FromArgb(0, 127, 14)},
            {11, Color.FromArgb(0, 127, 127)},
            {12, Color.FromArgb(178, 0, 255)},
            {13, Color.FromArgb(255, 106, 0)},
            {0, Color.FromArgb(0, 19, 127)},
        };

        // strings
        private static readonly Dictionary<PartAssembly.AssemblyTypeEnum, string> AssemblyTypeStrings = new Dictionary<PartAssembly.AssemblyTypeEnum, string>
        {
            {PartAssembly.AssemblyTypeEnum.IN_SITU_ASSEMBLY, "In Place Assembly"},
            {PartAssembly.AssemblyTypeEnum.PRECAST_ASSEMBLY, "Precast Assembly"},
            {PartAssembly.AssemblyTypeEnum.STEEL_ASSEMBLY, "Steel Assembly"},
            {PartAssembly.AssemblyTypeEnum.TIMBER_ASSEMBLY, "Timber Assembly"},
            {PartAssembly.AssemblyTypeEnum.UNKNOWN_ASSEMBLY, "Unknown Assembly"}
        };
        /// <summary>
        /// Display text for the two cast-unit kinds; keys not listed here have no entry, so a plain
        /// indexer lookup on them would throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Tekla.Structures.Model.Part.CastUnitTypeEnum, string> CastUnitStrings = new Dictionary<Tekla.Structures.Model.Part.CastUnitTypeEnum, string>
        {
            {Tekla.Structures.Model.Part.CastUnitTypeEnum.CAST_IN_PLACE, "Cast in place"},
            {Tekla.Structures.Model.Part.CastUnitTypeEnum.PRECAST, "Precast"}
        };
        /// <summary>
        /// Execution-class text keyed by integer 0 to 3; other integers have no entry.
        /// </summary>
        private static readonly Dictionary<int, string> ExecutionClassStrings = new Dictionary<int, string>
        {
            {0, "EXC1"},
            {1, "EXC2"},
            {2, "EXC3"},
            {3, "EXC4"}
        };

        /// <summary>
        /// These strings serve both as attribute definition names in CreateAttributeDefinitions and
        /// as keys in the SetAttribute and GetAttributeDefinition calls, so renaming one constant
        /// renames the attribute in the exported file and must stay matched in both places.
        /// </summary>
        private static readonly string UniqueIdentifierAttributeKey = "GUID";
        private static readonly string IdentifierAttributeKey = "ID";
        private static readonly string AssemblyNumberAttributeKey = "Assembly Number";
        private static readonly string AssemblyTypeAttributeKey = "Assembly Type";
        private static readonly string MainPartNumberAttributeKey = "Main Part Number";
        private static readonly string PartNumberAttributeKey = "Part Number";
        private static readonly string RebarNumberAttributeKey = "Rebar Number";
        private static readonly string MarkAttributeKey = "Mark";
        private static readonly string PreliminaryMarkAttributeKey = "Preliminary Mark";
        private static readonly string NameAttributeKey = "Name";
        private static readonly string ClassAttributeKey = "Class";
        private static readonly string FinishAttributeKey = "Finish";
        private static readonly string MaterialAttributeKey = "Material";
        private static readonly string ProfileAttributeKey = "Profile";
        private static readonly string ProfileTypeAttributeKey = "Profile Type";
        private static readonly string ElementTypeAttributeKey = "ElementType";
        private static readonly string PhaseNumberAttributeKey = "Phase Number";
        private static readonly string PhaseNameAttributeKey = "Phase Name";
        private static readonly string LotNumberAttributeKey = "Lot Number";
        private static readonly string LotNameAttributeKey = "Lot Name";
        private static readonly string ExecutionClassAttributeKey = "Execution Class";
        private static readonly string PolyBeamAttributeKey = "PolyBeam";
        private static readonly string CamberingAttributeKey = "Cambering";
        private static readonly string LengthAttributeKey = "Length";
        private static readonly string GrossLengthAttributeKey = "Gross Length";
        private static readonly string WidthAttributeKey = "Width";
        private static readonly string HeightAttributeKey = "Height";
        private static readonly string SizeAttributeKey = "Size";
        private static readonly string RadiusAttributeKey = "Radius";
        private static readonly string AreaAttributeKey = "Area";
        private static readonly string VolumeAttributeKey = "Volume";
        private static readonly string WeightAttributeKey = "Weight";
        private static readonly string NetWeightAttributeKey = "Net Weight";
        private static readonly string GrossWeightAttributeKey = "Gross Weight";
        private static readonly string DensityAttributeKey = "Density";
        private static readonly string CentreOfGravityAttributeKey = "Centre Of Gravity";
        private static readonly string CamberAttributeKey = "Camber";
        private static readonly string CenterLineStartPointAttributeKey = "Center Line Start Point";
        private static readonly string CenterLineEndPointAttributeKey = "Center Line End Point";
        private static readonly string StartPointAttributeKey = "Start Point";
        private static readonly string EndPointAttributeKey = "End Point";
        private static readonly string StartOffsetAttributeKey = "Start Offset";
        private static readonly string EndOffsetAttributeKey = "End Offset";
        private static readonly string DepthAttributeKey = "Depth";
        private static readonly string DepthOffsetAttributeKey = "Depth Offset";
        private static readonly string PlaneAttributeKey = "Plane";
        private static readonly string PlaneOffsetAttributeKey = "Plane Offset";
        private static readonly string RotationAttributeKey = "Rotation";
        private static readonly string RotationOffsetAttributeKey = "Rotation Offset";
        private static readonly string ProfileDiameterAttributeKey = "Diameter";
        private static readonly string ProfileThicknessAttributeKey = "Thickness";
        private static readonly string ProfileFlageSlopeAttributeKey = "Flange Slope";
        private static readonly string ProfileFlageThicknessOneAttributeKey = "Flange Thickness 1";
        private static readonly string ProfileFlageThicknessTwoAttributeKey = "Flange Thickness 2";
        private static readonly string ProfileRoundingRadiusOneAttributeKey = "Rounding Radius 1";
        private static readonly string ProfileRoundingRadiusTwoAttributeKey = "Rounding Radius 2";
        private static readonly string ProfileWebThicknessAttributeKey = "Web Thickness";
        private static readonly string DrawingAttributeKey = "Drawing";
        private static readonly string DrawingDateCreatedAttributeKey = "Date Drawing Created";
        private static readonly string DrawingDateModifiedAttributeKey = "Date Drawing Modified";
        private static readonly string DrawingDateIssuedAttributeKey = "Date Drawing Issued";
        private static readonly string DrawingRevisionDateAttributeKey = "Date Drawing Revised";
        private static readonly string DrawingRevisionNumberAttributeKey = "Drawing Revision Number";
        private static readonly string DrawingRevisionAttributeKey = "Drawing Revision";
        private static readonly string CamFileAttributeKey = "CamFile";
 
        /// <summary>
        /// Bolt attribute names; NutTypeKey, WasherTypeKey and InnerDiameterKey are defined on the
        /// model only when split_bolts is enabled.
        /// </summary>
        private static readonly string BoltStandardKey = "Bolt Standard";
        private static readonly string BoltTypeKey = "Bolt Type";
        private static readonly string BoltCountKey = "Bolt Count";
        private static readonly string NutTypeKey = "Nut Type";
        private static readonly string WasherTypeKey = "Washer Type";
        private static readonly string InnerDiameterKey = "Inner Diameter";

        // plate handling
        private bool mExportUSStylePlateProfiles;
        /// <summary>
        /// Set only when the new_prefix option is present and not blank; otherwise the field keeps
        /// whatever value it already had.
        /// </summary>
        private string mNewPlatePrefix;


        // bolt handling

        private bool mSplitBolts;
        /// <summary>
        /// Instance set of integer IDs for bolts.
        /// </summary>
        private HashSet<int> mBoltMap = new HashSet<int>();

        /// <summary>
        /// Static and not cleared by the constructor, so entries keyed by three plate dimensions
        /// survive from one export to the next within the process.
        /// </summary>
        private static Dictionary<Tuple<double, double, double>, string> mPlateDimensionProfileMap = new Dictionary<Tuple<double, double, double>, string>();

        /// <summary>
        /// Keyed by Tekla object Identifier.ID; ProcessBoltHoles iterates it, and
        /// ProcessTaskChildren indexes it directly, so a task part missing from this map throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, Entity> mPartMap = new Dictionary<int, Entity>();
        private Dictionary<int, AC.Applications.StruWalker.Controls.Assembly> mAssemblyMap = new Dictionary<int, AC.Applications.StruWalker.Controls.Assembly>();
        /// <summary>
        /// Labels already written, so ProcessGridPlane adds each grid line label and each level
        /// label only once even when several grid planes share it.
        /// </summary>
        private List<string> mGridLineLabels = new List<string>();
        private List<string> mGridLevelLabels = new List<string>();

        /// <summary>
        /// Filled from the XSR_SHOW_INCH_MARK_IN_PROFILE_NAMES advanced option during
        /// CreateBIMReviewModel.
        /// </summary>
        private bool mShowInchMarkInProfileActive;

        private BoltHoleManager mBoltHoleManager;

        private ProfileData mProfileData; 

        private BoltLogic mBoltLogic;

        // scheduling
        private static List<TaskDependency> TeklaTaskDependencies = new List<TaskDependency>();
        /// <summary>
        /// Tasks grouped by the ID of their scenario; CreateGanttCharts builds one chart per key.
        /// </summary>
        private static Dictionary<int, List<Task>> TeklaScenarioTaskMap = new Dictionary<int, List<Task>>();


        /// <summary>
        /// Plate profile prefixes split from the comma-separated plate_prefixes option.
        /// </summary>
        private List<string> mPlateProfilePrefixes = new List<string>();

        private UserAttributeLogic mUserAttributeLogic = new UserAttributeLogic();
        #endregion

        /// <summary>
        /// File format byte handed to StruWalkerDocument; CreateBIMReviewModel uses 14 when it is
        /// null.
        /// </summary>
        public static byte? BIMReviewFileVersion { get; set; }

        #region Methods (Private)

        
        /// <summary>
        /// Only writes a model when the user confirms the dialog; cancelling leaves options and
        /// BIMReviewFileVersion untouched.
        /// </summary>
        internal void ExportBIMReviewFile(Dictionary<string, object> options)
        {
            using (var dialog = new SaveFileDialog())
            {
                // Both entries use the same *.bswx pattern and differ only in the format label, so
                // the chosen entry, not the file name, decides the format.
                dialog.Filter = StruCadSystemStrings.StruWalkerFileCaption + " V8 (*.bswx)|*.bswx|"+ StruCadSystemStrings.StruWalkerFileCaption + " V6 (*.bswx)|*.bswx";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // FilterIndex is 1-based, so the first entry selects format byte 14 and any
                    // other entry selects 4.
                    if (dialog.FilterIndex == 1)
                        BIMReviewFileVersion=14;
                    else
                        BIMReviewFileVersion=4;
                    // CreateBIMReviewModel reads the destination from this key when it serialises.
                    options["output_file_path"] = dialog.FileName;
                    CreateBIMReviewModel(options);
                }


            }
        }

        /// <summary>
        /// Returns false when the model connection fails, throws, or object processing fails; on a
        /// failed connection it returns before any file is written, while a failed processing pass
        /// still writes the file and then shows the failure message.
        /// </summary>
        internal bool CreateBIMReviewModel(Dictionary<string, object> options)
        {
            bool returnVal = true;
            // persistent export options

            mExportUSStylePlateProfiles = (int)options["plates_us_style"] > 0;
            // For example "PL,FL," becomes ["PL", "FL"]; empty pieces from doubled or trailing
            // commas are dropped.
            mPlateProfilePrefixes = options["plate_prefixes"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            if (options.ContainsKey("new_prefix") && !string.IsNullOrWhiteSpace(options["new_prefix"].ToString()))
            {
                mNewPlatePrefix = options["new_prefix"].ToString();
            }
            // Each numeric option is unboxed with an (int) cast, so the dictionary must hold boxed
            // Int32 values; any other boxed type throws InvalidCastException before the export
            // starts.
            mSplitBolts = (int)options["split_bolts"] > 0;
            using (ProgressForm progressForm = new ProgressForm("Exporting BIMReview model, please wait"))
            {
                // Control.FromHandle returns null when the process main window is not a WinForms
                // control, in which case the progress form is shown without an owner.
                var mainWnd = System.Windows.Forms.Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                progressForm.Show(mainWnd);
                progressForm.Show();
                Tekla.Structures.Model.Model teklaModel = null;
                progressForm.UpdateProgress(1);
                try
                {
                    // Creating the Model object only binds to a running Tekla instance;
                    // GetConnectionStatus is what confirms the link.
                    teklaModel = new Model();
                    if (!teklaModel.GetConnectionStatus())
                    {
                        returnVal = false;
                        return returnVal;
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                    returnVal = false;
                    return returnVal;
                }
                progressForm.UpdateProgress(1);

                // set up the struwalker document
                progressForm.UpdateProgress(1);

                // A null version falls back to 14, the same value as the first dialog entry, so
                // callers that skip the dialog get that format.
                var struwalkerDocument = new StruWalkerDocument(BIMReviewFileVersion==null?(byte)14:(byte)BIMReviewFileVersion);
                
                struwalkerDocument.ModelID = Guid.NewGuid().ToString();
                struwalkerDocument.AmbientColor = Color.FromArgb(64, 64, 64);

                var struWalkerModel = new StruWalkerModel(StruWalkerModel.ModelSource.TeklaStructures);
                struwalkerDocument.AddModel(struWalkerModel);
                // Must run after mSplitBolts is set above, because it adds the nut, washer and
                // inner-diameter definitions only when bolts are split, and before
                // ProcessTeklaModel, which sets these attributes on entities.
                CreateAttributeDefinitions(struwalkerDocument.Models.First());

                bool isUSWeldMark = false;
                // GetAdvancedOption returns false when the option could not be read; then the weld
                // standard keeps the model's default.
                if (teklaModel.GetAdvancedOption("XS_AISC_WELD_MARK", ref isUSWeldMark))
                {
                    if(isUSWeldMark)
                        struwalkerDocument.Models.First().WeldStandard = AC.Applications.StruWalker.Controls.Welding.Weld.WeldStandard.AISC;
                    else
                        struwalkerDocument.Models.First().WeldStandard = AC.Applications.StruWalker.Controls.Welding.Weld.WeldStandard.ISO;
                }

                // A generated GUID is used as identifier only when the model has none yet, so an
                // existing identifier is kept.
                struwalkerDocument.Models.First().Name = teklaModel.GetInfo().ModelName;
                if (string.IsNullOrEmpty(struwalkerDocument.Models.First().Identifier))
                    struwalkerDocument.Models.First().Identifier = Guid.NewGuid().ToString();
                progressForm.UpdateProgress(1);

                string unitsOfMeasurement = null;
                teklaModel.GetAdvancedOption("XS_IMPERIAL", ref unitsOfMeasurement);
                // Compared case-insensitively against "true"; a missing option or any other text
                // selects metric units.
                if (!string.IsNullOrEmpty(unitsOfMeasurement) && unitsOfMeasurement.ToLower()=="true")
                    struwalkerDocument.Units = AC.Shared.Utility.UnitsOfMeasurement.Imperial;
                else
                    struwalkerDocument.Units = AC.Shared.Utility.UnitsOfMeasurement.Metric;
                
                teklaModel.GetAdvancedOption("XSR_SHOW_INCH_MARK_IN_PROFILE_NAMES", ref mShowInchMarkInProfileActive);

                mBoltLogic = new BoltLogic();
                mBoltHoleManager = new BoltHoleManager(teklaModel);
                mProfileData = new ProfileData();

                // These flags are static so that AttachDrawings and other methods can read them
                // after this call.
                AttachDrawingsChecked = (int)options["export_drawings"] > 0;
                DrawingOutputFolder = options["drawing_file_folder"].ToString();

                // create BIMReview model entities from the Tekla model objects

                returnVal = ProcessTeklaModel(teklaModel, struwalkerDocument.Models.First(), (int)options["selected_parts_only"] > 0, progressForm);
                // Runs after ProcessTeklaModel because drawing matching relies on the position
                // maps filled during processing.
                if (AttachDrawingsChecked)
                {
                    AttachDrawings(teklaModel, struwalkerDocument.Models.First(), (int)options["selected_parts_only"] > 0, DrawingOutputFolder);
                }

                // Identity places the model at Tekla's global coordinates with no offset or
                // rotation.
                struwalkerDocument.Models.First().ModelTransform = Matrix4.Identity;

                // Create and add the cam files
                if ((int)options["export_cam_files"] > 0)
                {
                    // cam_file_folder is required whenever export_cam_files is set; an empty
                    // string makes CreateAndAttachCamFiles generate the files into a temporary
                    // folder.
                    CreateAndAttachCamFiles(teklaModel, struwalkerDocument.Models.First(), (int)options["selected_parts_only"] > 0, options["cam_file_folder"].ToString());
                }
                progressForm.UpdateProgress(5);

                if ((int)options["export_gantt_charts"] > 0)
                {
                    CreateGanttCharts(teklaModel, struwalkerDocument.Models.First());
                }
                progressForm.UpdateProgress(10);

                // Warns when an assembly mark also appears as a part mark, after all entities and
                // assemblies exist.
                VerifyMarksForStruMIS(struwalkerDocument.Models.First());

                // Set the grid display colour
                try
                {
                    string colorString = null;
                    teklaModel.GetAdvancedOption("XS_GRID_COLOR", ref colorString);
                    // XS_GRID_COLOR is read as three space-separated fractions; "0.5 0.5 1.0"
                    // gives (127, 127, 255) because each product is truncated by the int cast.
                    var vals = colorString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var r = (int)(255 * float.Parse(vals[0], System.Globalization.CultureInfo.InvariantCulture));
                    var g = (int)(255 * float.Parse(vals[1], System.Globalization.CultureInfo.InvariantCulture));
                    var b = (int)(255 * float.Parse(vals[2], System.Globalization.CultureInfo.InvariantCulture));
                    struwalkerDocument.GridColor = Color.FromArgb(r, g, b);
                }
                catch
                {
                    // A missing option, fewer than three values, unparsable text or a channel
                    // outside 0 to 255 all land here and give a black grid.
                    struwalkerDocument.GridColor = Color.Black;
                }
                struwalkerDocument.DisplayGrid = true;

                // Serialised even when processing reported failure, so a partial model can still
                // be written before the failure message appears.
                struwalkerDocument.SerializeToFile(options["output_file_path"].ToString(), AC.Applications.StruWalker.Controls.StruWalkerDocument.FileFormat.Uncompressed, new AdditionalSerialisedData());

                
                // Only the result of ProcessTeklaModel reaches this point; connection failures
                // returned earlier without a message.
                if (returnVal)
                {
                MessageBox.Show(string.Format("{0} : {1}", BIMReviewStrings.ExportCompleteCaption, options["output_file_path"].ToString()));
                }
                else
                {
                    MessageBox.Show(BIMReviewStrings.ExportFailedCaption);
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Counts assembly marks that collide with a part mark and shows a single warning when
        /// there is at least one.
        /// </summary>
        private void VerifyMarksForStruMIS(StruWalkerModel struwalkerModel)
        {
            string mark = null;
            // MarkEqualityComparer decides which marks count as equal, for entities here and for
            // assemblies below.
            HashSet<string> setEntityMarks = new HashSet<string>(new MarkEqualityComparer());
            foreach (var entity in struwalkerModel.Entities)
            {
                if (entity.GetAttribute(Entity.AttributeKey.Mark, out mark))
                {
                    setEntityMarks.Add(mark);
                }
            }
            int markDuplicatedCount = 0;
            bool isAssemblyMarkAdded = false;
            HashSet<string> setAssemblyMarks = new HashSet<string>(new MarkEqualityComparer());
            foreach (var assembly in struwalkerModel.Assemblies)
            {
                if (assembly.GetAttribute(AC.Applications.StruWalker.Controls.Assembly.AttributeKey.Mark, out mark))
                {
                    // Add returns false for an assembly mark already seen, so a mark shared by
                    // several assemblies is tested against the part marks only once.
                    isAssemblyMarkAdded = setAssemblyMarks.Add(mark);
                    // When the set of part marks already holds this mark, Add returns false and
                    // the mark is counted as duplicated; otherwise it is added, which also makes a
                    // later equal assembly mark skip this test.
                    if (isAssemblyMarkAdded && !setEntityMarks.Add(mark))
                    {
                        markDuplicatedCount++;                
                    }                    
                }
            }
            if (markDuplicatedCount > 0) 
            { 
                MessageBox.Show(BIMReviewStrings.DuplicateMarksWarningCaption);   
            }
        }

        /// <summary>
        /// Returns true after every object is dispatched and holes and totals are built, and false
        /// with a message box when anything outside the per-object ApplicationException and
        /// InvalidCastException handlers throws.
        /// </summary>
        internal bool ProcessTeklaModel(Model teklaModel, StruWalkerModel struwalkerModel, bool selectedObjectsOnly, ProgressForm progressForm)
        {
             // #
            // #	Extract User Attributes from Attribute Files
            // # 

            mUserAttributeLogic.LoadExportAttributesFromFile(teklaModel.GetInfo().ModelPath);
            // Attribute and property lists are loaded from the model folder before any object is
            // processed, since the per-object handlers rely on them.
            mUserAttributeLogic.LoadExportPropertiesFromFile(teklaModel.GetInfo().ModelPath);

            //#
            //#	Get Model Objects
            //# 

            ModelObjectEnumerator modelObjectEnumerator = null;
            // selected_parts_only limits the walk to the current Tekla selection; otherwise every
            // model object is enumerated.
            if (selectedObjectsOnly)
            {
                modelObjectEnumerator = teklaModel.GetModelObjectSelector().GetSelectedObjects();
            }
            else
            {
                var selector = teklaModel.GetModelObjectSelector();
                modelObjectEnumerator = selector.GetAllObjects();
            }

            // process the parts, assemblies & assembly hierarchy
            var itemsProcessed = 0;
            // Progress advances about 75 times over the walk; with 1000 objects the step is
            // 1000/75 + 1 = 14, giving an update every 14 objects.
            int step = ((modelObjectEnumerator.GetSize() / 75) + 1);
            try
            {
                // The if-else chain picks one handler per object by runtime type, so the order of
                // the type tests matters only where a type matches more than one test.
                while (modelObjectEnumerator.MoveNext())
                {
                    try
                    {
                        
                        // Handle Parts

                        if (modelObjectEnumerator.Current is ModelPart)
                        {
                            ProcessPart((modelObjectEnumerator.Current as ModelPart), struwalkerModel, teklaModel);
                        }

                        // Handle Assemblies

                        else if (modelObjectEnumerator.Current is PartAssembly)
                        {
                            ProcessAssembly((modelObjectEnumerator.Current as PartAssembly), struwalkerModel, teklaModel);
                        }

                        // Handle welds

                        else if (modelObjectEnumerator.Current is BaseWeld)
                        {
                            ProcessWeld(modelObjectEnumerator.Current as BaseWeld, struwalkerModel, teklaModel);
                        }

                        // Handle bolts

                        else if (modelObjectEnumerator.Current is BoltGroup)
                        {
                            ProcessBoltGroup((modelObjectEnumerator.Current as BoltGroup), struwalkerModel, teklaModel);
                        }

                        // Handle Grid Planes

                        else if (modelObjectEnumerator.Current is GridPlane)
                        {
                            ProcessGridPlane((modelObjectEnumerator.Current as GridPlane), struwalkerModel);
                        }

                        // Handle Grid

                        else if (modelObjectEnumerator.Current is Tekla.Structures.Model.Grid)
                        {
                            ProcessGrid((modelObjectEnumerator.Current as Tekla.Structures.Model.Grid), struwalkerModel);
                        }
                        // Handle Task Objects

                        else if (modelObjectEnumerator.Current is Task)
                        {
                            var task = modelObjectEnumerator.Current as Task;
                            // Tasks without a scenario are skipped, so they never appear in any
                            // Gantt chart.
                            if (task != null && task.Scenario != null)
                            {
                                if (TeklaScenarioTaskMap.ContainsKey(task.Scenario.Identifier.ID))
                                {
                                    TeklaScenarioTaskMap[task.Scenario.Identifier.ID].Add(task);
                                }
                                else
                                {
                                    var teklaTasks = new List<Task> { task };
                                    TeklaScenarioTaskMap.Add(task.Scenario.Identifier.ID, teklaTasks);
                                }
                            }
                        }
                        else if (modelObjectEnumerator.Current is TaskDependency)
                        {
                            // Dependencies are collected into the static list but do not depend on
                            // a scenario.
                            TeklaTaskDependencies.Add(modelObjectEnumerator.Current as TaskDependency);
                        }
                    }
                    catch (ApplicationException)
                    {
                        // Objects that throw one of these two exceptions are skipped without
                        // counting toward progress, because continue jumps past the counter below.
                        continue;
                    }
                    catch (InvalidCastException)
                    {
                        continue;
                    }
                    // Only successfully handled objects are counted, so skipped objects can leave
                    // the progress bar short of its last steps.
                    itemsProcessed++;
                    if (itemsProcessed % step == 0)
                    {
                        progressForm.UpdateProgress(1);
                    }
                }

                //#
                //#	Create Holes
                //# 
                ProcessBoltHoles();
                
                // Runs after every part and assembly exists, so the totals include all entities
                // created in this pass.
                RecalculateAssemblyAreaVolumeWeight(struwalkerModel);

                return true;
            }
            catch (Exception exception)
            {
                // Any other exception ends the whole pass; entities already added remain in the
                // model.
                MessageBox.Show(exception.Message);

                return false;
            }
        }

        /// <summary>
        /// Overwrites each assembly's Area, Volume and Weight with the sums over its own entities
        /// plus those of GetChildAssemblies(true); entities lacking an attribute contribute 0.
        /// </summary>
        private void RecalculateAssemblyAreaVolumeWeight(StruWalkerModel struwalkerModel)
        {
            var areaKey = struwalkerModel.GetAttributeDefinition(AreaAttributeKey);
            var volumeKey = struwalkerModel.GetAttributeDefinition(VolumeAttributeKey);
            var weightKey = struwalkerModel.GetAttributeDefinition(WeightAttributeKey);

            // Area is summed in square millimetres, volume in cubic millimetres and weight in
            // kilograms, then converted back into the typed values when set.
            foreach (AC.Applications.StruWalker.Controls.Assembly assembly in struwalkerModel.Assemblies)
            {
                double assemblyArea = 0;
                double assemblyVolume = 0;
                double assemblyWeight = 0;

                foreach (var entity in assembly.Entities)
                {
                    assemblyArea += entity.Attributes.ContainsKey(areaKey) ? ((Area)entity.Attributes[areaKey]).MillimetersSquared : 0;
                    assemblyVolume += entity.Attributes.ContainsKey(volumeKey) ? ((Volume)entity.Attributes[volumeKey]).MillimetersCubed : 0;
                    assemblyWeight += entity.Attributes.ContainsKey(weightKey) ? ((Mass)entity.Attributes[weightKey]).Kilograms : 0;
                }
                
                // Each child assembly's entity totals are added to the parent, so an entity
                // belongs in the totals of every ancestor that lists the child.
                foreach (var subAssembly in assembly.GetChildAssemblies(true))
                {
                    double subAssemblyArea = 0;
                    double subAssemblyVolume = 0;
                    double subAssemblyWeight = 0;

                    foreach (var entity in subAssembly.Entities)
                    {
                        subAssemblyArea += entity.Attributes.ContainsKey(areaKey) ? ((Area)entity.Attributes[areaKey]).MillimetersSquared : 0;
                        subAssemblyVolume += entity.Attributes.ContainsKey(volumeKey) ? ((Volume)entity.Attributes[volumeKey]).MillimetersCubed : 0;
                        subAssemblyWeight += entity.Attributes.ContainsKey(weightKey) ? ((Mass)entity.Attributes[weightKey]).Kilograms : 0;
                    }
                    assemblyArea += subAssemblyArea;
                    assemblyVolume += subAssemblyVolume;
                    assemblyWeight += subAssemblyWeight;
                }

                // The casts to Area, Volume and Mass build the typed values whose definitions
                // CreateAttributeDefinitions registered.
                assembly.SetAttribute(AreaAttributeKey, (Area)assemblyArea);
                assembly.SetAttribute(VolumeAttributeKey, (Volume)assemblyVolume);
                assembly.SetAttribute(WeightAttributeKey, (Mass)assemblyWeight);
            }
           

        }
        
        /// <summary>
        /// Drills every non-eliminated hole in a hole-group collection into the solid, converting
        /// hole geometry from Tekla global coordinates into the part's local frame first.
        /// </summary>
        private void ProcessSolidHoles(BrepSolid struwalkerSolid, Matrix4 transformToPart, HoleGroupCollection holeGroupCollection)
        {
            Matrix4 matrix;
            // The inverse of the part transform maps global hole positions and directions into the
            // solid's local coordinates.
            transformToPart.GetInverseAffine(out matrix);

            // Convert from the tekla representation of holes to something we can use in the BIMReview model
            foreach (var holeCollection in holeGroupCollection.HoleCollections.Values)
            {
                TeklaGeometry.CoordinateSystem boltCoords = holeCollection.BoltGroupCoords;
                foreach (BoltHole boltHole in holeCollection)
                {
                    // Eliminated holes are left undrilled.
                    if (boltHole.Eliminated)
                    {
                        continue;
                    }
                    // The bolt axis comes from the bolt group's Z axis; only the rotation part of
                    // the inverse is applied because it is a direction.
                    Vector3 axis = matrix.Matrix3 * ConvertDirection(boltCoords.AxisZ());
                    Vector3 start = matrix * ConvertPosition(boltHole.StartPoint);
                    Vector3 end = matrix * ConvertPosition(boltHole.EndPoint);
                    var hole1 = new Hole(Hole.HoleShape.Round, start, axis, holeCollection.Radius);
                    var hole2 = new Hole(Hole.HoleShape.Round, end, axis, holeCollection.Radius);
                    // Without a slot definition both ends are round at the collection radius; a
                    // countersunk hole halves the end radius, so the drill tapers from full radius
                    // at the start to half at the end.
                    if (holeCollection.SlotDefinition == null)
                    {
                        if (holeCollection.Countersunk)
                        {
                            hole2.Radius = 0.5 * hole2.Radius;
                        }
                    }
                    else
                    {
                        // A square slot changes only the start shape; the end hole stays round.
                        if (holeCollection.SlotDefinition.Shape == SlotDefinition.ShapeEnum.Square)
                        {
                            hole1.Shape = Hole.HoleShape.Square;
                        }
                        // The slot vector is the slot length along the bolt group's X or Y axis in
                        // local coordinates; a slot with any other direction gets no slot vector.
                        if (holeCollection.SlotDefinition.Direction == SlotDefinition.DirectionEnum.X)
                        {
                            hole1.SlotVector = holeCollection.SlotDefinition.Length * (matrix.Matrix3 * ConvertDirection(boltCoords.AxisX));
                        }
                        else if (holeCollection.SlotDefinition.Direction == SlotDefinition.DirectionEnum.Y)
                        {
                            hole1.SlotVector = holeCollection.SlotDefinition.Length * (matrix.Matrix3 * ConvertDirection(boltCoords.AxisY));
                        }
                        // For slots the start radius becomes the slot half-width instead of the
                        // hole radius.
                        hole1.Radius = holeCollection.SlotDefinition.HalfWidth;
                    }
                    // Drills between the start and end holes; the hole shape, radius and slot
                    // vector set above decide the cut profile.
                    Drill.DrillHole(struwalkerSolid, hole1, hole2, false);
                }
            }
        }

        /// <summary>
        /// Resolves complex holes across all parts, then rebuilds the body of each part whose hole
        /// collection contains a complex hole, leaving the other parts' bodies as they were.
        /// </summary>
        private void ProcessBoltHoles()
        {
            // Must run before the per-part lookup so each HoleGroupCollection reflects the
            // resolved holes.
            mBoltHoleManager.ResolveComplexHoles();
            foreach (int partID in mPartMap.Keys)
            {
                HoleGroupCollection holeGroupCollection = mBoltHoleManager.GetHoleGroupCollection(partID);
                // Parts whose collection has no complex holes are skipped here.
                if (holeGroupCollection.ContainsComplex)
                {
                    Entity entity = null;
                    if (mPartMap.TryGetValue(partID, out entity))
                    {
                        // Holes are cut into an extracted copy of the B-rep, which is then put
                        // back as the body's source solid.
                        BrepSolid solid = entity.Body.ExtractBrepSolid();
                        ProcessSolidHoles(solid, entity.EntityTransform, holeGroupCollection);
                        entity.Body.SourceSolid = solid;
                    }
                }
            }
        }

        /// <summary>
        /// Maps Tekla weld process values to the StruWalker enum; values not listed map to Unknown.
        /// </summary>
        private static Weld.WeldProcessEnum ConvertWeldProcess(BaseWeld.WeldProcessTypeEnum teklaWeldProcess)
        {
            switch (teklaWeldProcess)
            {
                case BaseWeld.WeldProcessTypeEnum.WELD_PROCESS_TYPE_FOLD: return Weld.WeldProcessEnum.Fold;
                case BaseWeld.WeldProcessTypeEnum.WELD_PROCESS_TYPE_FLUX: return Weld.WeldProcessEnum.Flux;
                case BaseWeld.WeldProcessTypeEnum.WELD_PROCESS_TYPE_MANUAL: return Weld.WeldProcessEnum.Manual;
                case BaseWeld.WeldProcessTypeEnum.WELD_PROCESS_TYPE_MIG: return Weld.WeldProcessEnum.MIG;
                case BaseWeld.WeldProcessTypeEnum.WELD_PROCESS_TYPE_SUBMERGED: return Weld.WeldProcessEnum.Submerged;
                case BaseWeld.WeldProcessTypeEnum.WELD_PROCESS_TYPE_TIG: return Weld.WeldProcessEnum.TIG;
                default: return Weld.WeldProcessEnum.Unknown;
            }
        }

        /// <summary>
        /// Maps Tekla NDT inspection values to the StruWalker enum; values not listed map to None.
        /// </summary>
        private static Weld.WeldNDTInspectionEnum ConvertWeldNDTInspection(BaseWeld.WeldNDTInspectionEnum teklaWeldNDTInspection)
        {
            switch (teklaWeldNDTInspection)
            {
                case BaseWeld.WeldNDTInspectionEnum.WELD_NDT_TYPE_SINGLE: return Weld.WeldNDTInspectionEnum.Single;
                case BaseWeld.WeldNDTInspectionEnum.WELD_NDT_TYPE_LIQUID: return Weld.WeldNDTInspectionEnum.Liquid;
                case BaseWeld.WeldNDTInspectionEnum.WELD_NDT_TYPE_RADIATION: return Weld.WeldNDTInspectionEnum.Radiographic;
                case BaseWeld.WeldNDTInspectionEnum.WELD_NDT_TYPE_ULTRA_SONIC: return Weld.WeldNDTInspectionEnum.Ultrasonic;
                case BaseWeld.WeldNDTInspectionEnum.WELD_NDT_TYPE_MAGNETIC: return Weld.WeldNDTInspectionEnum.Visual;
                default: return Weld.WeldNDTInspectionEnum.None;
            }
        }

        /// <summary>
        /// Maps Tekla electrode classifications to the StruWalker enum; values not listed map to
        /// None.
        /// </summary>
        private static Weld.WeldElectrodeClassificationEnum ConvertWeldElectrodeClassification(BaseWeld.WeldElectrodeClassificationEnum teklaWeldElectrodeClassification)
        {
            switch (teklaWeldElectrodeClassification)
            {
                case BaseWeld.WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E38: return Weld.WeldElectrodeClassificationEnum.E38;
                case BaseWeld.WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E43: return Weld.WeldElectrodeClassificationEnum.E43;
                case BaseWeld.WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E48: return Weld.WeldElectrodeClassificationEnum.E49;
                case BaseWeld.WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E49: return Weld.WeldElectrodeClassificationEnum.E49;
                case BaseWeld.WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E55: return Weld.WeldElectrodeClassificationEnum.E55;
                case BaseWeld.WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E57: return Weld.WeldElectrodeClassificationEnum.E57;
                case BaseWeld.WeldElectrodeClassificationEnum.WELD_ELECTRODE_CLASSIFICATION_TYPE_E62: return Weld.WeldElectrodeClassificationEnum.E62;
                default: return Weld.WeldElectrodeClassificationEnum.None;
            }
        }

        /// <summary>
        /// One-to-one name mapping of Tekla weld types; values not listed fall back to None, the
        /// same result as WELD_TYPE_NONE.
        /// </summary>
        private static Weld.WeldTypeEnum ConvertWeldType(BaseWeld.WeldTypeEnum teklaWeldType)
        {
            switch (teklaWeldType)
            {
                case BaseWeld.WeldTypeEnum.WELD_TYPE_NONE: return Weld.WeldTypeEnum.None;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_EDGE_FLANGE: return Weld.WeldTypeEnum.EdgeFlange;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SQUARE_GROOVE_SQUARE_BUTT: return Weld.WeldTypeEnum.SquareGrooveSquareButt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_BEVEL_GROOVE_SINGLE_V_BUTT: return Weld.WeldTypeEnum.BevelGrooveSingleVButt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_BEVEL_GROOVE_SINGLE_BEVEL_BUTT: return Weld.WeldTypeEnum.BevelGrooveSingleBevelButt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SINGLE_V_BUTT_WITH_BROAD_ROOT_FACE: return Weld.WeldTypeEnum.SingleVButtWithBroadRootFace;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SINGLE_BEVEL_BUTT_WITH_BROAD_ROOT_FACE: return Weld.WeldTypeEnum.SingleBevelButtWithBroadRootFace;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_U_GROOVE_SINGLE_U_BUTT: return Weld.WeldTypeEnum.UGrooveSingleUButt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_J_GROOVE_J_BUTT: return Weld.WeldTypeEnum.JGrooveJButt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_BEVEL_BACKING: return Weld.WeldTypeEnum.BevelBacking;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_FILLET: return Weld.WeldTypeEnum.Fillet;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_PLUG: return Weld.WeldTypeEnum.Plug;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SPOT: return Weld.WeldTypeEnum.Spot;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SEAM: return Weld.WeldTypeEnum.Seam;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_SLOT: return Weld.WeldTypeEnum.Slot;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_FLARE_BEVEL_GROOVE: return Weld.WeldTypeEnum.FlareBevelGroove;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_FLARE_V_GROOVE: return Weld.WeldTypeEnum.FlareVGroove;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_CORNER_FLANGE: return Weld.WeldTypeEnum.CornerFlange;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_PARTIAL_PENETRATION_SINGLE_BEVEL_BUTT_PLUS_FILLET: return Weld.WeldTypeEnum.PartialPenetrationSingleBevelButtPlusFillet;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_PARTIAL_PENETRATION_SQUARE_GROOVE_PLUS_FILLET: return Weld.WeldTypeEnum.PartialPenetrationSquareGroovePlusFillet;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_MELT_THROUGH: return Weld.WeldTypeEnum.MeltThrough;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_STEEP_FLANKED_BEVEL_GROOVE_SINGLE_V_BUTT: return Weld.WeldTypeEnum.SteepFlankedBevelGrooveSingleVButt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_STEEP_FLANKED_BEVEL_GROOVE_SINGLE_BEVEL_BUTT: return Weld.WeldTypeEnum.SteepFlankedBevelGrooveSingleBevelButt;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_EDGE: return Weld.WeldTypeEnum.Edge;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_ISO_SURFACING: return Weld.WeldTypeEnum.IsoSurfacing;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_FOLD: return Weld.WeldTypeEnum.Fold;
                case BaseWeld.WeldTypeEnum.WELD_TYPE_INCLINED: return Weld.WeldTypeEnum.Inclined;
                default: return Weld.WeldTypeEnum.None;
            }
        }

        /// <summary>
        /// NONE and any unlisted contour both map to None.
        /// </summary>
        private static Weld.WeldContourEnum ConvertWeldContour(BaseWeld.WeldContourEnum teklaWeldContour)
        {
            switch (teklaWeldContour)
            {
                case BaseWeld.WeldContourEnum.WELD_CONTOUR_TYPE_CONCAVE: return Weld.WeldContourEnum.Concave;
                case BaseWeld.WeldContourEnum.WELD_CONTOUR_TYPE_CONVEX: return Weld.WeldContourEnum.Convex;
                case BaseWeld.WeldContourEnum.WELD_CONTOUR_TYPE_FLUSH: return Weld.WeldContourEnum.Flush;
                case BaseWeld.WeldContourEnum.WELD_CONTOUR_TYPE_NONE: return Weld.WeldContourEnum.None;
                default: return Weld.WeldContourEnum.None;
            }
        }

        /// <summary>
        /// Unlisted finishes map to None, the same as FINISH_NONE.
        /// </summary>
        private static Weld.WeldFinishEnum ConvertWeldFinish(BaseWeld.WeldFinishEnum teklaWeldFinish)
        {
            switch (teklaWeldFinish)
            {
                case BaseWeld.WeldFinishEnum.FINISH_CHIP_AND_GRIND_FLUSH: return Weld.WeldFinishEnum.ChipGrindFlush;
                case BaseWeld.WeldFinishEnum.FINISH_HAM: return Weld.WeldFinishEnum.HammerProfile;
                case BaseWeld.WeldFinishEnum.FINISH_MACHINED: return Weld.WeldFinishEnum.Machined;
                case BaseWeld.WeldFinishEnum.FINISH_NONE: return Weld.WeldFinishEnum.None;
                case BaseWeld.WeldFinishEnum.FINISH_SHARPENED: return Weld.WeldFinishEnum.Sharpened;
                case BaseWeld.WeldFinishEnum.FINISH_SQUARE_HEAD_BACK: return Weld.WeldFinishEnum.SquareHeadBack;
                default: return Weld.WeldFinishEnum.None;
            }
        }


        /// <summary>
        /// Turns a Tekla grid plane into either a grid line or a named level, depending on how its
        /// plane is oriented, skipping labels already recorded.
        /// </summary>
        private void ProcessGridPlane(GridPlane teklaGridPlane, StruWalkerModel struwalkerModel)
        {
            // The Tekla axes are normalised by ConvertDirection, but the end point below still
            // adds the raw AxisX to the origin.
            Vector3 origin = ConvertPosition(teklaGridPlane.Plane.Origin);
            Vector3 axisX = ConvertDirection(teklaGridPlane.Plane.AxisX);
            Vector3 axisY = ConvertDirection(teklaGridPlane.Plane.AxisY);
            
            // if XY plane, must be gridline
            if (Math.Abs(axisX * axisY % Vector3.ZAxis) < 0.1)
            {
                // Vertical planes, whose normal (the cross product of the two axes, as the *
                // operator gives it here) has a Z component under 0.1, become grid lines; each
                // label is added only once.
                if (!mGridLineLabels.Contains(teklaGridPlane.Label))
                {
                    // The line starts ExtensionLeft before the origin along the normalised X axis.
                    Vector3 start = origin - teklaGridPlane.ExtensionLeft * axisX;
                    // The end is origin plus the unnormalised Tekla AxisX, so the line's base
                    // length equals that axis length, then ExtensionRight is added along the
                    // normalised axis.
                    Vector3 end = ConvertPosition(teklaGridPlane.Plane.Origin + teklaGridPlane.Plane.AxisX) + teklaGridPlane.ExtensionRight * axisX;
                    var gridLine = new GridLine(teklaGridPlane.Label, start, end);
                    struwalkerModel.Grid.Lines.Add(gridLine);
                    mGridLineLabels.Add(teklaGridPlane.Label);
                }
                // Grid-line planes stop here and never become levels.
                return;
            }
            // otherwise, it's a level gridline
            if (!string.IsNullOrWhiteSpace(teklaGridPlane.Label) && !mGridLevelLabels.Contains(teklaGridPlane.Label) && !struwalkerModel.Grid.GridLevels.ContainsKey(teklaGridPlane.Label))
            {
                // A level stores only the Z of the plane origin; blank labels and labels already
                // present in either the local list or the model's level dictionary are skipped,
                // which keeps Dictionary.Add from throwing on a duplicate key.
                struwalkerModel.Grid.GridLevels.Add(teklaGridPlane.Label, origin.Z);
                mGridLevelLabels.Add(teklaGridPlane.Label);
            }
        }

        /// <summary>
        /// Builds a whole StruWalker grid from a Tekla Grid's coordinate and label strings, but
        /// only when the model has no grid lines yet.
        /// </summary>
        private void ProcessGrid(Tekla.Structures.Model.Grid teklaModelGrid, StruWalkerModel struwalkerModel)
        {
            // Coordinates are space-separated and cumulative, so each list holds absolute
            // positions after ProcessGridCoordinates.
            List<double> xCoordinates = ProcessGridCoordinates(teklaModelGrid.CoordinateX.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<double> yCoordinates = ProcessGridCoordinates(teklaModelGrid.CoordinateY.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<double> zCoordinates = ProcessGridCoordinates(teklaModelGrid.CoordinateZ.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

            List<string> xLabels = new List<string>(teklaModelGrid.LabelX.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<string> yLabels = new List<string>(teklaModelGrid.LabelY.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            List<string> zLabels = new List<string>(teklaModelGrid.LabelZ.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

            AC.Applications.StruWalker.Controls.Grid grid = null;
            // When grid lines already exist, for example from grid planes processed earlier, this
            // grid is ignored to avoid duplicate names.
            if (struwalkerModel.Grid != null && struwalkerModel.Grid.Lines.Count > 0)
            {
                // clash with existing grid lines/names, cancel
                return;
            }
            grid = new AC.Applications.StruWalker.Controls.Grid();

            // First() and Last() throw on an empty coordinate string, so each axis needs at least
            // one coordinate.
            double lengthYmin = yCoordinates.First() - teklaModelGrid.ExtensionLeftY;
            double lengthYmax = yCoordinates.Last() + teklaModelGrid.ExtensionRightY;
            double lengthXmin = xCoordinates.First() - teklaModelGrid.ExtensionLeftX;
            double lengthXmax = xCoordinates.Last() + teklaModelGrid.ExtensionRightX;

            // Lines are created only for coordinates that have a label; extra coordinates beyond
            // the label count produce no line.
            for (int i = 0; i < xCoordinates.Count; i++)
            {
                if (i < xLabels.Count)
                {
                    grid.AddGridLine(xLabels[i], new AC.Shared.Geometry.Vector3(xCoordinates[i], lengthYmin, 0), new AC.Shared.Geometry.Vector3(xCoordinates[i], lengthYmax, 0));
                }
            }
            for (int i = 0; i < yCoordinates.Count; i++)
            {
                if (i < yLabels.Count)
                {
                    grid.AddGridLine(yLabels[i], new AC.Shared.Geometry.Vector3(lengthXmin, yCoordinates[i], 0), new AC.Shared.Geometry.Vector3(lengthXmax, yCoordinates[i], 0));
                }
            }
            // GridLevels.Add throws when two Z labels repeat, because the levels are keyed by
            // label.
            for (int i = 0; i < zCoordinates.Count; i++)
            {
                if (i < zLabels.Count)
                {
                    grid.GridLevels.Add(zLabels[i], zCoordinates[i]);
                }
            }

            // Replaces the model's grid object, including any levels added earlier by
            // ProcessGridPlane.
            struwalkerModel.Grid = grid;
        }

        /// <summary>
        /// Expands Tekla grid spacing text into absolute positions; each value is a step from the
        /// previous position, and "n*s" repeats step s n times.
        /// </summary>
        private List<double> ProcessGridCoordinates(string[] coordinates)
        {
            List<double> gridCoordinates = new List<double>();
            foreach (string coordinate in coordinates)
            {
                // For "0 2*3000 4500" the result is 0, 3000, 6000, 10500: the first value adds 0
                // to the empty list's default of 0, the repeat adds 3000 twice, then 4500 is added
                // to 6000.
                if (coordinate.Contains('*'))
                {
                    string[] repeatParts = coordinate.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                    int multiplier = int.Parse(repeatParts[0]);
                    double value = double.Parse(repeatParts[1], System.Globalization.CultureInfo.InvariantCulture);
                    for (int j = 1; j <= multiplier; j++)
                    {
                        // LastOrDefault is 0 for the first entry, so a leading repeat starts from
                        // the origin.
                        gridCoordinates.Add(gridCoordinates.LastOrDefault() + value);
                    }
                }
                else
                {
                    // Parsed with the invariant culture, so the decimal separator is always a dot
                    // regardless of the user's regional settings.
                    gridCoordinates.Add(gridCoordinates.LastOrDefault() + double.Parse(coordinate, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return gridCoordinates;
        }

        /// <summary>
        /// Returns a unit vector; the input length is discarded.
        /// </summary>
        private Vector3 ConvertDirection(Vector vector)
        {
            var directionVector = new Vector3(vector.X, vector.Y, vector.Z); 
            return directionVector.GetNormalizedCopy();
        }

        /// <summary>
        /// Copies the coordinates unchanged; positions stay in the Tekla model units.
        /// </summary>
        private Vector3 ConvertPosition(Point point)
        {
            return new Vector3(point.X, point.Y, point.Z);
        }

        /// <summary>
        /// Re-orthogonalises the Tekla axes: Z is the normalised cross product of X and Y, then Y
        /// is recomputed as Z cross X so the frame is right-handed even if the input axes are not
        /// exactly perpendicular.
        /// </summary>
        private CoordSystem ConvertCoordinateSystem(Tekla.Structures.Geometry3d.CoordinateSystem teklaCoords)
        {
            Vector3 axisX = ConvertDirection(teklaCoords.AxisX);
            Vector3 axisY = ConvertDirection(teklaCoords.AxisY);
            Vector3 axisZ = (axisX * axisY).GetNormalizedCopy();
            // This Y is already unit length because Z and X are unit and perpendicular.
            axisY = axisZ * axisX;
            Vector3 origin = ConvertPosition(teklaCoords.Origin);
            var coordSystem = new CoordSystem(axisX, axisY, axisZ, origin);
            return coordSystem;
        }

        /// <summary>
        /// Merges every rebar of a reinforcement object into one solid and one entity placed with
        /// an identity transform, so the rebar geometry is taken in global coordinates.
        /// </summary>
        private void ProcessReinforcement(Tekla.Structures.Model.Reinforcement reinforcement, AC.Applications.StruWalker.Controls.Assembly struwalkerAssembly, StruWalkerModel struwalkerModel)
        {
            BrepSolid tempSolid = new BrepSolid();

            // GetSingleRebar can return null for an index, and such rebars are skipped.
            int numberOfRebars = reinforcement.GetNumberOfRebars();
            for (int i = 0; i < numberOfRebars; i++)
            {
                Tekla.Structures.Model.RebarGeometry rebarGeometry = reinforcement.GetSingleRebar(i, true);
                if (rebarGeometry != null)
                {
                    // The first entry of RadiusValues is passed as the size string, and
                    // CreateRebarSolid halves whatever value it receives.
                    CreateRebarSolid(ref tempSolid, rebarGeometry.GetPoints(), reinforcement.RadiusValues.ToArray().First().ToString());                    
                }
            }

            // The body is created from the combined solid even when no rebar produced geometry.
            var partBody = new AC.Applications.StruWalker.Controls.Body(struwalkerModel, tempSolid, false);

            // create an entity for the part
            var structureEntity = new Entity(struwalkerModel, partBody, Matrix4.Identity, GetClassColour(reinforcement.Class.ToString()));

            // Attributes are applied before the entity is added to the assembly and model.
            ApplyAttributes(reinforcement, structureEntity, struwalkerAssembly);

            // Reinforcement without an assembly is added to the model only.
            if (struwalkerAssembly != null)
            {
                struwalkerAssembly.AddEntity(structureEntity);
            }
            struwalkerModel.AddEntity(structureEntity);
        }

        /// <summary>
        /// Converts a Tekla solid into a B-rep by sharing vertices and pairing each edge with its
        /// reverse traversal; returns null for a null input or when any edge is left unpaired.
        /// </summary>
        private BrepSolid ExtractSolid(Solid teklaSolid)
        {
            if (teklaSolid == null)
            {
                return null;
            }
            // Vertices are keyed by the Tekla Point objects, so how Point equality and hashing
            // behave decides which corners are shared.
            var vertices = new Dictionary<Point, SolidModel.Vertex>();
            var edges = new List<SolidModel.Edge>();
            Tekla.Structures.Solid.FaceEnumerator enumFace = teklaSolid.GetFaceEnumerator();
            var faces = new List<SolidModel.Face>();
            while (enumFace.MoveNext())
            {
                var teklaFace = enumFace.Current as Tekla.Structures.Solid.Face;
                Tekla.Structures.Solid.LoopEnumerator enumLoop = teklaFace.GetLoopEnumerator();
                var loops = new List<SolidModel.Loop>();
                while (enumLoop.MoveNext())
                {
                    var teklaLoop = enumLoop.Current as Tekla.Structures.Solid.Loop;
                    Tekla.Structures.Solid.VertexEnumerator enumVertex = teklaLoop.GetVertexEnumerator();
                    var loopVertices = new List<SolidModel.Vertex>();
                    while (enumVertex.MoveNext())
                    {
                        var teklaPoint = enumVertex.Current as Point;
                        SolidModel.Vertex vertex = null;
                        // The first time a point is met it becomes a vertex; later loops reuse the
                        // same vertex.
                        if (!vertices.TryGetValue(teklaPoint, out vertex))
                        {
                            vertex = new SolidModel.Vertex(ConvertPosition(teklaPoint));
                            vertices.Add(teklaPoint, vertex);
                        }
                        loopVertices.Add(vertex);
                    }
                    // Tekla loops have a reverse orientation for some reason
                    loopVertices.Reverse();
                    var coedges = new List<SolidModel.Coedge>();
                    // Each loop vertex pairs with the next one, wrapping back to the first, so a
                    // loop of n vertices gives n coedges.
                    for (int i = 0; i < loopVertices.Count; i++)
                    {
                        SolidModel.Vertex startVertex = loopVertices[i];
                        SolidModel.Vertex endVertex = loopVertices[(i + 1) % loopVertices.Count];
                        SolidModel.Edge edge = null;
                        foreach (SolidModel.Edge candidateEdge in edges)
                        {
                            // An existing edge running the opposite way is the neighbouring face's
                            // side of the same edge.
                            if (candidateEdge.EndVertex == startVertex && candidateEdge.StartVertex == endVertex)
                            {
                                edge = candidateEdge;
                                break;
                            }
                        }
                        // A new edge is stored as Forward and waits for its partner in the list.
                        if (edge == null)
                        {
                            edge = new SolidModel.Edge(startVertex, endVertex);
                            edges.Add(edge);
                            coedges.Add(new SolidModel.Coedge((SolidModel.Loop)null, edge, SolidModel.Coedge.Direction.Forward));
                        }
                        else
                        {
                            // Once paired, the edge leaves the list, so an empty list at the end
                            // means every edge was shared by exactly two loops.
                            edges.Remove(edge);
                            coedges.Add(new SolidModel.Coedge((SolidModel.Loop)null, edge, SolidModel.Coedge.Direction.Reverse));
                        }
                    }
                    loops.Add(new AC.Shared.Geometry.SolidModel.Loop(coedges.ToArray()));
                }
                // The face plane is built through the first vertex with Vector3.ZAxis as its
                // normal, whatever the face's real orientation.
                var plane = new Plane(loops.First().CoedgeList.First().StartVertex.Position, Vector3.ZAxis);
                faces.Add(new SolidModel.Face(plane, loops.ToArray()));

            }
            // A solid is returned only when there are faces and no edge was left unpaired; open or
            // inconsistent shells give null.
            if (faces.Count > 0 && edges.Count == 0)
            {
                var shell = new SolidModel.Shell(faces.ToArray());
                var lump = new SolidModel.Lump(new SolidModel.Shell[] { shell });
                var brep = new SolidModel.BrepSolid(lump);
                return brep;
            }
            return null;
        }

        /// <summary>
        /// Builds one swept cylinder per consecutive pair of rebar points and moves each into
        /// rebarSolid; a list with fewer than two points adds nothing.
        /// </summary>
        private void CreateRebarSolid(ref BrepSolid rebarSolid, System.Collections.ArrayList rebarPoints, string rebarSize)
        {
            // Segment j runs from point j-1 to point j.
            for (int j = 1; j < rebarPoints.Count; j++)
            {
                var p1 = (Tekla.Structures.Geometry3d.Point)rebarPoints[j - 1];
                Vector3 start = new Vector3(p1.X, p1.Y, p1.Z);
                var p2 = (Tekla.Structures.Geometry3d.Point)rebarPoints[j];
                Vector3 end = new Vector3(p2.X, p2.Y, p2.Z);
                // The unnormalised segment vector is kept as the sweep distance, while the
                // normalised axis defines the profile plane.
                Vector3 axisEx = end - start;
                BrepSolid bar = new BrepSolid();
                Vector3 axis = axisEx.GetNormalizedCopy();
                // The profile face is perpendicular to the bar axis through the start point. The
                // second argument is axis % start, the dot product that places the plane there.
                SolidModel.Face profile = new SolidModel.Face(new SolidModel.Plane(axis, axis % start));
                AC.Shared.Geometry.SolidModel.Loop loop = profile.AddLoop();
                // The circle's start point needs a direction perpendicular to the axis; X cross
                // axis gives one unless the axis is close to X.
                Vector3 localX = Vector3.XAxis * axis;
                // A squared length under 0.2 means the axis is near the X axis, so Y cross axis is
                // used instead to avoid a near-zero vector.
                if (localX.LengthSquared() < 0.2)
                {
                    localX = Vector3.YAxis * axis;
                }
                localX = localX.GetNormalizedCopy();
                double radius = Convert.ToDouble(rebarSize) / 2;
                // The single vertex lies on the circle and is both start and end of the closed arc
                // edge.
                var vertex = new SolidModel.Vertex(start + radius * localX, 1);
                var edge = new SolidModel.Edge(vertex, vertex, new AC.Shared.Geometry.SolidModel.Arc(start, -axis, radius));
                loop.AddCoedge(new SolidModel.Coedge(loop, edge, SolidModel.Coedge.Direction.Reverse));
                // A failed sweep skips this segment without error, leaving a gap in the bar.
                if (AC.Shared.Geometry.SolidModel.Sweep.SweepFace(profile, axisEx, out bar))
                {
                    rebarSolid.MoveLumps(bar);
                }
            }
        }

        /// <summary>
        /// Registers every attribute definition the export sets, in a fixed order, and must run
        /// before any entity or assembly receives those attributes.
        /// </summary>
        private void CreateAttributeDefinitions(StruWalkerModel struwalkerModel)
        {
            // Create built-in attribute definitions
            struwalkerModel.AddAttributeDefinition(UniqueIdentifierAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(IdentifierAttributeKey, typeof(int));
            struwalkerModel.AddAttributeDefinition(AssemblyNumberAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(AssemblyTypeAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(MainPartNumberAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(PartNumberAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(RebarNumberAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(MarkAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(PreliminaryMarkAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(NameAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(ClassAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(FinishAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(MaterialAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(ProfileAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(ProfileTypeAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(ElementTypeAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(PolyBeamAttributeKey, typeof(bool));
            struwalkerModel.AddAttributeDefinition(CamberingAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(LengthAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(GrossLengthAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(WidthAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(HeightAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(SizeAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(RadiusAttributeKey, typeof(Length));
            // Inner diameter exists only when bolts are split, mirroring the nut and washer
            // definitions below.
            if (mSplitBolts)
            {
                struwalkerModel.AddAttributeDefinition(InnerDiameterKey, typeof(Length));
            }
            struwalkerModel.AddAttributeDefinition(AreaAttributeKey, typeof(Area));
            struwalkerModel.AddAttributeDefinition(VolumeAttributeKey, typeof(Volume));
            struwalkerModel.AddAttributeDefinition(WeightAttributeKey, typeof(Mass));
            struwalkerModel.AddAttributeDefinition(NetWeightAttributeKey, typeof(Mass));
            struwalkerModel.AddAttributeDefinition(GrossWeightAttributeKey, typeof(Mass));            
            struwalkerModel.AddAttributeDefinition(DensityAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(CentreOfGravityAttributeKey, typeof(Vector3));

            // Add user defined attribute definitions
            struwalkerModel.AddUserAttributeDefinition(PhaseNumberAttributeKey, typeof(int));
            struwalkerModel.AddUserAttributeDefinition(PhaseNameAttributeKey, typeof(string));
            struwalkerModel.AddUserAttributeDefinition(LotNumberAttributeKey, typeof(int));
            struwalkerModel.AddUserAttributeDefinition(LotNameAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(ExecutionClassAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(CenterLineStartPointAttributeKey, typeof(Vector3));
            struwalkerModel.AddAttributeDefinition(CenterLineEndPointAttributeKey, typeof(Vector3));
            struwalkerModel.AddAttributeDefinition(StartPointAttributeKey, typeof(Vector3));
            struwalkerModel.AddAttributeDefinition(EndPointAttributeKey, typeof(Vector3));
            struwalkerModel.AddAttributeDefinition(StartOffsetAttributeKey, typeof(Vector3));
            struwalkerModel.AddAttributeDefinition(EndOffsetAttributeKey, typeof(Vector3));
            struwalkerModel.AddAttributeDefinition(DepthAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(DepthOffsetAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(PlaneAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(PlaneOffsetAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(RotationAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(RotationOffsetAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(ProfileDiameterAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(ProfileThicknessAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(ProfileFlageSlopeAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(ProfileFlageThicknessOneAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(ProfileFlageThicknessTwoAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(ProfileRoundingRadiusOneAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(ProfileRoundingRadiusTwoAttributeKey, typeof(double));
            struwalkerModel.AddAttributeDefinition(ProfileWebThicknessAttributeKey, typeof(Length));
            struwalkerModel.AddAttributeDefinition(DrawingAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(DrawingDateCreatedAttributeKey, typeof(DateTime));
            struwalkerModel.AddAttributeDefinition(DrawingDateModifiedAttributeKey, typeof(DateTime));
            struwalkerModel.AddAttributeDefinition(DrawingDateIssuedAttributeKey, typeof(DateTime));
            struwalkerModel.AddAttributeDefinition(DrawingRevisionAttributeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(DrawingRevisionNumberAttributeKey, typeof(int));
            struwalkerModel.AddAttributeDefinition(DrawingRevisionDateAttributeKey, typeof(DateTime));
            struwalkerModel.AddAttributeDefinition(CamFileAttributeKey, typeof(string));

            struwalkerModel.AddAttributeDefinition(BoltStandardKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(BoltTypeKey, typeof(string));
            struwalkerModel.AddAttributeDefinition(BoltCountKey, typeof(int));
            if (mSplitBolts)
            {
                struwalkerModel.AddAttributeDefinition(NutTypeKey, typeof(string));
                struwalkerModel.AddAttributeDefinition(WasherTypeKey, typeof(string));
            }

            // Weld attribute definitions come from the Weld type itself.
            Weld.EnsureAttributeDefinitions(struwalkerModel);
        }


        /// <summary>
        /// Copies shape-specific profile dimensions onto the entity; each case casts to the
        /// matching profile class, and shapes not listed set nothing.
        /// </summary>
        private void ApplyProfileAttributes(Entity struwalkerEntity, Profile partProfile)
        {
            switch (partProfile.Shape)
            {
                case Profile.ShapeEnum.I_PROFILE:
                    var iProfile =(IProfile) partProfile;
                    struwalkerEntity.SetAttribute(ProfileFlageSlopeAttributeKey, iProfile.FlangeSlope);
                    struwalkerEntity.SetAttribute(ProfileFlageThicknessOneAttributeKey, (Length)iProfile.FlangeThickness);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusOneAttributeKey, iProfile.FilletRadius);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusTwoAttributeKey, iProfile.FlangeEdgeRadius);
                    struwalkerEntity.SetAttribute(ProfileWebThicknessAttributeKey, (Length)iProfile.WebThickness);
                    break;
                case Profile.ShapeEnum.CHS_PROFILE:
                    var chsProfile = (CHSProfile) partProfile;
                    // Diameter is stored as twice the outer radius.
                    struwalkerEntity.SetAttribute(ProfileDiameterAttributeKey, (Length)(chsProfile.OuterRadius * 2.0));
                    struwalkerEntity.SetAttribute(ProfileThicknessAttributeKey, (Length)chsProfile.Thickness);
                    break;
                case Profile.ShapeEnum.RHS_PROFILE:
                    var rhsProfile = (RHSProfile) partProfile;
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusOneAttributeKey, rhsProfile.InnerFilletRadius);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusTwoAttributeKey, rhsProfile.OuterFilletRadius);
                    struwalkerEntity.SetAttribute(ProfileThicknessAttributeKey, (Length)rhsProfile.Thickness);
                    break;
                case Profile.ShapeEnum.L_PROFILE:
                    var lProfile = (LProfile) partProfile;
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusOneAttributeKey, lProfile.FilletRadius);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusTwoAttributeKey, lProfile.EdgeRadius);
                    struwalkerEntity.SetAttribute(ProfileWebThicknessAttributeKey, (Length)lProfile.Thickness);
                    break;
                case Profile.ShapeEnum.T_PROFILE:
                    var tProfile = (TProfile) partProfile;
                    struwalkerEntity.SetAttribute(ProfileFlageSlopeAttributeKey, tProfile.FlangeSlope);
                    struwalkerEntity.SetAttribute(ProfileFlageThicknessOneAttributeKey, (Length)tProfile.FlangeThickness);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusOneAttributeKey, tProfile.FilletRadius);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusTwoAttributeKey, tProfile.FlangeEdgeRadius);
                    struwalkerEntity.SetAttribute(ProfileWebThicknessAttributeKey, (Length)tProfile.WebThickness);
                    break;
                case Profile.ShapeEnum.U_PROFILE:
                    var uProfile = (UProfile) partProfile;
                    struwalkerEntity.SetAttribute(ProfileFlageSlopeAttributeKey, uProfile.FlangeSlope);
                    struwalkerEntity.SetAttribute(ProfileFlageThicknessOneAttributeKey, (Length)uProfile.FlangeThickness);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusOneAttributeKey, uProfile.FilletRadius);
                    struwalkerEntity.SetAttribute(ProfileRoundingRadiusTwoAttributeKey, uProfile.EdgeRadius);
                    struwalkerEntity.SetAttribute(ProfileWebThicknessAttributeKey, (Length)uProfile.WebThickness);
                    break;
                // Other shapes add no profile attributes.
                default:
                    break;
            }

        }

        /// <summary>
        /// Sums hole area and volume over all bolt groups on the part, each group's single-hole
        /// values multiplied by its hole count.
        /// </summary>
        private void CalculateHoleAreaVolumes(Model teklaModel, ModelPart teklaPart, out double totalArea, out double totalVolume)
        {
            totalArea = 0.0;
            totalVolume = 0.0;

            // The helpers called below switch the work plane, so the plane is captured here and
            // restored at the end.
            TransformationPlane oldWorkPlane = teklaModel.GetWorkPlaneHandler().GetCurrentTransformationPlane();
            
            double holeArea = 0.0;
            double holeVolume = 0.0;

            var boltGroups = teklaPart.GetBolts();

            foreach (BoltGroup bolt in boltGroups)
            {
                holeArea = 0.0;
                holeVolume = 0.0;
                // The hole count depends on the profile category; a bolt through both flanges
                // counts twice.
                int numHoles = NumberOfBoltHoles(teklaModel, teklaPart, bolt);

                
                // Single-hole area and volume come from the hole diameter and the depth through
                // the part.
                CalculateSingleHoleAreaVolume(teklaModel, bolt, teklaPart, out holeArea, out holeVolume);
                totalArea += holeArea * numHoles;
                totalVolume += holeVolume * numHoles;
            }
            // Restoring last keeps later model queries in the plane the caller had.
            teklaModel.GetWorkPlaneHandler().SetCurrentTransformationPlane(oldWorkPlane);
        }

        /// <summary>
        /// Chooses a hole-counting rule from the PROFILE_TYPE report property.
        /// </summary>
        private int NumberOfBoltHoles(Model teklaModel, Tekla.Structures.Model.Part teklaPart, BoltGroup bolt)
        {                        
            int numberOfHoles = 0;
            string profileType = string.Empty;
            teklaPart.GetReportProperty("PROFILE_TYPE", ref profileType);

            // Plates use the bolt position count; flanged profiles may double it; special profiles
            // count wall crossings.
            switch (IdentifyPartType(profileType))
            {
                case ProfileTypes.Plate:
                    numberOfHoles = bolt.BoltPositions.Count;
                    break;
                case ProfileTypes.ProfileWithWebAndFlanges:
                    numberOfHoles = CalculateHoleCountForProfileWithFlanges(teklaPart, bolt);
                    break;
                case ProfileTypes.SpecialProfiles:
                    numberOfHoles = CalculateHoleCountForSpecialProfiles(teklaModel, teklaPart, bolt);
                    break;
                default:
                    numberOfHoles = bolt.BoltPositions.Count;
                    break;
            }
            return numberOfHoles;
        }

        /// <summary>
        /// Only the exact strings listed are matched; any other type, including an empty string, is
        /// treated as special.
        /// </summary>
        private static ProfileTypes IdentifyPartType(string profileType)
        {
            string[] profileTypeWithFlanges = new string[] { "I", "T", "U" };

            // "I", "T" and "U" profiles have webs and flanges.
            if (profileTypeWithFlanges.Contains(profileType))
            {
                return ProfileTypes.ProfileWithWebAndFlanges;
            }
            // "B" and "L" profiles are handled like plates.
            if (profileType == "B" || profileType == "L")
            {
                return ProfileTypes.Plate;
            }
            return ProfileTypes.SpecialProfiles;
        }

        /// <summary>
        /// Returns twice the bolt position count when the bolt's cut segment reaches both flange
        /// planes of the profile, otherwise the plain count.
        /// </summary>
        private static int CalculateHoleCountForProfileWithFlanges(ModelPart teklaModelPart, BoltGroup bolt)
        {
            TeklaGeometry.CoordinateSystem boltGroupCoordinateSystem = bolt.GetCoordinateSystem();
            TeklaGeometry.CoordinateSystem partCoordinateSystem = teklaModelPart.GetCoordinateSystem();
            // The bolt segment extends half the cut length on each side of the bolt group origin.
            double lineSegmentPoint = bolt.CutLength / 2.0;

            double halfHeight = 0.0;
            teklaModelPart.GetReportProperty("HEIGHT", ref halfHeight);
            // Half the profile height locates the flange centre lines from the profile's centre.
            halfHeight = halfHeight / 2.0;

            double partPlateThickness = 0.0;
            teklaModelPart.GetReportProperty("PROFILE.FLANGE_THICKNESS", ref partPlateThickness);
            // Falls back to plate thickness when the profile reports no flange thickness.
            if (partPlateThickness == 0.0)
            {
                teklaModelPart.GetReportProperty("PROFILE.PLATE_THICKNESS", ref partPlateThickness);
            }

            // The cross product of the bolt group X and Y axes is the bolt axis.
            TeklaGeometry.Vector crossProduct = TeklaGeometry.Vector.Cross(boltGroupCoordinateSystem.AxisX, boltGroupCoordinateSystem.AxisY);
            TeklaGeometry.Line line1 = new TeklaGeometry.Line(boltGroupCoordinateSystem.Origin, boltGroupCoordinateSystem.Origin + crossProduct);
            TeklaGeometry.Point p2l = TeklaGeometry.Projection.PointToLine(partCoordinateSystem.Origin, line1);
            // The direction from the bolt origin to the part origin's projection on the bolt axis
            // orients the segment toward the part centre.
            TeklaGeometry.Vector vector = new TeklaGeometry.Line(boltGroupCoordinateSystem.Origin, p2l).Direction;
            vector.Normalize();
            // The bolt segment spans cutLength/2 on each side of the bolt origin along that
            // direction.
            Point p1 = new Point(boltGroupCoordinateSystem.Origin) + lineSegmentPoint * vector;
            Point p2 = new Point(boltGroupCoordinateSystem.Origin) - lineSegmentPoint * vector;
            TeklaGeometry.LineSegment lineSegBoltGroup = new TeklaGeometry.LineSegment(p1, p2);

            // Each test point is half the height minus one flange thickness from the part's
            // projected centre; height 300 and flange 10 put them 140 from the centre.
            double plateDistanceFromLineSegment = halfHeight - partPlateThickness;
            Point topPoint = new Point(p2l) + plateDistanceFromLineSegment * vector;
            Point bottomPoint = new Point(p2l) - plateDistanceFromLineSegment * vector;

            // A distance of exactly 0 means the point lies on the bolt segment.
            double distTopPoint = TeklaGeometry.Distance.PointToLineSegment(topPoint, lineSegBoltGroup);
            double distBottomPoint = TeklaGeometry.Distance.PointToLineSegment(bottomPoint, lineSegBoltGroup);

            // Both flange points must lie on the segment for the bolt to count as passing through
            // top and bottom.
            bool isTopBottom = distTopPoint == 0 && distBottomPoint == 0;

            if (!isTopBottom)
            {
                return bolt.BoltPositions.Count;
            }
            return bolt.BoltPositions.Count * 2;
        }

        /// <summary>
        /// Counts how often bolt segments cross the part's material, one hole per entry and exit
        /// pair, working in the bolt group's coordinate system.
        /// </summary>
        private static int CalculateHoleCountForSpecialProfiles(Model teklaModel, ModelPart teklaModelPart, BoltGroup bolt)
        {
            List<double> boltLengths = new List<double>();
            var oldWorkingPlane = teklaModel.GetWorkPlaneHandler().GetCurrentTransformationPlane();
            // In the bolt frame the Z axis is the bolt axis, which the length vector below depends
            // on.
            teklaModel.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(bolt.GetCoordinateSystem()));

            teklaModelPart.Select();
            Solid solid = teklaModelPart.GetSolid();
            bolt.Select();
            
            // Each bolt position gets a segment of cut length centred on it along local Z.
            TeklaGeometry.Vector lengthVector = new TeklaGeometry.Vector(0.0, 0.0, bolt.CutLength);
            foreach (Point location in bolt.BoltPositions)
            {
                Point startLine = location - 0.5 * lengthVector;
                Point endLine = location + 0.5 * lengthVector;
                // Intersection points come back as entry and exit pairs; a tube crossed through
                // both walls gives 4 points, 2 holes.
                ArrayList intersectPoints = solid.Intersect(startLine, endLine);

                // An odd count ends the loop, so later positions are not counted.
                if (intersectPoints.Count % 2 != 0)
                {
                    break;
                }
                // Each pair of points is one crossing through a wall of the part.
                for (int inds = 0; inds < intersectPoints.Count; inds += 2)
                {
                    boltLengths.Add(TeklaGeometry.Distance.PointToPoint((Point)intersectPoints[inds], (Point)intersectPoints[inds + 1]));
                }
            }

            // Restores the caller's plane before returning the crossing count.
            teklaModel.GetWorkPlaneHandler().SetCurrentTransformationPlane(oldWorkingPlane);
            return boltLengths.Count;
        }

        /// <summary>
        /// Computes one hole's area and volume; when the part has a slot in this bolt group,
        /// SlottedBoltAreaVolume replaces both values.
        /// </summary>
        private void CalculateSingleHoleAreaVolume(Model teklaModel, BoltGroup bolt, ModelPart teklaPart, out double area, out double volume)
        {

            // Parts with slots are found first, because their area formula differs.
            Dictionary<Identifier, int> slottedPartIdentifiers = GetPartsThatHaveSlots(bolt);
            double boltGroupDiameter = 0.0;
            bolt.GetReportProperty("HOLE.DIAMETER", ref boltGroupDiameter);

            double holeHeight = GetHoleHeight(teklaModel, teklaPart, bolt);
            // The squared radius is rounded before use; diameter 22 gives 121.
            double roundedRadiusSquared = Math.Round(Math.Pow(boltGroupDiameter / 2, 2.0));
            area = Math.PI * roundedRadiusSquared;
            volume = area * holeHeight;
            // With diameter 22 and height 10, area is 2 × 380.1 − 69.1 × 10 ≈ 69.1 and volume ≈
            // 3801.
            area = area * 2.0 - Math.PI * boltGroupDiameter * holeHeight;

            // Slotted parts overwrite both out values.
            if (slottedPartIdentifiers.ContainsKey(teklaPart.Identifier))
            {
                SlottedBoltAreaVolume(bolt, slottedPartIdentifiers, teklaPart, holeHeight, boltGroupDiameter, out area, out volume);
            }
        }

        /// <summary>
        /// Hole depth is a web or flange thickness for flanged profiles and a measured crossing
        /// length for everything else, plates included.
        /// </summary>
        private double GetHoleHeight(Model teklaModel, ModelPart teklaPart, BoltGroup bolt)
        {
            double height = 0.0;
            string profileType = string.Empty;

            teklaPart.GetReportProperty("PROFILE_TYPE", ref profileType);

            // Plates have no case of their own and take the default branch.
            switch (IdentifyPartType(profileType))
            {
                case ProfileTypes.ProfileWithWebAndFlanges:
                    height = HoleHeightForWebAndFlangeProfiles(teklaModel, teklaPart, bolt);                    
                    break;

                case ProfileTypes.SpecialProfiles:
                default:                    
                    height = HoleHeightForSpecialShapedParts(teklaModel, teklaPart, bolt);                    
                    break;
            }

            return height;
        }

        /// <summary>
        /// Returns the first measured depth, or 0 when no crossing was found.
        /// </summary>
        private double HoleHeightForSpecialShapedParts(Model teklaModel, ModelPart teklaModelPart, BoltGroup bolt)
        {
            var boltHoleDepths = GetBoltHoleDepths(teklaModel, teklaModelPart, bolt);
            // GetBoltHoleDepths is a lazy iterator, so Any() and FirstOrDefault() each start it
            // again, setting the work plane and selecting the objects twice.
            return boltHoleDepths.Any() ? boltHoleDepths.FirstOrDefault() : 0.0;
        }

        /// <summary>
        /// Yields one depth per entry and exit pair along each bolt segment; the work plane change
        /// happens when enumeration starts and is not undone here.
        /// </summary>
        private IEnumerable<double> GetBoltHoleDepths(Model teklaModel, ModelPart teklaModelPart, BoltGroup bolt)
        {
            // The caller is responsible for restoring the plane, as CalculateHoleAreaVolumes does.
            teklaModel.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(bolt.GetCoordinateSystem()));

            teklaModelPart.Select();
            Solid solid = teklaModelPart.GetSolid();
            bolt.Select();

            TeklaGeometry.Vector lengthVector = new TeklaGeometry.Vector(0.0, 0.0, bolt.CutLength);
            foreach (Point location in bolt.BoltPositions)
            {
                Point startLine = location - 0.5 * lengthVector;
                Point endLine = location + 0.5 * lengthVector;
                ArrayList intersectPoints = solid.Intersect(startLine, endLine);

                // An odd intersection count ends the sequence at that position.
                if (intersectPoints.Count % 2 != 0)
                {
                    break;
                }
                for (int inds = 0; inds < intersectPoints.Count; inds += 2)
                {
                    yield return TeklaGeometry.Distance.PointToPoint((Point)intersectPoints[inds], (Point)intersectPoints[inds + 1]);
                }
            }
        }

        /// <summary>
        /// Returns the thickness of the plate the bolt passes through: the web thickness for web
        /// bolts and the flange thickness otherwise, with plate thickness as fallback in both
        /// cases.
        /// </summary>
        private double HoleHeightForWebAndFlangeProfiles(Model teklaModel, ModelPart teklaModelPart, BoltGroup bolt)
        {
            double planeDistance = 0.0;
            // GetBoltGroupLocation switches to part coordinates, so the current plane is kept and
            // restored right after.
            var workingPlane = teklaModel.GetWorkPlaneHandler().GetCurrentTransformationPlane();
            var boltGroupLocation = GetBoltGroupLocation(teklaModel, teklaModelPart, bolt);
            teklaModel.GetWorkPlaneHandler().SetCurrentTransformationPlane(workingPlane);

            // Any location other than web is treated as flange.
            switch (boltGroupLocation)
            {
                case BoltGroupLocation.BoltIsOnWeb:

                    teklaModelPart.GetReportProperty("PROFILE.WEB_THICKNESS", ref planeDistance);
                    if (planeDistance==0.0)
                        teklaModelPart.GetReportProperty("PROFILE.PLATE_THICKNESS", ref planeDistance);
                    break;

                case BoltGroupLocation.BoltIsOnFlange:
                default:
                    teklaModelPart.GetReportProperty("PROFILE.FLANGE_THICKNESS", ref planeDistance);
                    if (planeDistance == 0.0)
                        teklaModelPart.GetReportProperty("PROFILE.PLATE_THICKNESS", ref planeDistance);
                    break;
            }
            return planeDistance;
        }

        /// <summary>
        /// Switches the work plane to the part's system and classifies the bolt: an axis not
        /// parallel to the part's local XY plane means web, a parallel axis means flange.
        /// </summary>
        private BoltGroupLocation GetBoltGroupLocation(Model teklaModel, ModelPart teklaModelPart, BoltGroup bolt)
        {
            // The plane change is left in place; HoleHeightForWebAndFlangeProfiles restores it.
            teklaModel.GetWorkPlaneHandler().SetCurrentTransformationPlane(new TransformationPlane(teklaModelPart.GetCoordinateSystem()));
            if (bolt != null)
            {
                var boltCoordinates = bolt.GetCoordinateSystem();
                // The bolt axis is the cross product of the bolt group's X and Y axes.
                var crossProduct = boltCoordinates.AxisX.Cross(boltCoordinates.AxisY);
                TeklaGeometry.Line centerLine = new TeklaGeometry.Line(boltCoordinates.Origin, crossProduct);
                GeometricPlane zPlane = new GeometricPlane(new Point(0, 0, 0), new TeklaGeometry.Vector(0.0, 0.0, 1.0));

                // A bolt axis crossing the part's XY plane is taken as going through the web.
                if (!TeklaGeometry.Parallel.LineToPlane(centerLine, zPlane))
                {                                    
                    return BoltGroupLocation.BoltIsOnWeb;                                         
                }

                // A parallel axis with no positions is still classed as web.
                if (bolt.BoltPositions.Count <= 0)
                {
                    return BoltGroupLocation.BoltIsOnWeb;
                }

                if (bolt.BoltPositions[0] is Point)
                {
                    return BoltGroupLocation.BoltIsOnFlange;             
                }                    
            }

            // A null bolt and every other parallel case reach flange.
            return BoltGroupLocation.BoltIsOnFlange; 
        }

        /// <summary>
        /// Maps each slotted part of the bolt group to its index in the bolted order, only for the
        /// Hole1 to Hole5 flags set and only where that many parts exist.
        /// </summary>
        private Dictionary<Identifier, int> GetPartsThatHaveSlots(BoltGroup bolt)
        {
            Dictionary<Identifier, int> dictionaryIdentifierToSlotIndex = new Dictionary<Identifier, int>();
            // Slots are looked at when all five hole flags are set, when both slot dimensions are
            // positive, or when the hole type is slotted.
            if ((bolt.Hole1 && bolt.Hole2 && bolt.Hole3 && bolt.Hole4 && bolt.Hole5) || ((bolt.SlottedHoleX > 0.0 && bolt.SlottedHoleY > 0.0) || bolt.HoleType == BoltGroup.BoltHoleTypeEnum.HOLE_TYPE_SLOTTED))
            {
                List<ModelPart> boltedParts = PartsBoltedInOrder(bolt);
                // Index i is the i-th part along the bolt axis from PartsBoltedInOrder; the list
                // has no duplicates, so Add never sees a repeated identifier.
                if (bolt.Hole1 && boltedParts.Count > 0)
                {
                    dictionaryIdentifierToSlotIndex.Add(boltedParts[0].Identifier, 0);
                }
                if (bolt.Hole2 && boltedParts.Count > 1)
                {
                    dictionaryIdentifierToSlotIndex.Add(boltedParts[1].Identifier, 1);
                }
                if (bolt.Hole3 && boltedParts.Count > 2)
                {
                    dictionaryIdentifierToSlotIndex.Add(boltedParts[2].Identifier, 2);
                }
                if (bolt.Hole4 && boltedParts.Count > 3)
                {
                    dictionaryIdentifierToSlotIndex.Add(boltedParts[3].Identifier, 3);
                }
                if (bolt.Hole5 && boltedParts.Count > 4)
                {
                    dictionaryIdentifierToSlotIndex.Add(boltedParts[4].Identifier, 4);
                }
            }
            return dictionaryIdentifierToSlotIndex;
        }
        /// <summary>
        /// Returns the list of parts bolted with the bolt object based on the order of parts in the z axis of bolt group.
        /// </summary>
        public static List<ModelPart> PartsBoltedInOrder(BoltGroup bolts)
        {
            // An empty list comes back for a null bolt group, no positions, or a first position
            // that is not a Point.
            List<ModelPart> partsBolted = new List<ModelPart>();
            // Only the first bolt position is used to sort the parts.
            if (bolts != null && bolts.BoltPositions.Count > 0)
            {
                Point point = bolts.BoltPositions[0] as Point;
                if (point != null)
                {
                    TeklaGeometry.CoordinateSystem coordinateSystem = bolts.GetCoordinateSystem();
                    // The half cut length is taken along Y cross X, the reverse of X cross Y, so
                    // the segment orientation matches that sign.
                    TeklaGeometry.Vector lengthVector = 0.5 * bolts.CutLength * TeklaGeometry.Vector.Cross(coordinateSystem.AxisY, coordinateSystem.AxisX).GetNormal();
                    Point endPoint = point + lengthVector;
                    TeklaGeometry.LineSegment lineCutBolt = new TeklaGeometry.LineSegment(point - lengthVector, endPoint);

                    // Parts are collected once each by identifier: the part bolted to, the bolted
                    // part, then the other parts.
                    Dictionary<Identifier, ModelPart> dictionaryIdentifierToParts = new Dictionary<Identifier, ModelPart>();
                    if (bolts.PartToBoltTo != null)
                        dictionaryIdentifierToParts.Add(bolts.PartToBoltTo.Identifier, bolts.PartToBoltTo);
                    if (bolts.PartToBeBolted != null && !dictionaryIdentifierToParts.ContainsKey(bolts.PartToBeBolted.Identifier))
                        dictionaryIdentifierToParts.Add(bolts.PartToBeBolted.Identifier, bolts.PartToBeBolted);

                    // Null entries in the other-parts list are skipped.
                    ArrayList otherParts = bolts.GetOtherPartsToBolt();
                    foreach (ModelPart modelPart in otherParts)
                    {
                        if (modelPart != null && !dictionaryIdentifierToParts.ContainsKey(modelPart.Identifier))
                        {
                            dictionaryIdentifierToParts.Add(modelPart.Identifier, modelPart);
                        }
                    }

                    // Parts are keyed by signed distance along the bolt, so the sorted dictionary
                    // yields them from one end of the segment to the other.
                    SortedDictionary<double, ModelPart> sortedPartsAccordingDist = new SortedDictionary<double, ModelPart>();
                    foreach (ModelPart modelPart in dictionaryIdentifierToParts.Values)
                    {
                        ArrayList intersectionPoints = modelPart.GetSolid().Intersect(lineCutBolt);
                        // (n + 1) / 2 entry points are used, the even-indexed intersections; 4
                        // points give 2 entries.
                        int numberOfIntersections = (intersectionPoints.Count + 1) / 2;
                        for (int i = 0; i < numberOfIntersections; i++)
                        {
                            double dist = TeklaGeometry.Distance.PointToPoint((Point)intersectionPoints[2 * i], point);
                            TeklaGeometry.Vector vertVector = new TeklaGeometry.Vector((Point)intersectionPoints[2 * i] - point);
                            // Only a dot product of exactly -1 makes the distance negative.
                            if (TeklaGeometry.Vector.Dot(lengthVector.GetNormal(), vertVector.GetNormal()) == -1)
                            {
                                dist = -dist;
                            }
                            // When two entries share a distance, the first part added keeps it.
                            if (!sortedPartsAccordingDist.ContainsKey(dist))
                            {
                                sortedPartsAccordingDist.Add(dist, modelPart);
                            }
                        }
                    }
                    if (sortedPartsAccordingDist.Count >= 1)
                    {
                        // Distinct keeps the first occurrence of each part, so a part crossed
                        // twice is placed by its nearer entry point.
                        partsBolted = sortedPartsAccordingDist.Values.Distinct().ToList<ModelPart>();
                    }
                }
            }
            return partsBolted;
        }

        /// <summary>
        /// Returns the slot X and Y dimensions for this part, swapped where the rotate-slots
        /// setting applies to its index; returns false with 1 and 1 when the part has no slot.
        /// </summary>
        public bool GetSlotDimensions(BoltGroup bolt, Dictionary<Identifier, int> slottedPartIdentifiers, ModelPart teklaPart, out double dimensionX, out double dimensionY)
        {
            int boltIndex;
            // Precedence groups this as (both dims < 0.001) or oversized, so an oversized hole
            // never counts as slotted.
            if (!slottedPartIdentifiers.TryGetValue(teklaPart.Identifier, out boltIndex) ||
                (bolt.SlottedHoleX < 0.001 && bolt.SlottedHoleY < 0.001 || bolt.HoleType == BoltGroup.BoltHoleTypeEnum.HOLE_TYPE_OVERSIZED))
            {
                // The 1 and 1 fallback makes SlottedDirectionType choose SlotOnBothAxes if a
                // caller ignores the false result.
                dimensionX = 1;
                dimensionY = 1;
                return false;
            }

            dimensionX = bolt.SlottedHoleX;
            dimensionY = bolt.SlottedHoleY;

            // Parallel slots keep the dimensions as given for every part.
            if (bolt.RotateSlots == BoltGroup.BoltRotateSlotsEnum.ROTATE_SLOTS_PARALLEL)
            {
                return true;
            }
            else if ((boltIndex & 1) == 0)
            {
                // Even indexes (0, 2, 4) swap X and Y when rotation applies to even parts.
                if (bolt.RotateSlots == BoltGroup.BoltRotateSlotsEnum.ROTATE_SLOTS_EVEN)
                {
                    dimensionX = bolt.SlottedHoleY;
                    dimensionY = bolt.SlottedHoleX;
                }
            }
            else
            {
                // Odd indexes swap when rotation applies to odd parts; with X 20 and Y 0, index 1
                // gets X 0 and Y 20.
                if (bolt.RotateSlots == BoltGroup.BoltRotateSlotsEnum.ROTATE_SLOTS_ODD)
                {
                    dimensionX = bolt.SlottedHoleY;
                    dimensionY = bolt.SlottedHoleX;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes area and volume for a slotted hole from the base round hole plus the slot
        /// length along X, Y or both.
        /// </summary>
        private void SlottedBoltAreaVolume(BoltGroup bolt, Dictionary<Identifier, int> slottedPartIdentifiers, ModelPart teklaPart, double holeHeight, double boltGroupDiameter, out double area, out double volume)
        {
            // Starts from the round cross-section with the same rounded squared radius as
            // CalculateSingleHoleAreaVolume.
            area = Math.PI * Math.Round(Math.Pow(boltGroupDiameter / 2, 2.0));
            double dimensionX = 0;
            double dimensionY = 0;
            // The false result is not checked; the 1 and 1 fallback then goes to the both-axes
            // case.
            GetSlotDimensions(bolt, slottedPartIdentifiers, teklaPart, out dimensionX, out dimensionY);
            switch (SlottedDirectionType(dimensionX, dimensionY))
            {
                // Both axes uses the outer rectangle reduced by a constant times the rounded
                // squared radius, and the slot diagonal for the side length.
                case SlotDirection.SlotOnBothAxes:
                    double roundedRadiusSquared = Math.Round(Math.Pow(boltGroupDiameter / 2, 2.0));
                    double outerWidth = dimensionX + boltGroupDiameter;
                    double outerHeight = dimensionY + boltGroupDiameter;
                    area = outerWidth * outerHeight - 0.858407346410207 * roundedRadiusSquared;
                    volume = area * holeHeight;
                    double slotDiagonal = Math.Sqrt(dimensionX * dimensionX + dimensionY * dimensionY);
                    // Side length is the hole circumference plus twice the slot diagonal,
                    // multiplied by the hole height.
                    area = area * 2.0 - (Math.PI * boltGroupDiameter + slotDiagonal * 2.0) * holeHeight;
                    return;

                // The only value left for default is SlotOnXAxis: diameter 22, X 20 and height 10
                // give cross-section 820.1, volume 8201 and area ≈ 549.1.
                default:
                    area += dimensionX * boltGroupDiameter;
                    volume = area * holeHeight;
                    area = area * 2.0 - ((Math.PI * boltGroupDiameter) + (dimensionX * 2.0)) * holeHeight;
                    return;

                // Same formula as the X case, using the Y dimension.
                case SlotDirection.SlotOnYAxis:
                    area += dimensionY * boltGroupDiameter;
                    volume = area * holeHeight;
                    area = area * 2.0 - ((Math.PI * boltGroupDiameter) + (dimensionY * 2.0)) * holeHeight;
                    return;
            }
        }

        /// <summary>
        /// Classifies by exact zero tests; a value such as 0.0001 counts as a slot.
        /// </summary>
        private SlotDirection SlottedDirectionType(double slotDimensionX, double slotDimensionY)
        {
            // Only X non-zero means a slot along X.
            if (slotDimensionX != 0.0 && slotDimensionY == 0.0)
            {
                return SlotDirection.SlotOnXAxis;
            }
            if (slotDimensionY != 0.0 && slotDimensionX == 0.0)
            {
                return SlotDirection.SlotOnYAxis;
            }
            return SlotDirection.SlotOnBothAxes;
        }


        /// <summary>
        /// Returns the class colour for a Tekla class string, falling back to ClassZeroColour for
        /// empty, zero, unparsable or unmapped classes.
        /// </summary>
        private Color GetClassColour(string classString)
        {
            try
            {
                if (string.IsNullOrEmpty(classString))
                {
                    return ClassZeroColour;
                }

                // Invariant parsing accepts only integer text, so "1A" or "2.5" throws and ends in
                // the catch.
                var classCode = int.Parse(classString, System.Globalization.CultureInfo.InvariantCulture);
                if (classCode == 0)
                {
                    return ClassZeroColour;
                }
                // A negative class leaves a negative remainder, which has no key and throws into
                // the catch.
                var colourCode = classCode % BIMReviewExport.NumberOfClasses;
                
                return ClassColours[colourCode];
            }
            catch
            {
                // Every failure path returns the class-zero colour instead of throwing.
                return ClassZeroColour;
            }

        }
        /// <summary>
        /// Picks ".dwg" or ".pdf" from the counts found recursively under the folder; ties go to
        /// ".dwg", and an empty folder gives ".pdf".
        /// </summary>
        private string GetCommonDrawingFileExtension(string drawingDirectory)
        {
            List<string> drawingFiles = GetMultipleFiles(drawingDirectory, "*.dwg|*.pdf").ToList();

            // EndsWith is case-sensitive here, so ".DWG" files are not counted.
            int numberOfDWGs = drawingFiles.Where(file => file.EndsWith(".dwg")).Count();
            int numberOfPDFs = drawingFiles.Where(file => file.EndsWith(".pdf")).Count();

            if (numberOfDWGs == 0)
            {
                return ".pdf";
            }
            if (numberOfPDFs == 0)
            {
                return ".dwg";
            }

            // With three of each the result is ".dwg".
            if (numberOfPDFs <= numberOfDWGs)
            {
                return ".dwg";
            }
            return ".pdf";
        }

        /// <summary>
        /// Returns one path per distinct file name without extension, searched recursively for each
        /// '|'-separated pattern; patterns earlier in the list win when names collide.
        /// </summary>
        private List<string> GetMultipleFiles(string drawingDirectory, string filters)
        {
            // One list per pattern, in the same order as the filter string.
            List<string>[] listOfFiles = new List<string>[filters.Split('|').Count()];
            var drawingTypes = filters.Split('|');
            
            for (int i = 0; i < drawingTypes.Length; i++)
            {
                listOfFiles[i] = drawingTypes[i].SelectMany(filter => Directory.GetFiles(drawingDirectory, drawingTypes[i], SearchOption.AllDirectories)).ToList();
            }

            // Keyed by name without extension, so "A1.pdf" and "A1.dwg" give one entry; with
            // AttachDrawings' mask the PDF is kept.
            var distinctDrawingFiles = new Dictionary<string, string>();

            for (int i = 0; i < listOfFiles.Length; i++)
            {
                for (int j = 0; j < listOfFiles[i].Count; j++)
                {
                    for (int k = 0; k < listOfFiles[i][j].Count(); k++)
                    {
                        // Files with the same name in different subfolders also collapse to the
                        // first found.
                        var key = Path.GetFileNameWithoutExtension(listOfFiles[i][j]);
                        if (!distinctDrawingFiles.ContainsKey(key))
                        {
                            distinctDrawingFiles.Add(key, listOfFiles[i][j]);
                        }
                    }
                }
            }

            return distinctDrawingFiles.Values.ToList();
            
        }
        
        /// <summary>
        /// Fills a plot-file-name template whose %TOKEN% fields name drawing properties, then
        /// removes every leftover percent sign.
        /// </summary>
        private string GetDrawingPlotFileName(string plotFileNameTemplate, Hashtable templatePartValues)
        {
            // "%NAME.%-%REV%" splits into "NAME.", "-" and "REV"; pieces with no mapping stay as
            // text.
            var templateTokens = plotFileNameTemplate.Split(new char[] { '%' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            foreach (var token in templateTokens)
            {
                var baseToken = token;
                // A trailing ".-" or "." is a delimiter option on the name token and is stripped
                // before lookup; a "?" starts the replacement text of a revision token.
                if(baseToken.EndsWith(".-"))
                {
                    baseToken = baseToken.Replace(".-", string.Empty);
                }
                
                else if(baseToken.EndsWith("."))
                {
                    baseToken = baseToken.Replace(".", string.Empty);
                }
                else if(baseToken.Contains("?"))
                {
                    baseToken = baseToken.Substring(0, baseToken.IndexOf('?'));
                }
                
                // The NameValueCollection indexer gives null for unknown tokens, which the
                // whitespace test below skips.
                var reportKey = TemplateNameReportKeyMap[baseToken];
                if (!string.IsNullOrWhiteSpace(reportKey) && templatePartValues.ContainsKey(reportKey))
                {
                    switch (reportKey)
                    {
                        case "DRAWING.NAME_BASE":
                            var drawingName = string.Empty;
                            var actualName = templatePartValues[reportKey].ToString();
                            // The delimiter is what remains of the token after removing the name
                            // keyword, such as ".-" or ".".
                            var delimiter = token.Replace("DRAWING_NAME", string.Empty).Replace("NAME", string.Empty);
                            if (!string.IsNullOrWhiteSpace(actualName))
                            {
                                if (delimiter == ".-")
                                {
                                    // The first and last characters of the name are dropped;
                                    // "(A.12)" becomes "A-12" here, "A12" for ".", and "A_12"
                                    // otherwise.
                                    drawingName = actualName.Substring(1, actualName.Length - 2).Replace('.', '-');
                                }

                                else if (delimiter == ".")
                                {
                                    drawingName = actualName.Substring(1, actualName.Length - 2).Replace(".", string.Empty);
                                }
                                else
                                {
                                    drawingName = actualName.Substring(1, actualName.Length - 2).Replace('.', '_');
                                }
                            }
                            // Replaces the whole %token% with the built name, or with an empty
                            // string when the name is blank.
                            plotFileNameTemplate = plotFileNameTemplate.Replace('%' + token + '%', drawingName);
                            break;
                        case "DRAWING.REVISION.NUMBER":

                            // With "?", revision 0 gives nothing and any other revision gives the
                            // text after the "?"; "REV?R" yields "R" for revision 2.
                            if (token.Contains("?"))
                            {
                                var questionmarkIndex = token.IndexOf('?');
                                var numberToReplace = token.Substring(questionmarkIndex + 1);
                                var drawingNumber = templatePartValues[reportKey];
                                // The revision value must be a boxed int, since the cast throws
                                // for other types.
                                if ((int)drawingNumber == 0)
                                {
                                    plotFileNameTemplate = plotFileNameTemplate.Replace('%' + token + '%', string.Empty);
                                }
                                else
                                {
                                    plotFileNameTemplate = plotFileNameTemplate.Replace('%' + token + '%', numberToReplace);
                                }
                            }
                            else
                            {
                                var drawingNumber = templatePartValues[reportKey];
                                // Without "?", a positive revision is written as its number and 0
                                // or less is removed.
                                if ((int)drawingNumber > 0)
                                {
                                    var stringToReplace = drawingNumber.ToString();
                                    plotFileNameTemplate = plotFileNameTemplate.Replace('%' + token + '%', stringToReplace);
                                }
                                else
                                {
                                    plotFileNameTemplate = plotFileNameTemplate.Replace('%' + token + '%', string.Empty);
                                }
                            }

                            break;

                        case "DRAWING.REVISION.MARK":
                        case "DRAWING.TITLE":      
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_1":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_2":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_3":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_4":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_5":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_6":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_7":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_8":
                        case "DRAWING.USERDEFINED.DRAWING_USERFIELD_9":

                            // These keys are inserted as their string values unchanged.
                            var valueToReplace = templatePartValues[reportKey].ToString();
                            plotFileNameTemplate = plotFileNameTemplate.Replace('%' + token + '%', valueToReplace);
                            break;

                        default: break;
                    }
                }
                
                else if(!string.IsNullOrWhiteSpace(token) &&TemplateNameReportKeyMap.Get(token) != null)
                {
                    plotFileNameTemplate = plotFileNameTemplate.Replace('%' + token + '%', string.Empty);
                }
            }
            // Any percent signs left, including around unmapped pieces, are removed, so
            // "%NAME.%-%REV%" with name "(A.12)" and revision 2 becomes "A12-2".
            plotFileNameTemplate = plotFileNameTemplate.Replace("%", string.Empty);
            return plotFileNameTemplate;
        }
        
        /// <summary>
        /// The drawing report keys that GetDrawingPlotFileName can substitute.
        /// </summary>
        private readonly ArrayList DrawingTemplateNames = new ArrayList
        {
           "DRAWING.NAME_BASE",
           "DRAWING.REVISION.NUMBER",
           "DRAWING.REVISION.MARK",
           "DRAWING.TITLE",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_1",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_2",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_3",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_4",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_5",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_6",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_7",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_8",
           "DRAWING.USERDEFINED.DRAWING_USERFIELD_9"
           
        };

        /// <summary>
        /// Template token to report key; several tokens share a key, and lookups are by exact token
        /// text.
        /// </summary>
        private readonly NameValueCollection TemplateNameReportKeyMap = new NameValueCollection()
        {
          { "NAME","DRAWING.NAME_BASE" },
          { "DRAWING_NAME","DRAWING.NAME_BASE" },
          { "REVISION","DRAWING.REVISION.NUMBER" },
          { "DRAWING_REVISION","DRAWING.REVISION.NUMBER" },
          { "REV","DRAWING.REVISION.NUMBER" },
          { "REV_MARK","DRAWING.REVISION.MARK" },
          { "REVISION_MARK","DRAWING.REVISION.MARK" },
          { "DRAWING_REVISION_MARK","DRAWING.REVISION.MARK" },
          { "TITLE","DRAWING.TITLE" },
          { "DRAWING_TITLE","DRAWING.TITLE" },
          { "UDA:DRAWING_USERFIELD_1","DRAWING.USERDEFINED.DRAWING_USERFIELD_1" },
          { "UDA:DRAWING_USERFIELD_2","DRAWING.USERDEFINED.DRAWING_USERFIELD_2" },
          { "UDA:DRAWING_USERFIELD_3","DRAWING.USERDEFINED.DRAWING_USERFIELD_3" },
          { "UDA:DRAWING_USERFIELD_4","DRAWING.USERDEFINED.DRAWING_USERFIELD_4" },
          { "UDA:DRAWING_USERFIELD_5","DRAWING.USERDEFINED.DRAWING_USERFIELD_5" },
          { "UDA:DRAWING_USERFIELD_6","DRAWING.USERDEFINED.DRAWING_USERFIELD_6" },
          { "UDA:DRAWING_USERFIELD_7","DRAWING.USERDEFINED.DRAWING_USERFIELD_7" },
          { "UDA:DRAWING_USERFIELD_8","DRAWING.USERDEFINED.DRAWING_USERFIELD_8" },
          { "UDA:DRAWING_USERFIELD_9","DRAWING.USERDEFINED.DRAWING_USERFIELD_9" }
        };
       
        /// <summary>
        /// Links drawing files to entities and assemblies by splitting each file name into pieces
        /// and matching the pieces against position codes.
        /// </summary>
        private void AttachDrawings(Model teklaModel, StruWalkerModel struwalkerModel, bool selectedObjectsOnly, string drawingFolderPath)
        {
            // An empty folder path falls back to the model folder.
            if (string.IsNullOrEmpty(drawingFolderPath))
            {
                drawingFolderPath = teklaModel.GetInfo().ModelPath;
            }
            if (Directory.Exists(drawingFolderPath))
            {
                // Pattern order gives PDF priority over DWG and DXF when files share a name.
                var drawingMask = "*.pdf|*.dwg|*.dxf";
                var drawingList = GetMultipleFiles(drawingFolderPath, drawingMask);
                if (drawingList.Count() > 0)
                {
                    foreach (string filePath in drawingList)
                    {
                        Action<Entity> setEntityDrawing = null;
                        Action<AC.Applications.StruWalker.Controls.Assembly> setAssemblyDrawing = null;
                        var fileName = Path.GetFileNameWithoutExtension(filePath);
                        // Spaces are removed and the name is split at '-' and '_', so "A12-B3.pdf"
                        // gives "A12" and "B3", each tried separately.
                        var splitName = fileName.Replace(" ", string.Empty).Split(new char[] { '-', '_' }, StringSplitOptions.RemoveEmptyEntries);
                        {
                            foreach (string partCode in splitName)
                            {
                                // Entity positions are checked first; a piece that also names an
                                // assembly position updates only the entities.
                                if (PositionEntityMap.ContainsKey(partCode))
                                {
                                    // The file is registered with the drawings container for every
                                    // matching piece.
                                    struwalkerModel.DrawingsContainer.GetOrAddDXFFile(filePath);
                                    var entities = PositionEntityMap[partCode];
                                    if (setEntityDrawing == null)
                                    {
                                        // The lambda is built once per file and captures its path;
                                        // the attribute stores the file name with extension.
                                        setEntityDrawing = (Entity entity) => { entity.Body.SetAttribute<string>(DrawingAttributeKey, Path.GetFileName(filePath)); };
                                    }
                                    entities.ForEach(setEntityDrawing);
                                }
                                else if (PositionAssemblyMap.ContainsKey(partCode))
                                {
                                    // Assembly matches store the drawing name on the assembly
                                    // itself instead of on a body.
                                    struwalkerModel.DrawingsContainer.GetOrAddDXFFile(filePath);
                                    var assemblies = PositionAssemblyMap[partCode];
                                    if (setAssemblyDrawing == null)
                                    {
                                        setAssemblyDrawing = (AC.Applications.StruWalker.Controls.Assembly assembly) => { assembly.SetAttribute<string>(DrawingAttributeKey, Path.GetFileName(filePath)); };
                                    }
                                    assemblies.ForEach(setAssemblyDrawing);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attaches NC files to entities by matching file names against positions; an empty folder
        /// path makes the files get generated into a temporary folder that is deleted afterwards.
        /// </summary>
        private void CreateAndAttachCamFiles(Model teklaModel, StruWalkerModel struwalkerModel, bool selectedObjectsOnly, string camfolderPath)
        {
            string newCamFileLocation = string.Empty;
            DirectoryInfo camFileDirectory = null;
            // Only an empty string triggers generation; a non-empty path is read as an existing or
            // new output folder.
            if (camfolderPath != null && camfolderPath == string.Empty)
            {
                // The temporary folder is a fixed DSTV subfolder of the system temp path.
                newCamFileLocation = Path.Combine(Path.GetTempPath(), "DSTV\\");
                camFileDirectory = Directory.CreateDirectory(newCamFileLocation);

                if (selectedObjectsOnly)
                {
                    // Both named NC settings write into the same folder, for the selection or for
                    // the whole model.
                    Operation.CreateNCFilesFromSelected("DSTV for profiles", newCamFileLocation);
                    Operation.CreateNCFilesFromSelected("DSTV for plates", newCamFileLocation);
                }
                else
                {
                    Operation.CreateNCFilesFromAll("DSTV for profiles", newCamFileLocation);
                    Operation.CreateNCFilesFromAll("DSTV for plates", newCamFileLocation);
                }
            }

            else if(camfolderPath != null)
            {
                newCamFileLocation = camfolderPath;
                // CreateDirectory does nothing when the folder exists and makes it when it does
                // not.
                camFileDirectory = Directory.CreateDirectory(newCamFileLocation);
            }

            // "*.nc*" matches extensions that start with .nc, searched through all subfolders.
            foreach (FileInfo currentFile in camFileDirectory.GetFiles("*.nc*",SearchOption.AllDirectories))
            {
                // The file name without extension must equal a position code exactly to match.
                var filePartID = Path.GetFileNameWithoutExtension(currentFile.FullName);
                if (PositionEntityMap.ContainsKey(filePartID))
                {
                    var camFileName = Path.GetFileName(currentFile.FullName);
                    foreach (var entity in PositionEntityMap[filePartID])
                    {
                        entity.Body.SetAttribute(CamFileAttributeKey, camFileName);
                        struwalkerModel.CamFileContainer.AddCamFile(Path.GetDirectoryName(currentFile.FullName), camFileName);
                    }
                }
            }
            // The temporary folder and everything in it are removed only in the generated case.
            if (camfolderPath != null && camfolderPath == string.Empty)
                camFileDirectory.Delete(true);
        }

        /// <summary>
        /// Reads TLMPCfg.xml in the model folder and builds a path from its DirOutputDSTV and
        /// FilenameGUIDXML settings; returns null when the file or its appSettings element is
        /// missing.
        /// </summary>
        private string GetTlmpGuidXmlFileName(Model teklaModel)
        {
            string tlmpCfgFilePath = Path.Combine(teklaModel.GetInfo().ModelPath, "TLMPCfg.xml");
            if (File.Exists(tlmpCfgFilePath))
            {
                string outputGuidXmlPath = string.Empty;
                string outputGuidXmlFileName = string.Empty;

                XElement xmlFile;
                // DTD processing is prohibited and no resolver is set, so the file cannot pull in
                // external content.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(tlmpCfgFilePath, readerSettings))
                {
                    xmlFile = XElement.Load(reader);
                }
                if (xmlFile != null)
                {
                    var appSettings = xmlFile.Element("appSettings");
                    if (appSettings != null)
                    {
                        // When a key appears more than once, the last value wins.
                        foreach (var addNode in appSettings.Elements("add"))
                        {
                            if (addNode.Attribute("key") != null && addNode.Attribute("key").Value == "DirOutputDSTV")
                            {
                                outputGuidXmlPath = addNode.Attribute("value").Value;
                            }
                            else if (addNode.Attribute("key") != null && addNode.Attribute("key").Value == "FilenameGUIDXML")
                            {
                                outputGuidXmlFileName = addNode.Attribute("value").Value;
                            }
                        }
                        // Missing keys leave empty strings, giving the model folder itself; an
                        // absolute DirOutputDSTV replaces the model folder because Path.Combine
                        // drops earlier parts before a rooted one.
                        return Path.Combine(teklaModel.GetInfo().ModelPath, Path.Combine(outputGuidXmlPath, outputGuidXmlFileName));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one Gantt chart per scenario from the grouped tasks, scaling planned work hours
        /// by the working-day length taken from the non-working-days file; nothing is built when
        /// that file is missing.
        /// </summary>
        private void CreateGanttCharts(Model teklaModel, StruWalkerModel struwalkerModel)
        {
            var nonWorkingDays = ReadNonWorkingDaysFile(teklaModel);
            if (nonWorkingDays == null)
            {
                // no non-working days file, cancel gantt output
                return;
            }
            // Takes the time list of the first entry flagged as working; First() throws
            // InvalidOperationException when no entry has that flag.
            var workingDays = nonWorkingDays.Where(workingDay => workingDay.Value.First).Select(workingDay => workingDay.Value.Second).First();
            // Indexes 0 to 3 are read as two start and end pairs, so the list needs at least four
            // times; 08:00-12:00 and 13:00-17:00 give 4 + 4 = 8 hours.
            double firstWorkingTimeLengthInHours = (workingDays[1]).Subtract(workingDays[0]).TotalHours;
            double secondWorkingTimeLengthInHours = (workingDays[3]).Subtract(workingDays[2]).TotalHours;

            // The static field keeps this length for the child tasks processed below.
            HoursInWorkingDay = firstWorkingTimeLengthInHours + secondWorkingTimeLengthInHours;
            HierarchicObject teklaScenario = null;

            foreach (var teklaScenarioTasks in TeklaScenarioTaskMap)
            {
                var ganttDataSet = new System.Data.DataSet();
                InitialiseGanttDataSet(ref ganttDataSet);
                var entityIDMap = new Dictionary<object, List<Entity>>();
                // Scenarios that cannot be selected by ID are skipped.
                teklaScenario = (HierarchicObject)teklaModel.SelectModelObject(new Identifier(teklaScenarioTasks.Key));

                if (teklaScenario != null)
                {
                    AttributeDefinition plannedAttribute;
                    // The attribute name is the scenario name plus the planned caption, and its
                    // key is that name prefixed with "EUA".
                    plannedAttribute = struwalkerModel.AddUserAttributeDefinition(teklaScenario.Name + " - " + BIMReviewStrings.PlannedCaption, typeof(string));
                    // ProcessTaskChildren sets "EUA" plus this name on entities, which matches
                    // this key.
                    plannedAttribute.Key = "EUA" + plannedAttribute.Name;

                    
                    Guid projectID = Guid.NewGuid();
                    // The project starts at the earliest planned start among the scenario's tasks.
                    DateTime projectStart = teklaScenarioTasks.Value.Select(task => task.PlannedStartDate).Min();

                    
                    foreach (Task rootTask in teklaScenarioTasks.Value)
                    {
                        // Only tasks with no fathers start a tree here; child tasks are reached
                        // through recursion.
                        if (rootTask.GetFathers().GetSize() == 0)
                        {
                            var rootTaskID = Guid.NewGuid();
                            var rootCompleteness = rootTask.Completeness;
                            double duration = 0.0;
                            TimeSpan timeSpan = new TimeSpan();
                            
                            // Planned
                            if (rootTask.GetUserProperty("PLAN_WORK", ref duration))
                            {
                                // PLAN_WORK is in hours and becomes days through the working-day
                                // length; 16 hours over an 8-hour day give 2 days.
                                timeSpan = TimeSpan.FromDays(duration / HoursInWorkingDay);
                            }
                            else
                            {
                                // Without PLAN_WORK the calendar span between planned start and
                                // end is used.
                                timeSpan = rootTask.PlannedEndDate.Subtract(rootTask.PlannedStartDate);
                            }

                            // Values follow the Tasks column order: ID, project key, name, notes,
                            // start, duration, parent (null for roots), percent, constraint "6",
                            // constraint date, deadline, milestone (the Critical flag) and tag.
                            ganttDataSet.Tables["Tasks"].Rows.Add(rootTaskID,
                            plannedAttribute.Name,
                            rootTask.Name,
                            rootTask.Description,
                            rootTask.PlannedStartDate,
                            timeSpan,
                            null,
                            rootCompleteness,
                            "6",
                            rootTask.PlannedStartDate,
                            null,
                            rootTask.Critical,
                            rootTask.Name
                                );


                            // Children inherit this root's ID as parent and run in planned mode.
                            ProcessTaskChildren(rootTask.GetChildren(), rootTask.Name, ref ganttDataSet, ref entityIDMap,
                                                    rootTaskID,
                                                    plannedAttribute.Name,
                                                    true, teklaModel);
                        }
                    }

                    // One project row per scenario, keyed by the planned attribute name like its
                    // tasks.
                    ganttDataSet.Tables["Projects"].Rows.Add(projectID, plannedAttribute.Name, plannedAttribute.Name, projectStart);

                    // The chart is stored under the planned attribute, so each scenario's chart is
                    // bound to its own attribute.
                    var ganttChartDocument = new GanttChartDocument(plannedAttribute, struwalkerModel, ganttDataSet, entityIDMap, nonWorkingDays);
                    struwalkerModel.GanttCharts.Add(plannedAttribute, ganttChartDocument);
                }
            }
        }


        /// <summary>
        /// Adds a row for a planned child task under its parent and recurses into its children in
        /// planned mode.
        /// </summary>
        private void ProcessPlannedChildTask(Task teklaTask, string taskName, ref System.Data.DataSet ganttDataSet, ref Dictionary<object, List<Entity>> entityIDMap, Guid parentTaskID, string projectKey, Model teklaModel)
        {
            Guid currentTaskID = Guid.NewGuid();
            float percentComplete = teklaTask.Completeness;
            double duration = 0.0;

            TimeSpan timeSpan = new TimeSpan();
            // Planned
            if (teklaTask.GetUserProperty("PLAN_WORK", ref duration))
            {
                // The same hour-to-day conversion as root tasks, using HoursInWorkingDay set by
                // CreateGanttCharts.
                timeSpan = TimeSpan.FromDays(duration / HoursInWorkingDay);
            }
            else
            {                
                timeSpan = teklaTask.PlannedEndDate.Subtract(teklaTask.PlannedStartDate);
            }
            
            ganttDataSet.Tables["Tasks"].Rows.Add(currentTaskID,
                        projectKey,
                        teklaTask.Name,
                        teklaTask.Description,
                        teklaTask.PlannedStartDate,
                        timeSpan,
                        parentTaskID,
                        percentComplete,
                        "6",
                        teklaTask.PlannedStartDate,
                        null,
                        teklaTask.Critical,
                        teklaTask.Name);
            // Recursion keeps planned mode for the whole subtree.
            ProcessTaskChildren(teklaTask.GetChildren(), teklaTask.Name, ref ganttDataSet, ref entityIDMap,
                                                    currentTaskID,
                                                    projectKey,
                                                    true, teklaModel);
        }


        /// <summary>
        /// Adds a row from actual start and end dates and recurses with planned set to false, so
        /// the whole subtree uses actual dates.
        /// </summary>
        private void ProcessActualChildTask(Task teklaTask, string taskName, ref System.Data.DataSet ganttDataSet, ref Dictionary<object, List<Entity>> entityIDMap, Guid parentTaskID, string projectKey, Model teklaModel)
        {
            Guid currentTaskID = Guid.NewGuid();
            float percentComplete = teklaTask.Completeness;

            // The duration is the calendar span between actual start and end.
            TimeSpan timeSpan = teklaTask.ActualEndDate.Subtract(teklaTask.ActualStartDate);

            ganttDataSet.Tables["Tasks"].Rows.Add(currentTaskID,
                        projectKey,
                        teklaTask.Name,
                        teklaTask.Description,
                        teklaTask.ActualStartDate,
                        timeSpan,
                        parentTaskID,
                        percentComplete,
                        "6",
                        teklaTask.ActualStartDate,
                        null,
                        teklaTask.Critical,
                        teklaTask.Name);
            // Passing false keeps descendants in actual mode.
            ProcessTaskChildren(teklaTask.GetChildren(), teklaTask.Name, ref ganttDataSet, ref entityIDMap, currentTaskID, projectKey, false, teklaModel);
        }

        /// <summary>
        /// Tags each part or assembly entity under a task with the task name and records it under
        /// the task ID, and recurses into subtasks.
        /// </summary>
        private void ProcessTaskChildren(ModelObjectEnumerator teklaTaskChildren, string taskName, ref System.Data.DataSet ganttDataSet, ref Dictionary<object, List<Entity>> entityIDMap, Guid taskID, string projectKey, bool planned, Model teklaModel)
        {
            while (teklaTaskChildren.MoveNext())
            {
                if (teklaTaskChildren.Current is ModelPart)
                {
                    string partGUID = null;
                    teklaTaskChildren.Current.GetReportProperty("GUID",ref partGUID);
                    // Direct indexing throws KeyNotFoundException for a part that was never
                    // processed, for example one outside the selection in a selected-only export.
                    var entity = mPartMap[teklaTaskChildren.Current.Identifier.ID];

                    // The "EUA" prefix matches the key of the planned attribute created in
                    // CreateGanttCharts.
                    entity.SetAttribute("EUA" + projectKey, taskName);

                    if (entityIDMap.ContainsKey(taskID))
                    {
                        entityIDMap[taskID].Add(entity);
                    }
                    else
                    {
                        entityIDMap.Add(taskID, new List<Entity> { entity });
                    }

                }
                else if (teklaTaskChildren.Current is PartAssembly)
                {
                    string partGUID = null;
                    teklaTaskChildren.Current.GetReportProperty("GUID", ref partGUID);
                    // All entities of the assembly receive the task name, and they are recorded
                    // together under this task.
                    var entities = mAssemblyMap[teklaTaskChildren.Current.Identifier.ID].Entities.ToList();

                    foreach (var entity in entities)
                    {
                        entity.SetAttribute("EUA" + projectKey, taskName);
                    }
                    if (entityIDMap.ContainsKey(taskID))
                    {
                        entityIDMap[taskID].AddRange(entities);
                    }
                    else
                    {
                        entityIDMap.Add(taskID, entities);
                    }
                }
                else if (teklaTaskChildren.Current is Task)
                {
                    // Subtasks get their own rows, with this task's ID as parent.
                    var teklaSubTask = (Task)teklaTaskChildren.Current;
                    if (planned)
                    {
                        ProcessPlannedChildTask(teklaSubTask, teklaSubTask.Name, ref ganttDataSet, ref entityIDMap, taskID, projectKey, teklaModel);
                    }
                    else
                    {
                        ProcessActualChildTask(teklaSubTask, teklaSubTask.Name, ref ganttDataSet, ref entityIDMap, taskID, projectKey, teklaModel);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the Projects and Tasks tables; columns without a type are strings, and the row
        /// builders rely on the Tasks column order.
        /// </summary>
        private void InitialiseGanttDataSet(ref System.Data.DataSet ganttDataSet)
        {
            var ganttChartProjectsDataTable = ganttDataSet.Tables.Add("Projects");
            ganttChartProjectsDataTable.Columns.Add("ProjectID");
            ganttChartProjectsDataTable.Columns.Add("ProjectKey");
            ganttChartProjectsDataTable.Columns.Add("ProjectName");
            ganttChartProjectsDataTable.Columns.Add("ProjectStartTime", typeof(DateTime));

            var ganttChartTasksDataTable = ganttDataSet.Tables.Add("Tasks");
            ganttChartTasksDataTable.Columns.Add("TaskID");
            ganttChartTasksDataTable.Columns.Add("ProjectKey");
            ganttChartTasksDataTable.Columns.Add("TaskName");
            ganttChartTasksDataTable.Columns.Add("TaskNotes");
            ganttChartTasksDataTable.Columns.Add("TaskStartTime", typeof(DateTime));
            ganttChartTasksDataTable.Columns.Add("TaskDuration", typeof(TimeSpan));
            ganttChartTasksDataTable.Columns.Add("ParentTaskID");
            ganttChartTasksDataTable.Columns.Add("TaskPercentComplete");
            ganttChartTasksDataTable.Columns.Add("TaskConstraint");
            ganttChartTasksDataTable.Columns.Add("TaskConstraintDateTime", typeof(DateTime));
            ganttChartTasksDataTable.Columns.Add("TaskDeadline", typeof(DateTime));
            ganttChartTasksDataTable.Columns.Add("TaskMilestone");
            ganttChartTasksDataTable.Columns.Add("TaskTag");
            // Rows are added with thirteen values, so this last column keeps its default value.
            ganttChartTasksDataTable.Columns.Add("AllProperties", typeof(byte[]));
        }

        /// <summary>
        /// Parses VEVENT blocks of nonworkingdays.nwd and groups day-of-week events by weekday
        /// name, each holding a working flag and a flat list of start and end times; returns null
        /// only when the file is missing.
        /// </summary>
        private Dictionary<string, Pair<bool, List<DateTime>>> ReadNonWorkingDaysFile(Model teklaModel)
        {
            var calendarEvents = new List<Tuple<string, DateTime, DateTime, bool, bool>>();
            // The file is read from the model folder.
            string fileName = Path.Combine(teklaModel.GetInfo().ModelPath, "nonworkingdays.nwd");
            if (File.Exists(fileName))
            {
                string line = null;
                // The using block closes the file after the loop, also when a line fails to parse.
                using (var readFile = new StreamReader(fileName))
                while ((line = readFile.ReadLine()) != null)
                {
                    // Lines outside BEGIN:VEVENT and END:VEVENT blocks are ignored, and an
                    // unterminated final block is dropped.
                    if (line == "BEGIN:VEVENT")
                    {
                        var startDate = new DateTime();
                        var endDate = new DateTime();
                        String eventDescription = null;
                        var isWorkingDay = false;
                        var isDayOfWeekSchedule = false;

                        while ((line = readFile.ReadLine()) != null)
                        {
                            if (line == "END:VEVENT")
                            {
                                calendarEvents.Add(new Tuple<string, DateTime, DateTime, bool, bool>(eventDescription, startDate, endDate, isWorkingDay, isDayOfWeekSchedule));
                                break;
                            }
                            else if (line.StartsWith("DTSTART:"))
                            {
                                // Only the text between the first and second colon is taken, as a
                                // date and a time joined by 'T'.
                                string datePortionline = line.Split(':')[1];
                                string[] timeAndDatePortions = datePortionline.Split(new char[] { 'T' }, StringSplitOptions.RemoveEmptyEntries);
                                // Fixed positions read yyyyMMdd before the 'T' and HHmmss after
                                // it; a shorter part throws and ends the whole read.
                                var year = Convert.ToInt32(timeAndDatePortions[0].Substring(0, 4));
                                var month = Convert.ToInt32(timeAndDatePortions[0].Substring(4, 2));
                                var day = Convert.ToInt32(timeAndDatePortions[0].Substring(6, 2));
                                var hour = Convert.ToInt32(timeAndDatePortions[1].Substring(0, 2));
                                var minute = Convert.ToInt32(timeAndDatePortions[1].Substring(2, 2));
                                var second = Convert.ToInt32(timeAndDatePortions[1].Substring(4, 2));
                                startDate = new System.DateTime(year, month, day, hour, minute, second);
                            }
                            else if (line.StartsWith("DTEND:"))
                            {
                                string datelines = line.Split(':')[1];
                                string[] timeAndDatePortions = datelines.Split(new char[] { 'T' }, StringSplitOptions.RemoveEmptyEntries);
                                var year = Convert.ToInt32(timeAndDatePortions[0].Substring(0, 4));
                                var month = Convert.ToInt32(timeAndDatePortions[0].Substring(4, 2));
                                var day = Convert.ToInt32(timeAndDatePortions[0].Substring(6, 2));
                                var hour = Convert.ToInt32(timeAndDatePortions[1].Substring(0, 2));
                                var minute = Convert.ToInt32(timeAndDatePortions[1].Substring(2, 2));
                                var second = Convert.ToInt32(timeAndDatePortions[1].Substring(4, 2));
                                endDate = new System.DateTime(year, month, day, hour, minute, second);
                            }
                            else if (line.StartsWith("SUMMARY:"))
                            {
                                eventDescription = line.Split(':')[1];
                            }
                            else if (line.StartsWith("ISWORKINGDAY="))
                            {
                                // Only the exact text "True" counts as true.
                                isWorkingDay = line.Split('=')[1] == "True" ? true : false;
                            }
                            else if (line.StartsWith("ISDAYOFWEEKSCHEDULE="))
                            {
                                isDayOfWeekSchedule = line.Split('=')[1] == "True" ? true : false;
                            }
                        }
                    }
                }
                // Events are keyed by weekday name, and times are appended in start and end pairs.
                var dictionaryDaysOfWeek = new Dictionary<string, Pair<bool, List<DateTime>>>();
                // Only events flagged as day-of-week schedules are grouped.
                foreach (var nonWorkingDates in calendarEvents.Where(day => day.Item5 == true))
                {
                    // An event whose start weekday is already present adds its pair to that entry
                    // and keeps the first event's working flag.
                    if (dictionaryDaysOfWeek.ContainsKey(nonWorkingDates.Item2.DayOfWeek.ToString()))
                    {
                        dictionaryDaysOfWeek[nonWorkingDates.Item2.DayOfWeek.ToString()].Second.AddRange(new DateTime[] { nonWorkingDates.Item2, nonWorkingDates.Item3 });
                    }
                    else if (!dictionaryDaysOfWeek.ContainsKey(nonWorkingDates.Item3.DayOfWeek.ToString()))
                    {
                        // A new entry is keyed by the end weekday, which equals the start weekday
                        // for an event within one day.
                        var daysOfWeek = new List<DateTime> { nonWorkingDates.Item2, nonWorkingDates.Item3 };
                        var pairFirstSecond = new Pair<bool, List<DateTime>>(nonWorkingDates.Item4, daysOfWeek);
                        dictionaryDaysOfWeek.Add(nonWorkingDates.Item3.DayOfWeek.ToString(), pairFirstSecond);
                    }
                    else
                    {
                        // When the start weekday is absent but the end weekday is present, the
                        // entry is added under the start weekday.
                        var daysOfWeek = new List<DateTime> { nonWorkingDates.Item2, nonWorkingDates.Item3 };
                        var pairFirstSecond = new Pair<bool, List<DateTime>>(nonWorkingDates.Item4, daysOfWeek);
                        dictionaryDaysOfWeek.Add(nonWorkingDates.Item2.DayOfWeek.ToString(), pairFirstSecond);
                    }
                }
                // Two Monday events 08:00-12:00 and 13:00-17:00 marked working give "Monday" with
                // true and [08:00, 12:00, 13:00, 17:00].
                return dictionaryDaysOfWeek;
            }
            // The null return makes CreateGanttCharts skip chart creation.
            return null;
        }
        
        /// <summary>
        /// Euclid's algorithm by repeated remainder: (12, 18) gives 18 % 12 = 6, then 12 % 6 = 0,
        /// returning 6.
        /// </summary>
        private int GetGCD(int numberOne, int numberTwo)
        {
            // Stops as soon as either value reaches 0.
            while (numberOne != 0 && numberTwo != 0)
            {
                if (numberOne > numberTwo)
                    numberOne %= numberTwo;
                else
                    numberTwo %= numberOne;
            }
            // The non-zero value left is the divisor, so GetGCD(0, 5) returns 5.
            if (numberOne == 0)
                return numberTwo;
            return numberOne;
        }
        #endregion
    }
}
