// Stand-in for the CAD host's Tekla.Structures API: the base of every model object.
using System.Xml.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Model
{
    public abstract class Object
    {
        internal Object()
        {
        }

        public Identifier Identifier { get; internal set; }
    }

    /// <summary>
    /// An object of model.xml. Coordinates it holds (points, positions) are given in the work plane
    /// that was current when the object was fetched or last Select()ed; GetCoordinateSystem and
    /// GetSolid use the current plane. Writes are saved to the file at once.
    /// </summary>
    public abstract class ModelObject : Object
    {
        internal ModelObject()
        {
        }

        internal ModelFile Store { get; private set; }

        internal XElement Element { get; private set; }

        internal TransformationPlane WorkPlane { get; private set; }

        internal void Attach(ModelFile store, XElement element)
        {
            Store = store;
            Element = element;
            Identifier = new Identifier(Values.Int(element, "Id", 0));
            WorkPlane = store.CurrentPlane;
        }

        /// <summary>
        /// Reads the object again and takes the current work plane for its coordinates; false
        /// when the object is no longer in the model.
        /// </summary>
        public bool Select()
        {
            XElement element = Store == null ? null : Store.FindById(Identifier.ID);
            if (element == null)
            {
                return false;
            }
            Attach(Store, element);
            return true;
        }

        /// <summary>
        /// The object's local coordinate system; objects without one give the global system.
        /// </summary>
        public virtual CoordinateSystem GetCoordinateSystem()
        {
            return Store.CurrentPlane.ToLocal(Frame.Global);
        }

        public bool GetReportProperty(string name, ref string value)
        {
            return Values.Convert(ReportPropertyValue(name), ref value);
        }

        public bool GetReportProperty(string name, ref double value)
        {
            return Values.Convert(ReportPropertyValue(name), ref value);
        }

        public bool GetReportProperty(string name, ref int value)
        {
            return Values.Convert(ReportPropertyValue(name), ref value);
        }

        public bool GetUserProperty(string name, ref string value)
        {
            return Values.Convert(Values.TypedChild(Element, "UserProperty", name), ref value);
        }

        public bool GetUserProperty(string name, ref int value)
        {
            return Values.Convert(Values.TypedChild(Element, "UserProperty", name), ref value);
        }

        public bool GetUserProperty(string name, ref double value)
        {
            return Values.Convert(Values.TypedChild(Element, "UserProperty", name), ref value);
        }

        public bool SetUserProperty(string name, string value)
        {
            return SetTypedUserProperty(name, value ?? string.Empty);
        }

        public bool SetUserProperty(string name, int value)
        {
            return SetTypedUserProperty(name, value);
        }

        public bool SetUserProperty(string name, double value)
        {
            return SetTypedUserProperty(name, value);
        }

        /// <summary>
        /// Parts, assemblies, bolt groups, welds and reinforcement have a phase (phase 1 "Phase 1"
        /// when the file gives none); other objects give false.
        /// </summary>
        public bool GetPhase(out Phase phase)
        {
            phase = new Phase();
            if (!HasPhase)
            {
                return false;
            }
            phase.PhaseNumber = Values.Int(Element, "Phase", 1);
            phase.PhaseName = Values.Text(Element, "PhaseName", "Phase " + Values.Format(phase.PhaseNumber));
            return true;
        }

        public bool SetPhase(Phase phase)
        {
            if (!HasPhase || phase == null || Store == null)
            {
                return false;
            }
            Store.Change(Element, element =>
            {
                element.SetAttributeValue("Phase", Values.Format(phase.PhaseNumber));
                element.SetAttributeValue("PhaseName", phase.PhaseName ?? string.Empty);
            });
            return true;
        }

        internal virtual bool HasPhase
        {
            get { return false; }
        }

        /// <summary>
        /// A report property the object computes (string, int or double); null when unknown.
        /// </summary>
        internal virtual object ComputeReportProperty(string name)
        {
            switch (name)
            {
                case "GUID":
                    return ModelFile.GuidOf(Element);
                case "ID":
                    return Identifier.ID;
                default:
                    return null;
            }
        }

        internal string Text(string attribute)
        {
            return Values.Text(Element, attribute);
        }

        internal Point ToPlane(Point global)
        {
            return WorkPlane.ToLocal(global);
        }

        /// <summary>
        /// A &lt;ReportProperty&gt; listed in the file wins over the computed value.
        /// </summary>
        private object ReportPropertyValue(string name)
        {
            if (Element == null)
            {
                return null;
            }
            return Values.TypedChild(Element, "ReportProperty", name) ?? ComputeReportProperty(name);
        }

        private bool SetTypedUserProperty(string name, object value)
        {
            if (Store == null)
            {
                return false;
            }
            Store.Change(Element, element => Values.SetTypedChild(element, "UserProperty", name, value));
            return true;
        }
    }
}
