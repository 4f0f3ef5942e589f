/*
 * Holds Tekla property names as string constants and groups them into static ArrayLists. Each list
 * covers one object kind (assembly, part, rebar, bolt, nut or washer) and the value type its name
 * gives: string, double or integer. Many keys, such as GUID, LENGTH and LOT_NUMBER, sit in several
 * lists, and each list's order matches the column comment above it. The lists are built once, when
 * the class is first used, and every caller shares them.
 */
using System;
using System.Collections;

namespace BIMReview
{
    /// <summary>
    /// The fields cannot be reassigned, but any caller can still change the contents of an
    /// ArrayList, and that change would be seen by every other user of the class.
    /// </summary>
    public static class TeklaAttributes
    {
        /// <summary>
        /// Read as a string by the assembly, part, rebar and bolt lists. Nuts and washers use their
        /// own NUT.GUID and WASHER.GUID keys instead.
        /// </summary>
        public static readonly string GuidReportKey = "GUID";
        /// <summary>
        /// ASSEMBLY_POS appears in every string list except the rebar one.
        /// </summary>
        public static readonly string AssemblyPositionReportKey = "ASSEMBLY_POS";
        /// <summary>
        /// PART_POS is read for parts and bolts only, and REBAR_POS only in the rebar list.
        /// </summary>
        public static readonly string PartPositionReportKey = "PART_POS";
        public static readonly string RebarPositionReportKey = "REBAR_POS";

        public static readonly string PrelimAssemblyMarkUserPropertyKey = "PRELIM_ASSEM_MARK";
        public static readonly string PrelimMarkUserPropertyKey = "PRELIM_MARK";

        /// <summary>
        /// Use for the 'Assembly name' Section on the report.
        /// </summary>
        public static readonly string AssemblyNamePropertyKey = "ASSEMBLY.ASSEMBLY_NAME";

        /// <summary>
        /// This is used for the 'Assembly Grid Location' section on the report.
        /// </summary>
        public static readonly string AssemblyGridLocationPropertyKey = "ASSEMBLY_POSITION_CODE";

        /// <summary>
        /// NAME and FINISH appear only in the bolt string list. PROFILE, ASSEMBLY.ASSEMBLY_NAME and
        /// PROFILE_TYPE appear only in the part string list, and ASSEMBLY_POSITION_CODE only in the
        /// assembly string list.
        /// </summary>
        public static readonly string NamePropertyKey = "NAME";
        public static readonly string FinishPropertyKey = "FINISH";
        public static readonly string ProfilePropertyKey = "PROFILE";

        /// <summary>
        /// Read as an integer, for parts only.
        /// </summary>
        public static readonly string IsPolyBeamPropertyKey = "IS_POLYBEAM";

        /// <summary>
        /// LENGTH through WEIGHT_GROSS, then COG_X to COG_Z, form the first thirteen entries of
        /// both the assembly and part double lists, in the same order. RADIUS comes before AREA in
        /// the lists even though it is declared after it. Bolts read only WEIGHT, LENGTH and
        /// LENGTH_GROSS from this group.
        /// </summary>
        public static readonly string LengthReportKey = "LENGTH";
        public static readonly string GrossLengthReportKey = "LENGTH_GROSS";
        public static readonly string WidthReportKey = "WIDTH";
        public static readonly string HeightReportKey = "HEIGHT";
        public static readonly string AreaReportKey = "AREA";
        public static readonly string RadiusReportKey = "RADIUS";
        public static readonly string VolumeReportKey = "VOLUME";
        public static readonly string WeightReportKey = "WEIGHT";
        public static readonly string NetWeightReportKey = "WEIGHT_NET";
        public static readonly string GrossWeightReportKey = "WEIGHT_GROSS";
        /// <summary>
        /// The one lower-case key; it is read as a double, for parts only, right after the shared
        /// block.
        /// </summary>
        public static readonly string CamberReportKey = "cambering";
        /// <summary>
        /// These three close the part double list and are read for parts only.
        /// PROFILE.PLATE_THICKNESS is also the last entry in the part integer list.
        /// </summary>
        public static readonly string ProfileDensity = "MATERIAL.PROFILE_DENSITY";
        public static readonly string PlateDensity = "MATERIAL.PLATE_DENSITY";
        public static readonly string PlateThickness = "PROFILE.PLATE_THICKNESS";
        public static readonly string ProfileType = "PROFILE_TYPE";
        /// <summary>
        /// The centre-of-gravity keys fill positions 11 to 13 of both the assembly and part double
        /// lists.
        /// </summary>
        public static readonly string CogXReportKey = "COG_X";
        public static readonly string CogYReportKey = "COG_Y";
        public static readonly string CogZReportKey = "COG_Z";

