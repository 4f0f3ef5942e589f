// Replacement for a library that cannot be had: an assembly of a review model
// (AC.Applications.StruWalker.Controls.Assembly): entities, child assemblies and attributes.
using System.Collections.Generic;

namespace AC.Applications.StruWalker.Controls
{
    public class Assembly : AttributeHolder
    {
        private readonly List<Entity> mEntities = new List<Entity>();
        private readonly List<Assembly> mChildren = new List<Assembly>();

        public Assembly(StruWalkerModel model)
            : base(model)
        {
        }

        public IEnumerable<Entity> Entities
        {
            get { return mEntities.AsReadOnly(); }
        }

        public void AddEntity(Entity entity)
        {
            if (entity != null)
            {
                mEntities.Add(entity);
            }
        }

        public void AddChildAssembly(Assembly child)
        {
            if (child != null && !ReferenceEquals(child, this) && !mChildren.Contains(child))
            {
                mChildren.Add(child);
            }
        }

        /// <summary>
        /// The direct children, or with <paramref name="recursive"/> all descendants (each once,
        /// parents before their children).
        /// </summary>
        public IEnumerable<Assembly> GetChildAssemblies(bool recursive)
        {
            if (!recursive)
            {
                return mChildren.AsReadOnly();
            }
            var result = new List<Assembly>();
            var seen = new HashSet<Assembly> { this };
            var pending = new Queue<Assembly>(mChildren);
            while (pending.Count > 0)
            {
                var assembly = pending.Dequeue();
                if (!seen.Add(assembly))
                {
                    continue;
                }
                result.Add(assembly);
                foreach (var child in assembly.mChildren)
                {
                    pending.Enqueue(child);
                }
            }
            return result;
        }
    }
}
