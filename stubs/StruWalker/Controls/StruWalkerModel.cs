// Replacement for a library that cannot be had: one model of a review document
// (AC.Applications.StruWalker.Controls.StruWalkerModel): attribute definitions, entities,
// assemblies, welds, grid, attached files and Gantt charts.
using System;
using System.Collections.Generic;
using System.Linq;
using AC.Applications.StruWalker.Controls.Welding;
using AC.Shared.Geometry;

namespace AC.Applications.StruWalker.Controls
{
    public class StruWalkerModel
    {
        public enum ModelSource
        {
            TeklaStructures,
            GlobalStructures
        }

        private readonly List<AttributeDefinition> mAttributeDefinitions = new List<AttributeDefinition>();
        private readonly List<Entity> mEntities = new List<Entity>();
        private readonly List<Assembly> mAssemblies = new List<Assembly>();
        private readonly List<Weld> mWelds = new List<Weld>();
        private readonly Dictionary<AttributeDefinition, GanttChartDocument> mGanttCharts = new Dictionary<AttributeDefinition, GanttChartDocument>();

        public StruWalkerModel(ModelSource source)
        {
            Source = source;
            WeldStandard = Weld.WeldStandard.ISO;
            ModelTransform = Matrix4.Identity;
            Grid = new Grid();
            DrawingsContainer = new DrawingsContainer();
            CamFileContainer = new CamFileContainer();
        }

        public ModelSource Source { get; }

        public string Name { get; set; }

        public string Identifier { get; set; }

        public Weld.WeldStandard WeldStandard { get; set; }

        public Matrix4 ModelTransform { get; set; }

        public Grid Grid { get; set; }

        public IEnumerable<AttributeDefinition> AttributeDefinitions
        {
            get { return mAttributeDefinitions.AsReadOnly(); }
        }

        public ICollection<Entity> Entities
        {
            get { return mEntities; }
        }

        public ICollection<Assembly> Assemblies
        {
            get { return mAssemblies; }
        }

        public ICollection<Weld> Welds
        {
            get { return mWelds; }
        }

        public DrawingsContainer DrawingsContainer { get; }

        public CamFileContainer CamFileContainer { get; }

        /// <summary>
        /// Gantt charts by the attribute definition that holds each entity's task name.
        /// </summary>
        public IDictionary<AttributeDefinition, GanttChartDocument> GanttCharts
        {
            get { return mGanttCharts; }
        }

        /// <summary>
        /// A definition with Key = Name = <paramref name="name"/>; the existing one when a
        /// definition with that Key is already there.
        /// </summary>
        public AttributeDefinition AddAttributeDefinition(string name, Type dataType)
        {
            AttributeDefinition existing = GetAttributeDefinition(name);
            if (existing != null)
            {
                return existing;
            }
            var definition = new AttributeDefinition(name, name, dataType, false);
            mAttributeDefinitions.Add(definition);
            return definition;
        }

        /// <summary>
        /// A new user definition named <paramref name="name"/>, with a null Key for the caller to set.
        /// </summary>
        public AttributeDefinition AddUserAttributeDefinition(string name, Type dataType)
        {
            var definition = new AttributeDefinition(null, name, dataType, true);
            mAttributeDefinitions.Add(definition);
            return definition;
        }

        /// <summary>
        /// The first definition whose Key is <paramref name="key"/>, or null.
        /// </summary>
        public AttributeDefinition GetAttributeDefinition(string key)
        {
            return mAttributeDefinitions.FirstOrDefault(definition => definition.Key != null && definition.Key == key);
        }

        /// <summary>
        /// The first definition whose Name is <paramref name="name"/>, or null.
        /// </summary>
        public AttributeDefinition GetAttributeDefinitionByName(string name)
        {
            return mAttributeDefinitions.FirstOrDefault(definition => definition.Name != null && definition.Name == name);
        }

        public void AddEntity(Entity entity)
        {
            if (entity != null)
            {
                mEntities.Add(entity);
            }
        }

        public void AddAssembly(Assembly assembly)
        {
            if (assembly != null)
            {
                mAssemblies.Add(assembly);
            }
        }

        public void AddWeld(Weld weld)
        {
            if (weld != null)
            {
                mWelds.Add(weld);
            }
        }

        /// <summary>
        /// The definition an attribute key names: by Key, or else by Name.
        /// </summary>
        internal AttributeDefinition FindAttributeDefinition(string key)
        {
            if (key == null)
            {
                return null;
            }
            return GetAttributeDefinition(key) ?? GetAttributeDefinitionByName(key);
        }

        /// <summary>
        /// Appends a definition read from a file, as it was written.
        /// </summary>
        internal void AddLoadedAttributeDefinition(AttributeDefinition definition)
        {
            mAttributeDefinitions.Add(definition);
        }
    }
}