        /// <summary>
        /// LOT_NUMBER is the first integer entry for assemblies and parts and is the whole bolt
        /// integer list. LOT_NAME is read as a string for the same three kinds.
        /// </summary>
        public static readonly string LotNumberReportKey = "LOT_NUMBER";
        public static readonly string LotNameReportKey = "LOT_NAME";

        /// <summary>
        /// Read as an integer, for parts only, between IS_POLYBEAM and the drawing dates.
        /// </summary>
        public static readonly string LockedReportKey = "OBJECT_LOCKED";

        /// <summary>
        /// For both assemblies and parts, DRAWING.NAME, DRAWING.REVISION.LAST_TEXT1 and
        /// DRAWING.REVISION.MARK are read as strings. The create, modify, issue and revision-create
        /// dates and the revision number are read as integers, in that order.
        /// </summary>
        public static readonly string DrawingNameReportKey = "DRAWING.NAME";
        public static readonly string DrawingCreateDateReportKey = "DRAWING.DATE_CREATE";
        public static readonly string DrawingModifyDateReportKey = "DRAWING.DATE_MODIFY";
        public static readonly string DrawingIssueDateReportKey = "DRAWING.DATE_ISSUE";
        public static readonly string DrawingApprovalDateReportKey = "DR_APPROVAL_DATE";
        public static readonly string DrawingRevisionDateReportKey = "DRAWING.REVISION.DATE_CREATE";
        public static readonly string DrawingRevisionReportKey = "DRAWING.REVISION.MARK";
        public static readonly string DrawingRevisionNumberReportKey = "DRAWING.REVISION.NUMBER";
        public static readonly string DrawingLastRevisionDateReportKey = "DRAWING.REVISION.DATE_LAST";
        public static readonly string DrawingLastRevisionReportKey = "DRAWING.REVISION.LAST";
        public static readonly string DrawingLastRevisionTextReportKey = "DRAWING.REVISION.LAST_TEXT1";

        /// <summary>
        /// NUT.WEIGHT, NUT.INNER_DIAMETER and NUT.DIAMETER make up the nut double list, and
        /// NUT.NUMBER is the whole nut integer list.
        /// </summary>
        public static readonly string NutWeightReportKey = "NUT.WEIGHT";
        public static readonly string NutTypeReportKey = "NUT.TYPE";
        /// <summary>
        /// The second nut string list swaps NUT.TYPE2 and NUT.NAME2 into the type and name slots.
        /// It keeps ASSEMBLY_POS first and NUT.GUID last, so both nut lists have the same shape.
        /// </summary>
        public static readonly string NutTwoTypeReportKey = "NUT.TYPE2";
        public static readonly string NutCountReportKey = "NUT.NUMBER";
        public static readonly string NutNameReportKey = "NUT.NAME";
        public static readonly string NutTwoNameReportKey = "NUT.NAME2";
        public static readonly string NutInnerDiameterReportKey = "NUT.INNER_DIAMETER";
        public static readonly string NutGUIDReportKey = "NUT.GUID";
        public static readonly string NutDiameterReportKey = "NUT.DIAMETER";
        /// <summary>
        /// Washers follow the nut pattern with three string lists. Each keeps ASSEMBLY_POS,
        /// WASHER.GUID and WASHER.MATERIAL in the same slots and swaps in TYPE and NAME, TYPE2 and
        /// NAME2, or TYPE3 and NAME3. The double list is weight, inner diameter and diameter, and
        /// WASHER.NUMBER is the whole washer integer list.
        /// </summary>
        public static readonly string WasherDiameterReportKey = "WASHER.DIAMETER";
        public static readonly string WasherGUIDReportKey = "WASHER.GUID";
        public static readonly string WasherInnerDiameterReportKey = "WASHER.INNER_DIAMETER";
        public static readonly string WasherMaterialReportKey = "WASHER.MATERIAL";
        public static readonly string WasherNameReportKey = "WASHER.NAME";
        public static readonly string WasherTwoNameReportKey = "WASHER.NAME2";
        public static readonly string WasherThreeNameReportKey = "WASHER.NAME3";
        public static readonly string WasherCountReportKey = "WASHER.NUMBER";
        public static readonly string WasherTypeReportKey = "WASHER.TYPE";
        public static readonly string WasherTwoTypeReportKey = "WASHER.TYPE2";
        public static readonly string WasherThreeTypeReportKey = "WASHER.TYPE3";
        public static readonly string WasherWeightReportKey = "WASHER.WEIGHT";

