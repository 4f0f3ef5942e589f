// Replacement for a library that cannot be had: the geometry of an entity
// (AC.Applications.StruWalker.Controls.Body): a solid, plus attributes of its own.
using AC.Shared.Geometry.SolidModel;

namespace AC.Applications.StruWalker.Controls
{
    public class Body : AttributeHolder
    {
        /// <param name="transparent">Kept with the body and written to the file.</param>
        public Body(StruWalkerModel model, ISolid solid, bool transparent)
            : base(model)
        {
            SourceSolid = solid;
            Transparent = transparent;
        }

        /// <summary>
        /// The body's solid; setting it replaces the geometry.
        /// </summary>
        public ISolid SourceSolid { get; set; }

        internal bool Transparent { get; }

        /// <summary>
        /// An editable copy of the body's solid (empty when the body has none).
        /// </summary>
        public BrepSolid ExtractBrepSolid()
        {
            var brep = SourceSolid as BrepSolid;
            return brep == null ? new BrepSolid() : brep.Copy();
        }
    }
}
