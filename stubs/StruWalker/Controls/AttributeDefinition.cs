// Replacement for a library that cannot be had: an attribute definition of a review model
// (AC.Applications.StruWalker.Controls.AttributeDefinition). Values are stored per definition;
// callers look definitions up by Key (or, failing that, by Name).
using System;

namespace AC.Applications.StruWalker.Controls
{
    public class AttributeDefinition
    {
        internal AttributeDefinition(string key, string name, Type dataType, bool isUserDefined)
        {
            Key = key;
            Name = name;
            DataType = dataType;
            IsUserDefined = isUserDefined;
        }

        /// <summary>
        /// The lookup key; null for a new user definition until the caller sets one.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The display name.
        /// </summary>
        public string Name { get; }

        public Type DataType { get; }

        /// <summary>
        /// True for definitions made by StruWalkerModel.AddUserAttributeDefinition.
        /// </summary>
        public bool IsUserDefined { get; }
    }
}
