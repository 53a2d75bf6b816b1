/*
 * Holds plain data: a struct grouping two strings and a debug flag, and constant strings labelling
 * four kinds of library feedback.
 */
using CAVEditLib;

namespace Quabetro.MediaExaminer
{
    #region Structure "FfmpegLicense

    struct FfmpegLicense
    {
        public string Seed;
        public string Key;
        public bool DebugOn;
    }

    #endregion
    #region Static Class "LibraryFeedback"

    static class LibraryFeedback
    {
        public const string FailedToEvaluate = "Failed to Evaluate";
        public const string Information = "Information";
        public const string Rejection = "Rejection";
        public const string Warning = "Warning";
    }

    #endregion
}
