// Replacement for a library that cannot be had: the extra data passed to
// StruWalkerDocument.SerializeToFile / DeserializeFromFile
// (AC.Applications.StruWalker.Controls.AdditionalSerialisedData). The callers pass an empty
// instance or null; it carries nothing here.

namespace AC.Applications.StruWalker.Controls
{
    public class AdditionalSerialisedData
    {
    }
}
