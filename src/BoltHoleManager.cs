/*
 * Caches hole groups per part and complex bolt groups, and supplies bolt, nut and washer sizes
 * read from the model folder's screwdb.db. The constructor loads that catalogue once. Each size
 * getter starts from defaults derived from the bolt diameter and overwrites them with a catalogue
 * entry of the same name, so a missing or unreadable file still gives usable sizes. CalculateHoles
 * builds hole groups lazily and later lookups find them by part ID, with GetHoleGroupCollection
 * running hole elimination on each lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SD = System.Data;

using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace BIMReview
{
    internal class BoltHoleManager
    {
        #region Constructors
        internal BoltHoleManager(Model model)
        {
            PartHoleGroups = new Dictionary<int, HoleGroupCollection>();
            ComplexBoltGroups = new Dictionary<int, ComplexBoltGroup>();

            var modelInfo = model.GetInfo();
            if (modelInfo != null)
            {
                // get the bolt dimensions from screwdb.db in the model folder
                ReadScrewDBFile(modelInfo.ModelPath);
            }
        }
        #endregion

        #region Properties
        internal Dictionary<int, HoleGroupCollection> PartHoleGroups { get; set; }
        internal Dictionary<int, ComplexBoltGroup> ComplexBoltGroups { get; set; }
        #endregion

        #region Methods
        // creates bolt holes on each part
        internal HoleGroupCollection CalculateHoles(Part part, Solid solid)
        {
            var holeGroups = default(HoleGroupCollection);
            // The first call for a part builds its holes from the given solid. Later calls return
            // the cached collection and ignore the solid passed in.
            if (!PartHoleGroups.TryGetValue(part.Identifier.ID, out holeGroups))
            {
                holeGroups = new HoleGroupCollection(part, solid, this);
                PartHoleGroups.Add(part.Identifier.ID, holeGroups);
            }
            return holeGroups;
        }

        /// <summary>
        /// The key is the part's model ID. Elimination runs on every call that finds the part.
        /// Returns null when the part has no holes.
        /// </summary>
        internal HoleGroupCollection GetHoleGroupCollection(int partID)
        {
            var holeGroups = default(HoleGroupCollection);
            if (PartHoleGroups.TryGetValue(partID, out holeGroups))
            {
                holeGroups.EliminateHoles();
            }
            return holeGroups;
        }

        /// <summary>
        /// Returns null when either the part or the bolt group has no entry. Unlike
        /// GetHoleGroupCollection, it does not run elimination.
        /// </summary>
        internal HoleCollection GetHoleCollection(int partID, int boltGroupID)
        {
            var holeCollection = default(HoleCollection);
            var holeGroups = default(HoleGroupCollection);
            if (PartHoleGroups.TryGetValue(partID, out holeGroups))
            {
                holeGroups.HoleCollections.TryGetValue(boltGroupID, out holeCollection);
            }
            return holeCollection;
        }

        /// <summary>
        /// Resolves holes for every group currently in ComplexBoltGroups, in dictionary order.
        /// </summary>
        internal void ResolveComplexHoles()
        {
            foreach (var complexBolt in ComplexBoltGroups.Values)
            {
                complexBolt.ResolveHoles();
            }
        }

        /// <summary>
        /// The first entry with a matching name decides the type; an unknown name gives BoltXOX.
        /// </summary>
        internal ScrewItemType GetBoltType(string name)
        {
            var boltType = ScrewItemType.BoltXOX;
            foreach (var boltItem in mBoltItems)
            {
                if (boltItem.Name == name)
                {
                    boltType = boltItem.Type;
                    break;
                }
            }
            return boltType;
        }

        /// <summary>
        /// Defaults for a 20 mm bolt are thickness 3, outer diameter 40 and inner diameter 20. The
        /// first catalogue entry with the name replaces all three.
        /// </summary>
        internal void GetWasherParameters(string name, double boltDiameter, out double washerThickness, out double outerDiameter, out double innerDiameter)
        {
            washerThickness = 3.0;
            outerDiameter = 2.0 * boltDiameter;
            innerDiameter = boltDiameter;
            foreach (var washerItem in mWasherItems)
            {
                if (washerItem.Name == name)
                {
                    washerThickness = washerItem.RealThick;
                    outerDiameter = washerItem.OuterDiam;
                    innerDiameter = washerItem.InnerDiam;
                    break;
                }
            }
        }

        /// <summary>
        /// No break: when names repeat, the last matching entry wins. Height always comes from
        /// TopThick. The span comes from SpanSize if positive, otherwise from TopDiam times sin
        /// 60°, the across-flats size of a hexagon with that corner diameter. TopDiam 40 gives
        /// 34.64, which CreateHexNut turns back into a corner radius of 20.
        /// </summary>
        internal void GetXOXBoltHeadParameters(string name, double boltDiameter, out double height, out double spanSize)
        {
            height = 10.0;
            spanSize = 1.5 * boltDiameter;
            foreach (var boltItem in mBoltItems)
            {
                if (boltItem.Name == name)
                {
                    height = boltItem.TopThick;
                    if (boltItem.SpanSize > 0.0)
                    {
                        spanSize = boltItem.SpanSize;
                    }
                    else if (boltItem.TopDiam > 0.0)
                    {
                        spanSize = Math.Sin(Math.PI / 3.0) * boltItem.TopDiam;
                    }
                }
            }
        }

        /// <summary>
        /// Default head diameter is twice the bolt diameter; the last entry with the name overrides
        /// it.
        /// </summary>
        internal void GetCSKBoltHeadParameters(string name, double boltDiameter, out double diameter)
        {
            diameter = 2.0 * boltDiameter;
            foreach (var boltItem in mBoltItems)
            {
                if (boltItem.Name == name)
                {
                    diameter = boltItem.TopDiam;
                }
            }
        }

        /// <summary>
        /// Defaults for a 16 mm bolt are a height of 11.2 and a diameter of 40; the last matching
        /// entry overrides both.
        /// </summary>
        internal void GetCupHeadParameters(string name, double boltDiameter, out double height, out double diameter)
        {
            height = 0.7 * boltDiameter;
            diameter = boltDiameter * 2.5;
            foreach (var boltItem in mBoltItems)
            {
                if (boltItem.Name == name)
                {
                    height = boltItem.TopThick;
                    diameter = boltItem.TopDiam;
                }
            }
        }

        /// <summary>
        /// The last matching nut entry overrides all three defaults, including a span size of 1.5
        /// times the bolt diameter.
        /// </summary>
        internal void GetNutParameters(string name, double boltDiameter, out double height, out double spanSize, out double innerDiameter)
        {
            height = 10.0;
            spanSize = 1.5 * boltDiameter;
            innerDiameter = boltDiameter;
            foreach (var nutItem in mNutItems)
            {
                if (nutItem.Name == name)
                {
                    height = nutItem.RealThick;
                    spanSize = nutItem.SpanSize;
                    innerDiameter = nutItem.InnerDiam;
                }
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Any failure while reading is swallowed, leaving the lists partly or fully empty, so the
        /// getters fall back to their defaults.
        /// </summary>
        private void ReadScrewDBFile(string modelPath)
        {
            try
            {
                var filePath = Path.Combine(modelPath, "screwdb.db");
                if (File.Exists(filePath))
                {
                    ScrewItem.ReadScrewDBFile(filePath, mBoltItems, mNutItems, mStudItems, mWasherItems);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Fields
        private List<BoltItem> mBoltItems = new List<BoltItem>();
        private List<NutItem> mNutItems = new List<NutItem>();
        private List<StudItem> mStudItems = new List<StudItem>();
        private List<WasherItem> mWasherItems = new List<WasherItem>();
        #endregion
    }
}