        /// <summary>
        /// Last entry of the bolt double list. Static readonly fields are initialised in textual
        /// order, so every key must be declared above the lists that use it; otherwise those lists
        /// would hold null in its place.
        /// </summary>
        public static readonly string BoltMaterialLengthReportKey = "BOLT_MATERIAL_LENGTH";

        //Columns: GUID, AssemblyPosition, LotName, DrawingName, DrawingLastRevisonText, AssemblyGridLocation, DrawingRevision
        public static readonly ArrayList AssemblyStringReportProperties = new ArrayList
        {
            GuidReportKey,
            AssemblyPositionReportKey,
            LotNameReportKey,
            DrawingNameReportKey,
            DrawingLastRevisionTextReportKey,
            AssemblyGridLocationPropertyKey,
            DrawingRevisionReportKey
        };

        //Columns: Length, GrossLength, Width, Height, Radius, Area, Volume, Weight, NetWeight, GrossWeight, CogX, CogY, CogZ
        public static readonly ArrayList AssemblyDoubleReportProperties = new ArrayList
        {
            LengthReportKey,
            GrossLengthReportKey,
            WidthReportKey,
            HeightReportKey,
            RadiusReportKey,
            AreaReportKey,
            VolumeReportKey,
            WeightReportKey,
            NetWeightReportKey,
            GrossWeightReportKey,
            CogXReportKey,
            CogYReportKey,
            CogZReportKey
        };

        //Columns: LotNumber, DrawingDateCreate, DrawingDateModify, DrawingDateIssue, DrawingRevisionDate, DrawingRevisionNumber
        public static readonly ArrayList AssemblyIntegerReportProperties = new ArrayList
        {
            LotNumberReportKey,
            DrawingCreateDateReportKey,
            DrawingModifyDateReportKey,
            DrawingIssueDateReportKey,
            DrawingRevisionDateReportKey,
            DrawingRevisionNumberReportKey
        };

        //Columns: GUID, AssemblyPosition, PartPosition, AssemblyName, ProfileName, LotName, DrawingName, LastRevisionText, ProfileType, DrawingRevision
        public static readonly ArrayList PartStringReportProperties = new ArrayList
        {
            GuidReportKey,
            AssemblyPositionReportKey,
            PartPositionReportKey,
            AssemblyNamePropertyKey,
            ProfilePropertyKey,
            LotNameReportKey,
            DrawingNameReportKey,
            DrawingLastRevisionTextReportKey,
            ProfileType,
            DrawingRevisionReportKey
        };

        // Columns: Length, GrossLength, Width, Height, Radius, Area, Volume, Weight, NetWeight, GrossWeight, CogX, CogY, CogZ, Camber, ProfileDensity, PlateDensity, PlateThickness 
        public static readonly ArrayList PartDoubleReportProperties = new ArrayList
        {
            LengthReportKey,
            GrossLengthReportKey,
            WidthReportKey,
            HeightReportKey,
            RadiusReportKey,
            AreaReportKey,
            VolumeReportKey,
            WeightReportKey,
            NetWeightReportKey,
            GrossWeightReportKey,
            CogXReportKey,
            CogYReportKey,
            CogZReportKey,
            CamberReportKey,
            ProfileDensity,
            PlateDensity,
            PlateThickness
        };

