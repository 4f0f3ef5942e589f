// Stand-in for the CAD host's Tekla.Structures API: the plug-in base class and its attributes.
using System;
using System.Collections.Generic;

namespace Tekla.Structures.Plugins
{
    public abstract class PluginBase
    {
        public enum InputObjectDependency
        {
            INDEPENDENT = 0,
            DEPENDENT = 1,
            NONE = 2
        }

        protected PluginBase()
        {
        }

        /// <summary>
        /// Called by the host first: the objects the plug-in asks for.
        /// </summary>
        public abstract List<InputDefinition> DefineInput();

        /// <summary>
        /// Called by the host with DefineInput's result.
        /// </summary>
        public abstract bool Run(List<InputDefinition> Input);
    }

    public class InputDefinition
    {
        public InputDefinition(Identifier identifier)
        {
            Identifier = identifier;
        }

        public Identifier Identifier { get; private set; }
    }

    /// <summary>
    /// The name the host finds the plug-in by.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PluginAttribute : Attribute
    {
        public PluginAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// The full type name of the plug-in's dialog; empty when it has none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PluginUserInterfaceAttribute : Attribute
    {
        public PluginUserInterfaceAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class InputObjectDependencyAttribute : Attribute
    {
        public InputObjectDependencyAttribute(PluginBase.InputObjectDependency type)
        {
            Type = type;
        }

        public PluginBase.InputObjectDependency Type { get; private set; }
    }

    /// <summary>
    /// Binds a public field of a plug-in's data object to a dialog attribute name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class StructuresFieldAttribute : Attribute
    {
        public StructuresFieldAttribute(string attributeName)
        {
            AttributeName = attributeName;
        }

        public string AttributeName { get; private set; }
    }
}
