/*
 * Marks which source the player's MPlatform objects are currently built for.
 */
namespace Quabetro.Video.MediaLooks.Mplatform
{
    public enum ContentSource
    {
        Undefined = 0,
        LocalFile = 1,
        ExternalInput = 2
    }
}
