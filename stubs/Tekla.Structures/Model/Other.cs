// Stand-in for the CAD host's Tekla.Structures API: grids, tasks, scenarios and reinforcement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// A grid given by coordinate strings ("0 2*6000") and space-separated labels.
    /// </summary>
    public class Grid : ModelObject
    {
        internal Grid()
        {
        }

        public string CoordinateX
        {
            get { return Text("CoordinateX") ?? string.Empty; }
        }

        public string CoordinateY
        {
            get { return Text("CoordinateY") ?? string.Empty; }
        }

        public string CoordinateZ
        {
            get { return Text("CoordinateZ") ?? string.Empty; }
        }

        public string LabelX
        {
            get { return Text("LabelX") ?? string.Empty; }
        }

        public string LabelY
        {
            get { return Text("LabelY") ?? string.Empty; }
        }

        public string LabelZ
        {
            get { return Text("LabelZ") ?? string.Empty; }
        }

        public double ExtensionLeftX
        {
            get { return Values.Double(Element, "ExtensionLeftX", 0.0); }
        }

        public double ExtensionRightX
        {
            get { return Values.Double(Element, "ExtensionRightX", 0.0); }
        }

        public double ExtensionLeftY
        {
            get { return Values.Double(Element, "ExtensionLeftY", 0.0); }
        }

        public double ExtensionRightY
        {
            get { return Values.Double(Element, "ExtensionRightY", 0.0); }
        }
    }

    public class GridPlane : ModelObject
    {
        internal GridPlane()
        {
        }

        /// <summary>
        /// Origin and axes in the object's work plane (the axes keep their length).
        /// </summary>
        public Plane Plane
        {
            get
            {
                return new Plane
                {
                    Origin = ToPlane(Values.Point(Element, "Origin") ?? new Point(0, 0, 0)),
                    AxisX = WorkPlane.DirectionToLocal(new Vector(Values.Point(Element, "AxisX") ?? new Point(1, 0, 0))),
                    AxisY = WorkPlane.DirectionToLocal(new Vector(Values.Point(Element, "AxisY") ?? new Point(0, 1, 0)))
                };
            }
        }

        public string Label
        {
            get { return Text("Label") ?? string.Empty; }
        }

        public double ExtensionLeft
        {
            get { return Values.Double(Element, "ExtensionLeft", 0.0); }
        }

        public double ExtensionRight
        {
            get { return Values.Double(Element, "ExtensionRight", 0.0); }
        }
    }

    /// <summary>
    /// A named object; the stand-in uses it for scenarios (&lt;Scenario Id Name/&gt;).
    /// </summary>
    public class HierarchicObject : ModelObject
    {
        internal HierarchicObject()
        {
        }

        public string Name
        {
            get { return Text("Name") ?? string.Empty; }
        }
    }

    /// <summary>
    /// A schedule task: dates, completeness, the parts and assemblies it holds (Members) and its
    /// child tasks (tasks whose Father is this task).
    /// </summary>
    public class Task : ModelObject
    {
        internal Task()
        {
        }

        public string Name
        {
            get { return Text("Name") ?? string.Empty; }
        }

        public string Description
        {
            get { return Text("Description") ?? string.Empty; }
        }

        /// <summary>
        /// The scenario named by Scenario="id"; null when there is none.
        /// </summary>
        public HierarchicObject Scenario
        {
            get { return Store.CreateById(Values.Int(Element, "Scenario", 0)) as HierarchicObject; }
        }

        public DateTime PlannedStartDate
        {
            get { return Values.Date(Element, "PlannedStart"); }
        }

        public DateTime PlannedEndDate
        {
            get { return Values.Date(Element, "PlannedEnd"); }
        }

        public DateTime ActualStartDate
        {
            get { return Values.Date(Element, "ActualStart"); }
        }

        public DateTime ActualEndDate
        {
            get { return Values.Date(Element, "ActualEnd"); }
        }

        public float Completeness
        {
            get { return (float)Values.Double(Element, "Completeness", 0.0); }
        }

        public bool Critical
        {
            get { return Values.Bool(Element, "Critical", false); }
        }

        /// <summary>
        /// The father task (Father="id"), or nothing.
        /// </summary>
        public ModelObjectEnumerator GetFathers()
        {
            var fathers = new List<ModelObject>();
            ModelObject father = Store.CreateById(Values.Int(Element, "Father", 0));
            if (father is Task)
            {
                fathers.Add(father);
            }
            return new ModelObjectEnumerator(fathers);
        }

        /// <summary>
        /// The members (Members="id ...": parts and assemblies) followed by the child tasks.
        /// </summary>
        public ModelObjectEnumerator GetChildren()
        {
            int id = Identifier.ID;
            List<ModelObject> children = Store.CreateByIds(Values.Ids(Element, "Members"));
            children.AddRange(Store.CreateAll(Store.Elements("Task").Where(e => Values.Int(e, "Father", 0) == id)));
            return new ModelObjectEnumerator(children);
        }

        internal override object ComputeReportProperty(string name)
        {
            return name == "NAME" ? Text("Name") : base.ComputeReportProperty(name);
        }
    }

    public class TaskDependency : ModelObject
    {
        internal TaskDependency()
        {
        }
    }

    /// <summary>
    /// Bars of one diameter, each a polyline (&lt;Bar Points="..."/&gt;), placed in a part (Father).
    /// </summary>
    public class Reinforcement : ModelObject
    {
        internal Reinforcement()
        {
        }

        internal override bool HasPhase
        {
            get { return true; }
        }

        public int Class
        {
            get { return Values.Int(Element, "Class", 0); }
        }

        /// <summary>
        /// The bar diameter (a double, e.g. 16.0).
        /// </summary>
        public ArrayList RadiusValues
        {
            get { return new ArrayList { Values.Double(Element, "Diameter", 0.0) }; }
        }

        public int GetNumberOfRebars()
        {
            return Element.Elements("Bar").Count();
        }

        /// <summary>
        /// The bar's points in the object's work plane (the stand-in's bars have no hooks); null
        /// for an index out of range.
        /// </summary>
        public RebarGeometry GetSingleRebar(int index, bool withHooks)
        {
            XElement bar = Element.Elements("Bar").ElementAtOrDefault(index);
            if (bar == null || index < 0)
            {
                return null;
            }
            return new RebarGeometry(new ArrayList(Values.Points(bar, "Points").Select(ToPlane).ToList()));
        }

        internal override object ComputeReportProperty(string name)
        {
            switch (name)
            {
                case "NAME":
                    return Text("Name");
                case "CLASS":
                    return Text("Class");
                default:
                    return base.ComputeReportProperty(name);
            }
        }
    }

    public class RebarGeometry
    {
        private readonly ArrayList mPoints;

        internal RebarGeometry(ArrayList points)
        {
            mPoints = points;
        }

        public ArrayList GetPoints()
        {
            return mPoints;
        }
    }
}
