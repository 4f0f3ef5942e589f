// Replacement for a library that cannot be had: one object of a review model
// (AC.Applications.StruWalker.Controls.Entity): a body placed by a transform, with a colour and
// attributes.
using System.Drawing;
using AC.Shared.Geometry;

namespace AC.Applications.StruWalker.Controls
{
    public class Entity : AttributeHolder
    {
        /// <param name="transform">Maps the body's local coordinates to global.</param>
        public Entity(StruWalkerModel model, Body body, Matrix4 transform, Color color)
            : base(model)
        {
            Body = body;
            EntityTransform = transform;
            Color = color;
        }

        public Body Body { get; }

        public Matrix4 EntityTransform { get; }

        public Color Color { get; }
    }
}
