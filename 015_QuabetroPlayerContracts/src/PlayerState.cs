namespace Quabetro.Player.Contracts
{
    /// <summary>
    /// Has no DataContract attribute, so it is serialized by its member names; renaming a member
    /// breaks existing clients.
    /// </summary>
    public enum PlayerState
    {
        PlayingIntermission,
        PlayingScheduled,
        PlayingOnDemand,
        PlayingLineupItem,
        PlayingQualityAssurance
    }
}
