// Replacement for a library that cannot be had: the grid of a review model
// (AC.Applications.StruWalker.Controls.Grid and GridLine): labelled lines and named levels.
using System.Collections.Generic;
using AC.Shared.Geometry;

namespace AC.Applications.StruWalker.Controls
{
    public class Grid
    {
        private readonly List<GridLine> mLines = new List<GridLine>();
        private readonly Dictionary<string, double> mGridLevels = new Dictionary<string, double>();

        public ICollection<GridLine> Lines
        {
            get { return mLines; }
        }

        /// <summary>
        /// Level label → elevation (mm).
        /// </summary>
        public IDictionary<string, double> GridLevels
        {
            get { return mGridLevels; }
        }

        public void AddGridLine(string label, Vector3 start, Vector3 end)
        {
            mLines.Add(new GridLine(label, start, end));
        }
    }

    public class GridLine
    {
        public GridLine(string label, Vector3 start, Vector3 end)
        {
            Label = label;
            Start = start;
            End = end;
        }

        public string Label { get; }

        public Vector3 Start { get; }

        public Vector3 End { get; }
    }
}