        //Columns: LotNumber, IsPolyBeam, Locked, DrawingDateCreate, DrawingDateModify, DrawingDateIssue, DrawingRevisionDate, DrawingRevisionNumber, PlateThickness 
        public static readonly ArrayList PartIntegerReportProperties = new ArrayList
        {
            LotNumberReportKey,
            IsPolyBeamPropertyKey,
            LockedReportKey,
            DrawingCreateDateReportKey,
            DrawingModifyDateReportKey,
            DrawingIssueDateReportKey,
            DrawingRevisionDateReportKey,
            DrawingRevisionNumberReportKey,
            PlateThickness
        };

        /// <summary>
        /// Rebar has only this string list, holding GUID then REBAR_POS; no double or integer rebar
        /// list is defined.
        /// </summary>
        public static readonly ArrayList RebarStringReportProperties = new ArrayList
        {
            GuidReportKey,
            RebarPositionReportKey
        };

        //Columns: GUID, AssemblyPosition, PartPosition, LotName, Name, Finish
        public static readonly ArrayList BoltStringReportProperties = new ArrayList
        {
            GuidReportKey,
            AssemblyPositionReportKey,
            PartPositionReportKey,
            LotNameReportKey,
            NamePropertyKey,
            FinishPropertyKey
        };

        //Columns: Weight, Length, GrossLength, MaterialLength
        public static readonly ArrayList BoltDoubleReportProperties = new ArrayList
        {
            WeightReportKey,
            LengthReportKey,
            GrossLengthReportKey,
            BoltMaterialLengthReportKey
        };

        //Columns: LotNumber
        public static readonly ArrayList BoltIntegerReportProperties = new ArrayList
        {
            LotNumberReportKey
        };

        //Columns: AssemblyPosition, Type, Name, GUID
        public static readonly ArrayList NutStringReportProperties = new ArrayList
        {
            AssemblyPositionReportKey,
            NutTypeReportKey,
            NutNameReportKey,
            NutGUIDReportKey
        };

        //Columns: Weight, InnerDiameter, Diameter
        public static readonly ArrayList NutDoubleReportProperties = new ArrayList
        {
            NutWeightReportKey,
            NutInnerDiameterReportKey,
            NutDiameterReportKey
        };

        //Columns: Count
        public static readonly ArrayList NutIntegerReportProperties = new ArrayList
        {
            NutCountReportKey
        };

        //Columns: AssemblyPosition, Type, Name, GUID
        public static readonly ArrayList NutTwoStringReportProperties = new ArrayList
        {
            AssemblyPositionReportKey,
            NutTwoTypeReportKey,
            NutTwoNameReportKey,
            NutGUIDReportKey
        };

        //Columns: AssemblyPosition, Type, Name, GUID, Material
        public static readonly ArrayList WasherStringReportProperties = new ArrayList
        {
            AssemblyPositionReportKey,
            WasherTypeReportKey,
            WasherNameReportKey,
            WasherGUIDReportKey,
            WasherMaterialReportKey
        };

        //Columns: Weight, InnerDiameter, Diameter
        public static readonly ArrayList WasherDoubleReportProperties = new ArrayList
        {
            WasherWeightReportKey,
            WasherInnerDiameterReportKey,
            WasherDiameterReportKey
        };

        //Columns: Count
        public static readonly ArrayList WasherIntegerReportProperties = new ArrayList
        {
            WasherCountReportKey
        };

        //Columns: AssemblyPosition, Type, Name, GUID, Material
        public static readonly ArrayList WasherTwoStringReportProperties = new ArrayList
        {
            AssemblyPositionReportKey,
            WasherTwoTypeReportKey,
            WasherTwoNameReportKey,
            WasherGUIDReportKey,
            WasherMaterialReportKey
        };

        //Columns: AssemblyPosition, Type, Name, GUID, Material
        public static readonly ArrayList WasherThreeStringReportProperties = new ArrayList
        {
            AssemblyPositionReportKey,
            WasherThreeTypeReportKey,
            WasherThreeNameReportKey,
            WasherGUIDReportKey,
            WasherMaterialReportKey
        };
    }
}
