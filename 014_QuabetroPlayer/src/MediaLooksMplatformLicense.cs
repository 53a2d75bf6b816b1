/*
 * Runs the three library license registrations in a fixed order under one static lock.
 */
namespace Quabetro.Player
{
    internal class MediaLooksMplatformLicense
    {        
        public static MediaLooksMplatformLicense Instance = new MediaLooksMplatformLicense();
        private static readonly object _lock = new object();

        private MediaLooksMplatformLicense(){}

        public void InitializeProtection()
        {
            lock (_lock)
            {
                // Each call inside creates its proxy only once, but repeats the challenge step on
                // every InitializeProtection call.
                MPlatformLic.IntializeProtection();
                DecoderLibLic.IntializeProtection();
                ClosedCaptionsLibLic.IntializeProtection();
            }
        }
    }
}
//EOF
