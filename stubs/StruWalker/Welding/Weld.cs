// Replacement for a library that cannot be had: a weld of a review model
// (AC.Applications.StruWalker.Controls.Welding.Weld) with its classification enums. Sizes and
// length are in mm.
using AC.Applications.StruWalker.Controls;

namespace AC.Applications.StruWalker.Controls.Welding
{
    public class Weld
    {
        public enum WeldStandard
        {
            ISO,
            AISC
        }

        public enum WeldProcessEnum
        {
            Unknown,
            Fold,
            Flux,
            Manual,
            MIG,
            Submerged,
            TIG
        }

        public enum WeldNDTInspectionEnum
        {
            None,
            Single,
            Liquid,
            Radiographic,
            Ultrasonic,
            Visual
        }

        public enum WeldElectrodeClassificationEnum
        {
            None,
            E38,
            E43,
            E49,
            E55,
            E57,
            E62
        }

        public enum WeldTypeEnum
        {
            None,
            EdgeFlange,
            SquareGrooveSquareButt,
            BevelGrooveSingleVButt,
            BevelGrooveSingleBevelButt,
            SingleVButtWithBroadRootFace,
            SingleBevelButtWithBroadRootFace,
            UGrooveSingleUButt,
            JGrooveJButt,
            BevelBacking,
            Fillet,
            Plug,
            Spot,
            Seam,
            Slot,
            FlareBevelGroove,
            FlareVGroove,
            CornerFlange,
            PartialPenetrationSingleBevelButtPlusFillet,
            PartialPenetrationSquareGroovePlusFillet,
            MeltThrough,
            SteepFlankedBevelGrooveSingleVButt,
            SteepFlankedBevelGrooveSingleBevelButt,
            Edge,
            IsoSurfacing,
            Fold,
            Inclined
        }

        public enum WeldContourEnum
        {
            None,
            Concave,
            Convex,
            Flush
        }

        public enum WeldFinishEnum
        {
            None,
            ChipGrindFlush,
            HammerProfile,
            Machined,
            Sharpened,
            SquareHeadBack
        }

        // Names of the attribute definitions EnsureAttributeDefinitions adds, one per weld field.
        private static readonly string[] StringAttributeNames =
        {
            "GUID",
            "Weld Main Part GUID",
            "Weld Secondary Part GUID",
            "Weld Process",
            "Weld NDT Inspection",
            "Weld Electrode Classification",
            "Weld Type Above",
            "Weld Type Below",
            "Weld Contour Above",
            "Weld Contour Below",
            "Weld Finish Above",
            "Weld Finish Below"
        };

        private static readonly string[] LengthAttributeNames =
        {
            "Weld Size Above",
            "Weld Size Below",
            "Weld Length"
        };

        public Weld(StruWalkerModel model)
        {
            ParentModel = model;
        }

        internal StruWalkerModel ParentModel { get; }

        public string Guid { get; set; }

        public string MainPartGuid { get; set; }

        public string SecondaryPartGuid { get; set; }

        public WeldProcessEnum Process { get; set; }

        public WeldNDTInspectionEnum NDTInspection { get; set; }

        public WeldElectrodeClassificationEnum ElectrodeClassification { get; set; }

        public WeldTypeEnum TypeAbove { get; set; }

        public WeldTypeEnum TypeBelow { get; set; }

        public WeldContourEnum ContourAbove { get; set; }

        public WeldContourEnum ContourBelow { get; set; }

        public WeldFinishEnum FinishAbove { get; set; }

        public WeldFinishEnum FinishBelow { get; set; }

        public double SizeAbove { get; set; }

        public double SizeBelow { get; set; }

        public double Length { get; set; }

        /// <summary>
        /// Adds to the model, where missing, one attribute definition per weld field ("GUID",
        /// "Weld Process", "Weld Type Above", ... as string; "Weld Size Above", "Weld Size Below"
        /// and "Weld Length" as Length).
        /// </summary>
        public static void EnsureAttributeDefinitions(StruWalkerModel model)
        {
            if (model == null)
            {
                return;
            }
            foreach (var name in StringAttributeNames)
            {
                model.AddAttributeDefinition(name, typeof(string));
            }
            foreach (var name in LengthAttributeNames)
            {
                model.AddAttributeDefinition(name, typeof(AC.Shared.Utility.Length));
            }
        }
    }
}
