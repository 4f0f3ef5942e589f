/*
 * Lets Tekla parts be compared and hashed by model identifier ID, so two Part instances for one
 * model object count as equal.
 */
using System.Collections.Generic;
using Tekla.Structures.Model;

namespace BIMReview
{
    class PartComparer : IEqualityComparer<Part>
    {
        public int GetHashCode(Part part)
        {
            return part.Identifier.ID;
        }

        public bool Equals(Part a, Part b)
        {
            return a.Identifier.ID == b.Identifier.ID;
        }
    }
}
