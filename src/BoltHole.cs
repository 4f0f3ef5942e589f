/*
 * Represents a bolt hole as the segment between two centre points, plus a flag for marking it
 * eliminated, and tests whether one hole lies wholly inside another.
 */
using Tekla.Structures.Geometry3d;

namespace BIMReview
{
    internal class BoltHole
    {
        #region Constructors
        internal BoltHole(Point startPoint, Point endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            Eliminated = false;
        }
        #endregion

        #region Properties
        internal Point StartPoint { get; set; }
        internal Point EndPoint { get; set; }
        internal bool Eliminated { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// True when the other hole's circle lies inside this one at both ends: the centre distance
        /// plus the other radius must not exceed this radius. For example, with radii 11 and 9, an
        /// offset of 1.5 gives 10.5 &lt;= 11, which is inside; an offset of 2.5 gives 11.5, which
        /// is not.
        /// </summary>
        internal bool Contains(BoltHole other, double thisRadius, double otherRadius)
        {
            var distanceAtEnd = ((EndPoint - other.EndPoint).ToVector()).Length();
            if (distanceAtEnd + otherRadius <= thisRadius)
            {
                var distanceAtStart = ((StartPoint - other.StartPoint).ToVector()).Length();
                if (distanceAtStart + otherRadius <= thisRadius)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
