using System.Collections.Generic;
using Tekla.Structures.Model;

namespace BIMReview
{
    /// <summary>
    /// A slotted bolt group: which of its parts get slots, and in which direction, follows the
    /// order of the parts along the bolt axis.
    /// </summary>
    internal class ComplexBoltGroup
    {
        #region Constructors
        internal ComplexBoltGroup(BoltGroup boltGroup)
        {
            mBoltGroup = boltGroup;
        }
        #endregion

        #region Methods
        internal void AddHoleCollection(int partID, HoleCollection holeCollection)
        {
            mHoleCollections[partID] = holeCollection;
        }

        /// <summary>
        /// Hole1 to Hole5 flag the first five parts along the bolt axis as slotted; each slotted
        /// part gets its own copy of the slot, rotated for its place in the sequence.
        /// </summary>
        internal void ResolveHoles()
        {
            var slotFlags = new[] { mBoltGroup.Hole1, mBoltGroup.Hole2, mBoltGroup.Hole3, mBoltGroup.Hole4, mBoltGroup.Hole5 };
            var baseSlot = new SlotDefinition(mBoltGroup);
            var boltedParts = BIMReviewExport.PartsBoltedInOrder(mBoltGroup);
            for (int i = 0; i < boltedParts.Count && i < slotFlags.Length; i++)
            {
                HoleCollection holeCollection;
                if (slotFlags[i] && mHoleCollections.TryGetValue(boltedParts[i].Identifier.ID, out holeCollection))
                {
                    var slot = new SlotDefinition(baseSlot);
                    slot.Rotate(i);
                    holeCollection.SlotDefinition = slot;
                }
            }
        }
        #endregion

        #region Fields
        private BoltGroup mBoltGroup;
        private Dictionary<int, HoleCollection> mHoleCollections = new Dictionary<int, HoleCollection>();
        #endregion
    }
}
