using System.Drawing;

namespace Quabetro.Infrastructure.Properties
{
    /// <summary>
    /// The assembly's embedded resources
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The tray icon (a plain placeholder square)
        /// </summary>
        internal static Icon SYVORIA
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("Quabetro.Infrastructure.Properties.SYVORIA.ico")); }
        }
    }
}
