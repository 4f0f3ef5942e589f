// Replacement for a library that cannot be had: a Gantt chart of a review model
// (AC.Applications.StruWalker.Controls.GanttChartDocument): the schedule DataSet (tables
// "Projects" and "Tasks"), the entities of each task and the working-day calendar.
using System;
using System.Collections.Generic;
using System.Data;
using AC.Shared.Utility;

namespace AC.Applications.StruWalker.Controls
{
    public class GanttChartDocument
    {
        /// <param name="attributeDefinition">The attribute holding each entity's task name.</param>
        /// <param name="entityMap">Task ID (boxed) → the task's entities.</param>
        /// <param name="workingDays">Day-of-week name → (is a working day, shift start/end times).</param>
        public GanttChartDocument(AttributeDefinition attributeDefinition, StruWalkerModel model, DataSet dataSet,
                                  Dictionary<object, List<Entity>> entityMap, Dictionary<string, Pair<bool, List<DateTime>>> workingDays)
        {
            AttributeDefinition = attributeDefinition;
            ParentModel = model;
            DataSet = dataSet;
            EntityMap = entityMap ?? new Dictionary<object, List<Entity>>();
            WorkingDays = workingDays ?? new Dictionary<string, Pair<bool, List<DateTime>>>();
        }

        public AttributeDefinition AttributeDefinition { get; }

        public StruWalkerModel ParentModel { get; }

        public DataSet DataSet { get; }

        public Dictionary<object, List<Entity>> EntityMap { get; }

        public Dictionary<string, Pair<bool, List<DateTime>>> WorkingDays { get; }
    }
}
