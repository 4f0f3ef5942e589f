/*
 * Turns parts, assemblies, bolt groups and welds from the Tekla model into review entities,
 * assemblies and weld records on a StruWalkerModel. ProcessAssembly walks an assembly's main part,
 * its secondaries and its sub-assemblies recursively. ProcessPart builds each part's solid in the
 * part's own frame, drills its holes and exports the reinforcement it holds. The shared maps
 * mPartMap, mAssemblyMap, ProcessedAssemblyIDs and mBoltMap keep each object to one export, and
 * the position maps collect objects by position number. Attribute values pass through
 * GetObjectAttributes and AddAttribute, which map report property names to export keys and convert
 * each value to the type of its attribute definition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AC.Applications.StruWalker.Controls;
using AC.Shared.Geometry;
using AC.Shared.Geometry.SolidModel;
using AC.Shared.Utility;
using Tekla.Structures.Geometry3d;
using TeklaGeometry = Tekla.Structures.Geometry3d;

namespace BIMReview
{
    using CoordSystem = AC.Shared.Geometry.CoordinateSystem;
    using Model = Tekla.Structures.Model.Model;
    using ModelPart = Tekla.Structures.Model.Part;
    using PartAssembly = Tekla.Structures.Model.Assembly;
    using Point = Tekla.Structures.Geometry3d.Point;
    using Vector3 = AC.Shared.Geometry.Vector3;
    using Tekla.Structures.Model;
    using Body = AC.Applications.StruWalker.Controls.Body;
    using Weld = AC.Applications.StruWalker.Controls.Welding.Weld;
    using ReviewAssembly = AC.Applications.StruWalker.Controls.Assembly;

    /// <summary>
    /// The model objects half of the export: parts, assemblies, bolt groups and welds become review
    /// entities, assemblies and welds with their attributes.
    /// </summary>
    internal sealed partial class BIMReviewExport
    {
        #region Fields (Private)
        /// <summary>
        /// Report properties read through the TeklaAttributes lists, and the attribute each one is
        /// exported as. Properties not listed here are not exported.
        /// </summary>
        private static readonly Dictionary<string, string> ReportPropertyAttributeKeys = new Dictionary<string, string>
        {
            { TeklaAttributes.GuidReportKey, UniqueIdentifierAttributeKey },
            { TeklaAttributes.AssemblyPositionReportKey, AssemblyNumberAttributeKey },
            { TeklaAttributes.PartPositionReportKey, PartNumberAttributeKey },
            { TeklaAttributes.RebarPositionReportKey, RebarNumberAttributeKey },
            { TeklaAttributes.NamePropertyKey, NameAttributeKey },
            { TeklaAttributes.FinishPropertyKey, FinishAttributeKey },
            { TeklaAttributes.ProfilePropertyKey, ProfileAttributeKey },
            { TeklaAttributes.ProfileType, ProfileTypeAttributeKey },
            { TeklaAttributes.IsPolyBeamPropertyKey, PolyBeamAttributeKey },
            { TeklaAttributes.CamberReportKey, CamberingAttributeKey },
            { TeklaAttributes.LengthReportKey, LengthAttributeKey },
            { TeklaAttributes.GrossLengthReportKey, GrossLengthAttributeKey },
            { TeklaAttributes.WidthReportKey, WidthAttributeKey },
            { TeklaAttributes.HeightReportKey, HeightAttributeKey },
            { TeklaAttributes.RadiusReportKey, RadiusAttributeKey },
            { TeklaAttributes.AreaReportKey, AreaAttributeKey },
            { TeklaAttributes.VolumeReportKey, VolumeAttributeKey },
            { TeklaAttributes.WeightReportKey, WeightAttributeKey },
            { TeklaAttributes.NetWeightReportKey, NetWeightAttributeKey },
            { TeklaAttributes.GrossWeightReportKey, GrossWeightAttributeKey },
            { TeklaAttributes.ProfileDensity, DensityAttributeKey },
            { TeklaAttributes.PlateDensity, DensityAttributeKey },
            { TeklaAttributes.PlateThickness, ProfileThicknessAttributeKey },
            { TeklaAttributes.LotNumberReportKey, LotNumberAttributeKey },
            { TeklaAttributes.LotNameReportKey, LotNameAttributeKey },
            { TeklaAttributes.DrawingNameReportKey, DrawingAttributeKey },
            { TeklaAttributes.DrawingCreateDateReportKey, DrawingDateCreatedAttributeKey },
            { TeklaAttributes.DrawingModifyDateReportKey, DrawingDateModifiedAttributeKey },
            { TeklaAttributes.DrawingIssueDateReportKey, DrawingDateIssuedAttributeKey },
            { TeklaAttributes.DrawingRevisionDateReportKey, DrawingRevisionDateAttributeKey },
            { TeklaAttributes.DrawingRevisionNumberReportKey, DrawingRevisionNumberAttributeKey },
            { TeklaAttributes.DrawingRevisionReportKey, DrawingRevisionAttributeKey }
        };

        /// <summary>
        /// User property read as an integer in GetAssembly; only values that have an entry in
        /// ExecutionClassStrings are exported.
        /// </summary>
        private static readonly string ExecutionClassUserPropertyKey = "EXECUTION_CLASS";
        #endregion

        #region Methods (Private)
        /// <summary>
        /// A part is exported once, into its assembly, with the reinforcement it holds.
        /// </summary>
        private void ProcessPart(ModelPart teklaPart, StruWalkerModel struwalkerModel, Model teklaModel)
        {
            // A part already exported, for example one reached again through another assembly, is
            // skipped. The ID goes into mPartMap only once the entity is fully built.
            if (mPartMap.ContainsKey(teklaPart.Identifier.ID))
            {
                return;
            }
            var teklaAssembly = teklaPart.GetAssembly();
            // A part with no assembly gets a null review assembly, so it is added only to the
            // model, and ApplyAttributes gives it no assembly number.
            var struwalkerAssembly = (teklaAssembly != null) ? GetAssembly(teklaAssembly, struwalkerModel) : null;

            // The holes are found in global coordinates, where the bolt positions are given.
            var workPlaneHandler = teklaModel.GetWorkPlaneHandler();
            // The caller's plane is saved here and restored before the part's attributes are read,
            // so the work plane is left as it was found.
            TransformationPlane oldWorkPlane = workPlaneHandler.GetCurrentTransformationPlane();
            workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane());
            // Selecting again after a plane change re-reads the part, so its coordinate system and
            // solid are reported in the plane just set.
            teklaPart.Select();
            // partCoords is in global coordinates. It serves both as the local plane for the body
            // and as the entity transform, so body and placement match.
            TeklaGeometry.CoordinateSystem partCoords = teklaPart.GetCoordinateSystem();
            // The returned collection is used here only for its ContainsComplex flag; the holes
            // drilled below are fetched from the manager by part ID.
            HoleGroupCollection holeGroupCollection = mBoltHoleManager.CalculateHoles(teklaPart, teklaPart.GetSolid());

            // The body is built in the part's own frame, which the entity transform places in the model.
            workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(partCoords));
            teklaPart.Select();
            // When no solid can be extracted, an empty BrepSolid is used, so the part still gets
            // an entity and a map entry.
            BrepSolid partSolid = ExtractSolid(teklaPart.GetSolid()) ?? new BrepSolid();
            workPlaneHandler.SetCurrentTransformationPlane(oldWorkPlane);
            // Re-selecting after the restore makes the part object report in the caller's plane
            // again.
            teklaPart.Select();

            var partTransform = new Matrix4(ConvertCoordinateSystem(partCoords));
            // Parts with slotted holes are drilled by ProcessBoltHoles once every bolted part is known.
            if (!holeGroupCollection.ContainsComplex)
            {
                // Runs before partSolid is wrapped in the entity's Body below.
                ProcessSolidHoles(partSolid, partTransform, mBoltHoleManager.GetHoleGroupCollection(teklaPart.Identifier.ID));
            }

            string partClass = string.Empty;
            // If the CLASS property cannot be read, partClass stays empty when the colour is
            // chosen.
            teklaPart.GetReportProperty("CLASS", ref partClass);
            var structureEntity = new Entity(struwalkerModel, new Body(struwalkerModel, partSolid, false), partTransform, GetClassColour(partClass));
            // ApplyPartAttributes runs second, so its profile, area and volume values are set
            // after any that the report lists produced for the same keys.
            ApplyAttributes(teklaPart, structureEntity, struwalkerAssembly);
            ApplyPartAttributes(teklaModel, teklaPart, structureEntity);

            if (struwalkerAssembly != null)
            {
                struwalkerAssembly.AddEntity(structureEntity);
            }
            struwalkerModel.AddEntity(structureEntity);
            // From here on, any later call for this part ID returns at once.
            mPartMap.Add(teklaPart.Identifier.ID, structureEntity);

            string position = string.Empty;
            // Only parts with a non-empty position are grouped; two parts with position P1 end up
            // in one list under P1.
            if (teklaPart.GetReportProperty(TeklaAttributes.PartPositionReportKey, ref position) && !string.IsNullOrEmpty(position))
            {
                AddToPositionMap(PositionEntityMap, position, structureEntity);
            }

            // Non-reinforcement items in the enumeration are skipped. Each bar is passed the
            // part's review assembly, so the bar joins the same assembly as its part.
            var reinforcements = teklaPart.GetReinforcements();
            while (reinforcements.MoveNext())
            {
                var reinforcement = reinforcements.Current as Tekla.Structures.Model.Reinforcement;
                if (reinforcement != null)
                {
                    ProcessReinforcement(reinforcement, struwalkerAssembly, struwalkerModel);
                }
            }
        }

        /// <summary>
        /// An assembly is exported with all its parts and its sub-assemblies, which become its
        /// children.
        /// </summary>
        private ReviewAssembly ProcessAssembly(PartAssembly teklaAssembly, StruWalkerModel struwalkerModel, Model teklaModel)
        {
            // Returns the cached review assembly when this assembly was met before, so processing
            // an assembly twice does not create a second one.
            var struwalkerAssembly = GetAssembly(teklaAssembly, struwalkerModel);

            // The main part is processed before the secondaries. OfType drops secondaries that are
            // not parts, and ProcessPart's map check makes parts already exported a no-op.
            var mainPart = teklaAssembly.GetMainPart() as ModelPart;
            if (mainPart != null)
            {
                ProcessPart(mainPart, struwalkerModel, teklaModel);
            }
            foreach (var secondary in teklaAssembly.GetSecondaries().OfType<ModelPart>())
            {
                ProcessPart(secondary, struwalkerModel, teklaModel);
            }
            foreach (var subAssembly in teklaAssembly.GetSubAssemblies().OfType<PartAssembly>())
            {
                // The recursion goes to any depth. Each child is created once by GetAssembly, even
                // when it is reached again.
                var child = ProcessAssembly(subAssembly, struwalkerModel, teklaModel);
                // Stops the same child from being linked twice when its parent is processed more
                // than once.
                if (!struwalkerAssembly.GetChildAssemblies(false).Contains(child))
                {
                    struwalkerAssembly.AddChildAssembly(child);
                }
            }
            return struwalkerAssembly;
        }

        /// <summary>
        /// Creates the review assembly with its attributes the first time the assembly is met, and
        /// returns the same one afterwards.
        /// </summary>
        private ReviewAssembly GetAssembly(PartAssembly teklaAssembly, StruWalkerModel struwalkerModel)
        {
            // ProcessedAssemblyIDs and mAssemblyMap hold the same IDs once this method returns;
            // the set is checked first and the map supplies the cached instance.
            if (ProcessedAssemblyIDs.Contains(teklaAssembly.Identifier.ID))
            {
                return mAssemblyMap[teklaAssembly.Identifier.ID];
            }
            ProcessedAssemblyIDs.Add(teklaAssembly.Identifier.ID);

            var struwalkerAssembly = new ReviewAssembly(struwalkerModel);
            // Assembly report properties pass through the same key mapping and type conversion as
            // parts. The mark, name and the other values below are set after them.
            foreach (var attribute in GetObjectAttributes(teklaAssembly, struwalkerModel, TeklaAttributes.AssemblyStringReportProperties, TeklaAttributes.AssemblyDoubleReportProperties, TeklaAttributes.AssemblyIntegerReportProperties))
            {
                struwalkerAssembly.SetAttribute(attribute.Key, attribute.Value);
            }

            string position = string.Empty;
            // The mark is set even when this read fails, with position left empty; such assemblies
            // are kept out of PositionAssemblyMap below.
            teklaAssembly.GetReportProperty(TeklaAttributes.AssemblyPositionReportKey, ref position);
            struwalkerAssembly.SetAttribute(MarkAttributeKey, position);
            string name = string.Empty;
            if (teklaAssembly.GetReportProperty(TeklaAttributes.NamePropertyKey, ref name))
            {
                struwalkerAssembly.SetAttribute(NameAttributeKey, name);
            }
            string preliminaryMark = string.Empty;
            if (teklaAssembly.GetUserProperty(TeklaAttributes.PrelimAssemblyMarkUserPropertyKey, ref preliminaryMark))
            {
                struwalkerAssembly.SetAttribute(PreliminaryMarkAttributeKey, preliminaryMark);
            }
            // Translates the assembly type to its export text through AssemblyTypeStrings.
            struwalkerAssembly.SetAttribute(AssemblyTypeAttributeKey, AssemblyTypeStrings[teklaAssembly.GetAssemblyType()]);
            var mainPart = teklaAssembly.GetMainPart();
            string mainPartPosition = string.Empty;
            // The main part number is set only when a main part exists and its position can be
            // read.
            if (mainPart != null && mainPart.GetReportProperty(TeklaAttributes.PartPositionReportKey, ref mainPartPosition))
            {
                struwalkerAssembly.SetAttribute(MainPartNumberAttributeKey, mainPartPosition);
            }
            int executionClass = 0;
            // An execution class that is missing, or whose value has no text in
            // ExecutionClassStrings, is not exported.
            if (teklaAssembly.GetUserProperty(ExecutionClassUserPropertyKey, ref executionClass) && ExecutionClassStrings.ContainsKey(executionClass))
            {
                struwalkerAssembly.SetAttribute(ExecutionClassAttributeKey, ExecutionClassStrings[executionClass]);
            }

            struwalkerModel.AddAssembly(struwalkerAssembly);
            mAssemblyMap.Add(teklaAssembly.Identifier.ID, struwalkerAssembly);
            if (!string.IsNullOrEmpty(position))
            {
                AddToPositionMap(PositionAssemblyMap, position, struwalkerAssembly);
            }
            return struwalkerAssembly;
        }

        /// <summary>
        /// Sets the attributes every exported object has: its report properties from the lists for
        /// its kind, identifiers, phase, and the user attributes and report properties chosen for the
        /// export.
        /// </summary>
        private void ApplyAttributes(ModelObject teklaObject, Entity struwalkerEntity, ReviewAssembly struwalkerAssembly)
        {
            StruWalkerModel struwalkerModel = struwalkerEntity.ParentModel;
            IEnumerable<KeyValuePair<string, object>> attributes;
            // Chooses the report lists by object kind: parts, bolt groups, and everything else,
            // which here means the reinforcement passed on by ProcessPart.
            if (teklaObject is ModelPart)
            {
                attributes = GetObjectAttributes(teklaObject, struwalkerModel, TeklaAttributes.PartStringReportProperties, TeklaAttributes.PartDoubleReportProperties, TeklaAttributes.PartIntegerReportProperties);
            }
            else if (teklaObject is BoltGroup)
            {
                attributes = GetObjectAttributes(teklaObject, struwalkerModel, TeklaAttributes.BoltStringReportProperties, TeklaAttributes.BoltDoubleReportProperties, TeklaAttributes.BoltIntegerReportProperties);
            }
            else
            {
                // Empty double and integer lists mean only string properties are read for this
                // kind. Without CogXReportKey in the double list, no centre of gravity is set
                // either.
                attributes = GetObjectAttributes(teklaObject, struwalkerModel, TeklaAttributes.RebarStringReportProperties, new ArrayList(), new ArrayList());
            }
            foreach (var attribute in attributes)
            {
                struwalkerEntity.SetAttribute(attribute.Key, attribute.Value);
            }

            // A part inherits the assembly number of the assembly it is exported into.
            string assemblyNumber;
            if (struwalkerAssembly != null && struwalkerAssembly.GetAttribute(MarkAttributeKey, out assemblyNumber))
            {
                struwalkerEntity.SetAttribute(AssemblyNumberAttributeKey, assemblyNumber);
            }
        }

        /// <summary>
        /// Reads the listed report properties that have an export attribute, the object's ID, phase,
        /// centre of gravity, and the chosen user attributes and report properties.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> GetObjectAttributes(ModelObject teklaObject, StruWalkerModel struwalkerModel, ArrayList stringProperties, ArrayList doubleProperties, ArrayList integerProperties)
        {
            // Values go into one dictionary, so a later write to the same key replaces an earlier
            // one. ProfileDensity and PlateDensity both map to DensityAttributeKey, so whichever
            // is read last wins. The user attributes are written last and override everything.
            var attributes = new Dictionary<string, object>();
            foreach (string reportKey in stringProperties)
            {
                string value = string.Empty;
                // Report keys with no export mapping are skipped before GetReportProperty is
                // called, because && stops at the first false test.
                if (ReportPropertyAttributeKeys.ContainsKey(reportKey) && teklaObject.GetReportProperty(reportKey, ref value))
                {
                    AddAttribute(attributes, struwalkerModel, ReportPropertyAttributeKeys[reportKey], value);
                }
            }
            foreach (string reportKey in doubleProperties)
            {
                double value = 0.0;
                if (ReportPropertyAttributeKeys.ContainsKey(reportKey) && teklaObject.GetReportProperty(reportKey, ref value))
                {
                    AddAttribute(attributes, struwalkerModel, ReportPropertyAttributeKeys[reportKey], value);
                }
            }
            foreach (string reportKey in integerProperties)
            {
                int value = 0;
                if (ReportPropertyAttributeKeys.ContainsKey(reportKey) && teklaObject.GetReportProperty(reportKey, ref value))
                {
                    AddAttribute(attributes, struwalkerModel, ReportPropertyAttributeKeys[reportKey], value);
                }
            }

            double cogX = 0.0, cogY = 0.0, cogZ = 0.0;
            // The centre of gravity is set only when the double list includes CogX and all three
            // reads succeed. If X fails, Y and Z are not read.
            if (doubleProperties.Contains(TeklaAttributes.CogXReportKey) && teklaObject.GetReportProperty(TeklaAttributes.CogXReportKey, ref cogX) &&
                teklaObject.GetReportProperty(TeklaAttributes.CogYReportKey, ref cogY) && teklaObject.GetReportProperty(TeklaAttributes.CogZReportKey, ref cogZ))
            {
                attributes[CentreOfGravityAttributeKey] = new Vector3(cogX, cogY, cogZ);
            }

            // The object ID is always set, whatever the lists hold.
            attributes[IdentifierAttributeKey] = teklaObject.Identifier.ID;
            Phase phase;
            // Phase number and name are set together, and only when GetPhase succeeds.
            if (teklaObject.GetPhase(out phase))
            {
                attributes[PhaseNumberAttributeKey] = phase.PhaseNumber;
                attributes[PhaseNameAttributeKey] = phase.PhaseName;
            }
            foreach (var userAttribute in mUserAttributeLogic.GetExportAttributeValues(teklaObject, struwalkerModel))
            {
                attributes[userAttribute.Key] = userAttribute.Value;
            }
            return attributes;
        }

        /// <summary>
        /// Stores value under attributeKey after converting it to the data type of the matching
        /// attribute definition in the review model.
        /// </summary>
        private static void AddAttribute(Dictionary<string, object> attributes, StruWalkerModel struwalkerModel, string attributeKey, object value)
        {
            // Lot attributes are user definitions, which are found by their name.
            var definition = struwalkerModel.GetAttributeDefinition(attributeKey) ?? struwalkerModel.GetAttributeDefinitionByName(attributeKey);
            attributes[attributeKey] = UserAttributeLogic.ConvertAttributeValue(definition.DataType, value);
        }

        /// <summary>
        /// Part attributes beyond the report lists: mark, material, class, element type, the profile
        /// as renamed by the export options with its shape dimensions, and the area and volume net
        /// of bolt holes.
        /// </summary>
        private void ApplyPartAttributes(Model teklaModel, ModelPart teklaPart, Entity struwalkerEntity)
        {
            // One string variable is reused for mark, preliminary mark, material and class; each
            // attribute is set only when its own read returns true.
            string value = string.Empty;
            if (teklaPart.GetReportProperty(TeklaAttributes.PartPositionReportKey, ref value))
            {
                struwalkerEntity.SetAttribute(MarkAttributeKey, value);
            }
            if (teklaPart.GetUserProperty(TeklaAttributes.PrelimMarkUserPropertyKey, ref value))
            {
                struwalkerEntity.SetAttribute(PreliminaryMarkAttributeKey, value);
            }
            if (teklaPart.GetReportProperty("MATERIAL", ref value))
            {
                struwalkerEntity.SetAttribute(MaterialAttributeKey, value);
            }
            if (teklaPart.GetReportProperty("CLASS", ref value))
            {
                struwalkerEntity.SetAttribute(ClassAttributeKey, value);
            }
            // The element type comes from CastUnitStrings, looked up by the part's cast unit type.
            struwalkerEntity.SetAttribute(ElementTypeAttributeKey, CastUnitStrings[teklaPart.CastUnitType]);
            // The profile goes through GetProfileName, so plate prefixes, the US style option and
            // inch marks follow the export options.
            struwalkerEntity.SetAttribute(ProfileAttributeKey, GetProfileName(teklaPart.Profile.ProfileString));

            // Without profile data for the part, no shape dimensions are exported.
            var partProfile = mProfileData.GetPartProfile(teklaPart);
            if (partProfile != null)
            {
                ApplyProfileAttributes(struwalkerEntity, partProfile);
            }

            double holeArea, holeVolume;
            // The hole figures are subtracted from the reported values. For example, a reported
            // area of 2.5 with 0.1 of holes is exported as 2.4. Area and volume are set only when
            // their report property can be read.
            CalculateHoleAreaVolumes(teklaModel, teklaPart, out holeArea, out holeVolume);
            double area = 0.0, volume = 0.0;
            if (teklaPart.GetReportProperty(TeklaAttributes.AreaReportKey, ref area))
            {
                struwalkerEntity.SetAttribute(AreaAttributeKey, (Area)(area - holeArea));
            }
            if (teklaPart.GetReportProperty(TeklaAttributes.VolumeReportKey, ref volume))
            {
                struwalkerEntity.SetAttribute(VolumeAttributeKey, (Volume)(volume - holeVolume));
            }
        }

        /// <summary>
        /// A profile starting with one of the plate prefixes, directly followed by its dimensions,
        /// takes the new prefix when one is set (PLT10*250 with P becomes P10*250) and keeps only its
        /// thickness with the US style option (PLT10). Inch marks are dropped unless the model shows
        /// them.
        /// </summary>
        private string GetProfileName(string profileName)
        {
            // Every double quote character is removed unless inch marks are shown.
            if (!mShowInchMarkInProfileActive)
            {
                profileName = profileName.Replace("\"", string.Empty);
            }
            // Prefixes are trimmed and blank ones skipped. The first prefix that matches wins, and
            // the digit test keeps a shorter prefix from claiming a longer one: with PL listed
            // before PLT, PLT10 fails PL because T is not a digit, then matches PLT.
            foreach (var platePrefix in mPlateProfilePrefixes.Select(prefix => prefix.Trim()).Where(prefix => prefix.Length > 0))
            {
                // The length test makes sure the character after the prefix exists. The comparison
                // ignores case, so plt10*250 matches PLT.
                if (profileName.Length > platePrefix.Length && profileName.StartsWith(platePrefix, StringComparison.OrdinalIgnoreCase) && char.IsDigit(profileName[platePrefix.Length]))
                {
                    var dimensions = profileName.Substring(platePrefix.Length);
                    if (mExportUSStylePlateProfiles)
                    {
                        // Keeps the text before the first '*': 10*250 becomes 10. Dimensions
                        // without '*' are kept whole.
                        dimensions = dimensions.Split('*')[0];
                    }
                    // With no new prefix, the listed prefix is used as written, so plt10 with
                    // listed prefix PLT comes out as PLT10.
                    return (string.IsNullOrWhiteSpace(mNewPlatePrefix) ? platePrefix : mNewPlatePrefix) + dimensions;
                }
            }
            return profileName;
        }

        /// <summary>
        /// A bolt group is exported once, as one entity holding every bolt with its washer and nut,
        /// or, with split bolts, as separate bolt, nut and washer entities. The head sits on the +Z
        /// side of the bolt group, the washer and nut on the other side of the joint.
        /// </summary>
        private void ProcessBoltGroup(BoltGroup teklaBoltGroup, StruWalkerModel struwalkerModel, Model teklaModel)
        {
            // Add returns false when the ID is already in mBoltMap, so each bolt group is exported
            // only once.
            if (!mBoltMap.Add(teklaBoltGroup.Identifier.ID))
            {
                return;
            }
            var workPlaneHandler = teklaModel.GetWorkPlaneHandler();
            TransformationPlane oldWorkPlane = workPlaneHandler.GetCurrentTransformationPlane();
            // All bolt solids are built in global coordinates. That is why CreateBoltEntity places
            // them with the identity matrix.
            workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane());
            teklaBoltGroup.Select();

            TeklaGeometry.CoordinateSystem boltCoords = teklaBoltGroup.GetCoordinateSystem();
            Vector3 axisX = ConvertDirection(boltCoords.AxisX);
            Vector3 axisZ = ConvertDirection(boltCoords.AxisZ());
            Vector3 axisY = axisZ * axisX;
            double diameter = teklaBoltGroup.BoltSize;
            string nutName = string.Empty, washerName = string.Empty;
            // A failed read leaves the name empty, and an empty name means no washer or nut is
            // built for the group.
            teklaBoltGroup.GetReportProperty(TeklaAttributes.NutNameReportKey, ref nutName);
            teklaBoltGroup.GetReportProperty(TeklaAttributes.WasherNameReportKey, ref washerName);
            var boltType = mBoltHoleManager.GetBoltType(teklaBoltGroup.BoltStandard);

            double washerThickness, washerOuterDiameter, washerInnerDiameter, nutHeight, nutSpan, nutInnerDiameter;
            // Parameters are looked up even for empty names; they are used only when the matching
            // name is set.
            mBoltHoleManager.GetWasherParameters(washerName, diameter, out washerThickness, out washerOuterDiameter, out washerInnerDiameter);
            mBoltHoleManager.GetNutParameters(nutName, diameter, out nutHeight, out nutSpan, out nutInnerDiameter);

            var bolts = new BrepSolid();
            var nuts = new BrepSolid();
            var washers = new BrepSolid();
            foreach (Point position in teklaBoltGroup.BoltPositions)
            {
                Vector3 centre = ConvertPosition(position);
                // The head frame sits half the cut length along +Z from the bolt position. For a
                // cut length of 40, that is 20 above the position.
                var headCoords = new CoordSystem(axisX, axisY, axisZ, centre + (0.5 * teklaBoltGroup.CutLength) * axisZ);
                AddLumps(bolts, CreateBolt(headCoords, boltType, teklaBoltGroup.BoltStandard, diameter, teklaBoltGroup.Length));

                // The nut side starts half the cut length along -Z, which is 20 below for a cut
                // length of 40.
                Vector3 nutSide = centre - (0.5 * teklaBoltGroup.CutLength) * axisZ;
                if (!string.IsNullOrEmpty(washerName))
                {
                    // Negating both Y and Z turns the frame to face -Z while keeping it
                    // right-handed. The nut is then pushed out by the washer thickness: with a
                    // washer 3 thick, the nut starts at 23 below.
                    AddLumps(washers, mBoltLogic.CreateWasher(new CoordSystem(axisX, -axisY, -axisZ, nutSide), washerThickness, washerOuterDiameter, washerInnerDiameter));
                    nutSide = nutSide - washerThickness * axisZ;
                }
                if (!string.IsNullOrEmpty(nutName))
                {
                    AddLumps(nuts, mBoltLogic.CreateHexNut(new CoordSystem(axisX, -axisY, -axisZ, nutSide), nutHeight, nutSpan));
                }
            }
            // The plane is restored once all solids are built; the rest of the method uses them in
            // global coordinates.
            workPlaneHandler.SetCurrentTransformationPlane(oldWorkPlane);
            teklaBoltGroup.Select();

            // Without split bolts, the washer and nut lumps are moved into the bolt solid, so one
            // entity holds everything.
            if (!mSplitBolts)
            {
                bolts.MoveLumps(washers);
                bolts.MoveLumps(nuts);
            }
            // The bolt entity is always created, even when the group has no positions and its
            // solid is empty.
            var boltEntity = CreateBoltEntity(teklaBoltGroup, bolts, struwalkerModel);
            boltEntity.SetAttribute(BoltTypeKey, boltType.ToString());
            boltEntity.SetAttribute(SizeAttributeKey, (Length)diameter);
            if (mSplitBolts)
            {
                // With split bolts, a washer or nut entity is created only when its name was read.
                if (!string.IsNullOrEmpty(washerName))
                {
                    var washerEntity = CreateBoltEntity(teklaBoltGroup, washers, struwalkerModel);
                    washerEntity.SetAttribute(WasherTypeKey, washerName);
                    washerEntity.SetAttribute(InnerDiameterKey, (Length)washerInnerDiameter);
                }
                if (!string.IsNullOrEmpty(nutName))
                {
                    var nutEntity = CreateBoltEntity(teklaBoltGroup, nuts, struwalkerModel);
                    nutEntity.SetAttribute(NutTypeKey, nutName);
                    nutEntity.SetAttribute(InnerDiameterKey, (Length)nutInnerDiameter);
                }
            }
        }

        /// <summary>
        /// Builds the bolt from head parameters chosen by type: BoltCSK uses a single combined
        /// call, BoltCup gets a shaft plus a cup head, and every other type gets a shaft plus a hex
        /// head made with CreateHexNut from the head height and size.
        /// </summary>
        private BrepSolid CreateBolt(CoordSystem headCoords, ScrewItemType boltType, string boltStandard, double diameter, double length)
        {
            double headHeight, headSize;
            switch (boltType)
            {
                case ScrewItemType.BoltCSK:
                    mBoltHoleManager.GetCSKBoltHeadParameters(boltStandard, diameter, out headSize);
                    return mBoltLogic.CreateCSKBolt(headCoords, diameter, headSize, length);
                case ScrewItemType.BoltCup:
                    mBoltHoleManager.GetCupHeadParameters(boltStandard, diameter, out headHeight, out headSize);
                    var cupBolt = mBoltLogic.CreateBoltShaft(headCoords, diameter, length);
                    AddLumps(cupBolt, mBoltLogic.CreateCupHead(headCoords, headHeight, headSize));
                    return cupBolt;
                default:
                    mBoltHoleManager.GetXOXBoltHeadParameters(boltStandard, diameter, out headHeight, out headSize);
                    var bolt = mBoltLogic.CreateBoltShaft(headCoords, diameter, length);
                    AddLumps(bolt, mBoltLogic.CreateHexNut(headCoords, headHeight, headSize));
                    return bolt;
            }
        }

        /// <summary>
        /// A null target or a null source is ignored; otherwise the lumps of solid are moved into
        /// target.
        /// </summary>
        private static void AddLumps(BrepSolid target, BrepSolid solid)
        {
            if (target != null && solid != null)
            {
                target.MoveLumps(solid);
            }
        }

        /// <summary>
        /// Every bolt, washer and nut entity gets the colour ClassColours[1], the same attributes,
        /// the group's standard and the bolt count. It is added to the model but to no assembly.
        /// </summary>
        private Entity CreateBoltEntity(BoltGroup teklaBoltGroup, BrepSolid solid, StruWalkerModel struwalkerModel)
        {
            // Bolt solids are built in model coordinates.
            var boltEntity = new Entity(struwalkerModel, new Body(struwalkerModel, solid, false), Matrix4.Identity, ClassColours[1]);
            // Passing null means bolt entities get no assembly number.
            ApplyAttributes(teklaBoltGroup, boltEntity, null);
            boltEntity.SetAttribute(BoltStandardKey, teklaBoltGroup.BoltStandard);
            boltEntity.SetAttribute(BoltCountKey, teklaBoltGroup.BoltPositions.Count);
            struwalkerModel.AddEntity(boltEntity);
            return boltEntity;
        }

        /// <summary>
        /// A weld keeps its process, inspection, electrode and both sides' type, size, contour and
        /// finish, and the GUIDs of the parts it joins.
        /// </summary>
        private void ProcessWeld(BaseWeld teklaWeld, StruWalkerModel struwalkerModel, Model teklaModel)
        {
            // Welds are not checked against any map, so each call adds another weld record to the
            // model.
            var weld = new Weld(struwalkerModel);
            string guid = string.Empty;
            teklaWeld.GetReportProperty(TeklaAttributes.GuidReportKey, ref guid);
            weld.Guid = guid;
            // A missing main or secondary object gives an empty GUID through GetGuid.
            weld.MainPartGuid = GetGuid(teklaWeld.MainObject);
            weld.SecondaryPartGuid = GetGuid(teklaWeld.SecondaryObject);
            weld.Process = ConvertWeldProcess(teklaWeld.ProcessType);
            weld.NDTInspection = ConvertWeldNDTInspection(teklaWeld.NDTInspection);
            weld.ElectrodeClassification = ConvertWeldElectrodeClassification(teklaWeld.ElectrodeClassification);
            weld.TypeAbove = ConvertWeldType(teklaWeld.TypeAbove);
            weld.TypeBelow = ConvertWeldType(teklaWeld.TypeBelow);
            weld.ContourAbove = ConvertWeldContour(teklaWeld.ContourAbove);
            weld.ContourBelow = ConvertWeldContour(teklaWeld.ContourBelow);
            weld.FinishAbove = ConvertWeldFinish(teklaWeld.FinishAbove);
            weld.FinishBelow = ConvertWeldFinish(teklaWeld.FinishBelow);
            weld.SizeAbove = teklaWeld.SizeAbove;
            weld.SizeBelow = teklaWeld.SizeBelow;
            double length = 0.0;
            // If the length cannot be read, the weld length is 0.
            teklaWeld.GetReportProperty(TeklaAttributes.LengthReportKey, ref length);
            weld.Length = length;
            struwalkerModel.AddWeld(weld);
        }

        /// <summary>
        /// Returns an empty string for a null object or when the GUID cannot be read.
        /// </summary>
        private static string GetGuid(ModelObject teklaObject)
        {
            string guid = string.Empty;
            if (teklaObject != null)
            {
                teklaObject.GetReportProperty(TeklaAttributes.GuidReportKey, ref guid);
            }
            return guid;
        }

        /// <summary>
        /// Creates the list for a position the first time it is met and keeps items in the order
        /// they were added; the same item can be added more than once.
        /// </summary>
        private static void AddToPositionMap<T>(Dictionary<string, List<T>> positionMap, string position, T item)
        {
            List<T> items;
            if (!positionMap.TryGetValue(position, out items))
            {
                items = new List<T>();
                positionMap.Add(position, items);
            }
            items.Add(item);
        }
        #endregion
    }
}
