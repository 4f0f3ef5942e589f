using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace BIMReview
{
    /// <summary>
    /// The holes of one part, one collection per bolt group that bolts it, keyed by the bolt group's
    /// model ID. The part's solid and the bolt positions must be in the same (global) work plane.
    /// </summary>
    internal class HoleGroupCollection
    {
        #region Constructors
        internal HoleGroupCollection(Part part, Solid solid, BoltHoleManager boltHoleManager)
        {
            HoleCollections = new Dictionary<int, HoleCollection>();
            foreach (BoltGroup boltGroup in part.GetBolts())
            {
                var coords = boltGroup.GetCoordinateSystem();
                var countersunk = boltHoleManager.GetBoltType(boltGroup.BoltStandard) == ScrewItemType.BoltCSK;
                var holeCollection = new HoleCollection(coords, 0.5 * (boltGroup.BoltSize + boltGroup.Tolerance), countersunk);

                // Each bolt axis runs the cut length through its position; every entry and exit
                // pair where it crosses the part's solid is one hole.
                var halfCut = (0.5 * boltGroup.CutLength) * coords.AxisZ();
                foreach (Point position in boltGroup.BoltPositions)
                {
                    ArrayList crossings = solid.Intersect(position - halfCut, position + halfCut);
                    for (int i = 0; i + 1 < crossings.Count; i += 2)
                    {
                        holeCollection.Add(new BoltHole((Point)crossings[i], (Point)crossings[i + 1]));
                    }
                }
                HoleCollections.Add(boltGroup.Identifier.ID, holeCollection);

                // Slotted holes depend on the part's place in the bolted sequence, which is only
                // resolved once every part has been read.
                if (boltGroup.SlottedHoleX > 0.1 || boltGroup.SlottedHoleY > 0.1)
                {
                    ComplexBoltGroup complexBoltGroup;
                    if (!boltHoleManager.ComplexBoltGroups.TryGetValue(boltGroup.Identifier.ID, out complexBoltGroup))
                    {
                        complexBoltGroup = new ComplexBoltGroup(boltGroup);
                        boltHoleManager.ComplexBoltGroups.Add(boltGroup.Identifier.ID, complexBoltGroup);
                    }
                    complexBoltGroup.AddHoleCollection(part.Identifier.ID, holeCollection);
                    ContainsComplex = true;
                }
            }
        }
        #endregion

        #region Properties
        internal Dictionary<int, HoleCollection> HoleCollections { get; set; }
        internal bool ContainsComplex { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// A hole lying inside a hole of another bolt group is eliminated, so one bore is drilled
        /// once. Of two equal holes the first one met is kept.
        /// </summary>
        internal void EliminateHoles()
        {
            var holeCollections = HoleCollections.Values.ToList();
            foreach (var outerCollection in holeCollections)
            {
                foreach (var innerCollection in holeCollections.Where(collection => collection != outerCollection))
                {
                    foreach (var outerHole in outerCollection.Where(hole => !hole.Eliminated))
                    {
                        foreach (var innerHole in innerCollection.Where(hole => !hole.Eliminated))
                        {
                            if (outerHole.Contains(innerHole, outerCollection.Radius, innerCollection.Radius))
                            {
                                innerHole.Eliminated = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
