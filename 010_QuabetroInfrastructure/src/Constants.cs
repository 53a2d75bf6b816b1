using System.Configuration;

namespace Quabetro.Infrastructure
{
    public static class Constants
    {
        /// <summary>
        /// Size in pixels of the images generated for the screen (bulletins, up next)
        /// </summary>
        public const int GeneratedImageSizeWidth = 1920;

        public const int GeneratedImageSizeHeight = 1080;

        /// <summary>
        /// The database connection string, from the "SyvoRia" entry of the application's connectionStrings
        /// </summary>
        public static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["SyvoRia"].ConnectionString; }
        }
    }
}
