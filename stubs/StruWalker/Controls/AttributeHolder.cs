// Replacement for a library that cannot be had: the attribute store shared by Entity, Assembly
// and Body of a review model (AC.Applications.StruWalker.Controls). A value is stored under one of
// the model's attribute definitions.
using System;
using System.Collections.Generic;

namespace AC.Applications.StruWalker.Controls
{
    public abstract class AttributeHolder
    {
        /// <summary>
        /// Keys of the attributes the viewer itself knows.
        /// </summary>
        public static class AttributeKey
        {
            public const string Mark = "Mark";
        }

        private readonly Dictionary<AttributeDefinition, object> mAttributes = new Dictionary<AttributeDefinition, object>();

        protected AttributeHolder(StruWalkerModel model)
        {
            ParentModel = model;
        }

        public StruWalkerModel ParentModel { get; }

        public IDictionary<AttributeDefinition, object> Attributes
        {
            get { return mAttributes; }
        }

        /// <summary>
        /// Stores the value under the model's definition whose Key is <paramref name="key"/>, or
        /// else whose Name is. A null value removes the stored one. Throws ArgumentException when
        /// the model has no such definition or the value's type cannot be written to a file
        /// (string, int, float, double, bool, DateTime, Length, Area, Volume, Mass, Vector3).
        /// </summary>
        public void SetAttribute<T>(string key, T value)
        {
            AttributeDefinition definition = ParentModel == null ? null : ParentModel.FindAttributeDefinition(key);
            if (definition == null)
            {
                throw new ArgumentException(string.Format("The model has no attribute definition with the key or name '{0}'.", key), "key");
            }
            object boxed = value;
            if (boxed == null)
            {
                mAttributes.Remove(definition);
                return;
            }
            if (!AttributeValueCodec.IsAttributeType(boxed.GetType()))
            {
                throw new ArgumentException(string.Format("Attribute '{0}': values of type {1} are not supported.", key, boxed.GetType().FullName), "value");
            }
            mAttributes[definition] = boxed;
        }

        /// <summary>
        /// The value stored under the definition found as SetAttribute finds it; true only when a
        /// value is stored and it is a <typeparamref name="T"/>.
        /// </summary>
        public bool GetAttribute<T>(string key, out T value)
        {
            AttributeDefinition definition = ParentModel == null ? null : ParentModel.FindAttributeDefinition(key);
            object stored;
            if (definition != null && mAttributes.TryGetValue(definition, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// The value stored under the definition; false when there is none or the definition is null.
        /// </summary>
        public bool GetAttribute(AttributeDefinition definition, out object value)
        {
            value = null;
            return definition != null && mAttributes.TryGetValue(definition, out value);
        }
    }
}
