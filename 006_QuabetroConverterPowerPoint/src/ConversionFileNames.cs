/*
 * Names of the progress image files in this assembly's Resources folder, one for each outcome.
 */
namespace Quabetro.Converter.PowerPoint
{
    public static class ConversionFileNames
    {        
        public const string CompletedImage = "done.png";
        public const string ErrorImage = "error.png";
        public const string ProcessingImage = "warning.png";
    }
}
