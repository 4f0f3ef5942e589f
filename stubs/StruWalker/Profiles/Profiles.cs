// Replacement for a library that cannot be had: the viewer's cross-section profiles
// (AC.Applications.StruWalker.Controls.Profiles). Each subclass reports its own Shape.
// All dimensions are in mm.

namespace AC.Applications.StruWalker.Controls.Profiles
{
    public abstract class Profile
    {
        public enum ShapeEnum
        {
            I_PROFILE,
            U_PROFILE,
            T_PROFILE,
            L_PROFILE,
            RHS_PROFILE,
            CHS_PROFILE
        }

        protected Profile(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public abstract ShapeEnum Shape { get; }
    }

    /// <summary>
    /// I (H) section.
    /// </summary>
    public class IProfile : Profile
    {
        public IProfile(string name)
            : base(name)
        {
        }

        public override ShapeEnum Shape
        {
            get { return ShapeEnum.I_PROFILE; }
        }

        public double Width { get; set; }

        public double Depth { get; set; }

        public double WebThickness { get; set; }

        public double FlangeThickness { get; set; }

        public double FilletRadius { get; set; }

        public double FlangeEdgeRadius { get; set; }

        public double FlangeSlope { get; set; }
    }

    /// <summary>
    /// U (channel) section.
    /// </summary>
    public class UProfile : Profile
    {
        public UProfile(string name)
            : base(name)
        {
        }

        public override ShapeEnum Shape
        {
            get { return ShapeEnum.U_PROFILE; }
        }

        public double FlangeWidth { get; set; }

        public double Depth { get; set; }

        public double WebThickness { get; set; }

        public double FlangeThickness { get; set; }

        public double FilletRadius { get; set; }

        public double EdgeRadius { get; set; }

        public double FlangeSlope { get; set; }
    }

    /// <summary>
    /// T section.
    /// </summary>
    public class TProfile : Profile
    {
        public TProfile(string name)
            : base(name)
        {
        }

        public override ShapeEnum Shape
        {
            get { return ShapeEnum.T_PROFILE; }
        }

        public double Depth { get; set; }

        public double FlangeWidth { get; set; }

        public double WebThickness { get; set; }

        public double FlangeThickness { get; set; }

        public double FilletRadius { get; set; }

        public double FlangeEdgeRadius { get; set; }

        public double FlangeSlope { get; set; }
    }

    /// <summary>
    /// L (angle) section.
    /// </summary>
    public class LProfile : Profile
    {
        public LProfile(string name)
            : base(name)
        {
        }

        public override ShapeEnum Shape
        {
            get { return ShapeEnum.L_PROFILE; }
        }

        public double Depth { get; set; }

        public double Width { get; set; }

        public double Thickness { get; set; }

        public double FilletRadius { get; set; }

        public double EdgeRadius { get; set; }
    }

    /// <summary>
    /// Rectangular hollow section.
    /// </summary>
    public class RHSProfile : Profile
    {
        public RHSProfile(string name)
            : base(name)
        {
        }

        public override ShapeEnum Shape
        {
            get { return ShapeEnum.RHS_PROFILE; }
        }

        public double Height { get; set; }

        public double Width { get; set; }

        public double Thickness { get; set; }

        public double OuterFilletRadius { get; set; }

        public double InnerFilletRadius { get; set; }
    }

    /// <summary>
    /// Circular hollow section; OuterRadius is a radius (diameter / 2).
    /// </summary>
    public class CHSProfile : Profile
    {
        public CHSProfile(string name)
            : base(name)
        {
        }

        public override ShapeEnum Shape
        {
            get { return ShapeEnum.CHS_PROFILE; }
        }

        public double OuterRadius { get; set; }

        public double Thickness { get; set; }
    }
}
