// Replacement for a library that cannot be had: the comparer for part and assembly marks
// (AC.Shared.StruCad.MarkEqualityComparer). Two marks are equal when they are equal ignoring case
// and surrounding white space.
using System;
using System.Collections.Generic;

namespace AC.Shared.StruCad
{
    public class MarkEqualityComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null && y == null;
            }
            return string.Equals(x.Trim(), y.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string mark)
        {
            if (mark == null)
            {
                return 0;
            }
            return StringComparer.OrdinalIgnoreCase.GetHashCode(mark.Trim());
        }
    }
}
