using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace BIMReview
{
    /// <summary>
    /// The holes one bolt group makes in one part, with the hole size the bolt group gives them.
    /// </summary>
    internal class HoleCollection : IEnumerable<BoltHole>
    {
        #region Constructors
        internal HoleCollection(CoordinateSystem boltGroupCoords, double radius, bool countersunk)
        {
            BoltGroupCoords = boltGroupCoords;
            Radius = radius;
            Countersunk = countersunk;
        }
        #endregion

        #region Properties
        internal CoordinateSystem BoltGroupCoords { get; set; }
        internal double Radius { get; set; }
        internal bool Countersunk { get; set; }

        /// <summary>
        /// Null for round holes; set for slotted holes once the order of the bolted parts is known.
        /// </summary>
        internal SlotDefinition SlotDefinition { get; set; }
        #endregion

        #region Methods
        internal void Add(BoltHole hole)
        {
            mHoles.Add(hole);
        }

        public IEnumerator<BoltHole> GetEnumerator()
        {
            return mHoles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Fields
        private List<BoltHole> mHoles = new List<BoltHole>();
        #endregion
    }
}
