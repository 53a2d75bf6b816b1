/*
 * Upper-case status strings that the view model compares with upper-cased polling messages, so
 * enum names such as "Processing" match.
 */
namespace Quabetro.Converter.PowerPoint
{
    public static class ConversionFeedbackMessages
    {
        public const string Done = "DONE";
        public const string Downloading = "DOWNLOADING";
        public const string Error = "ERROR";
        public const string Pending = "PENDING";
        public const string Processing = "PROCESSING";
        public const string Uploading = "UPLOADING";
    }
}
