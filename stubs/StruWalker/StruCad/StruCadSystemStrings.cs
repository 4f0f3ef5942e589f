// Replacement for a library that cannot be had: the shared system strings (AC.Shared.StruCad).

namespace AC.Shared.StruCad
{
    public static class StruCadSystemStrings
    {
        /// <summary>
        /// The caption of the review file type in file dialogs.
        /// </summary>
        public static string StruWalkerFileCaption
        {
            get { return "BIM-Review file"; }
        }
    }
}
