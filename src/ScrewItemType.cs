namespace BIMReview
{
    /// <summary>
    /// Kind of a screwdb.db item, taken from its pack type byte.
    /// </summary>
    internal enum ScrewItemType
    {
        Unknown,
        BoltXOX,
        BoltCup,
        BoltCSK,
        Stud,
        Nut,
        Washer
    }
}
