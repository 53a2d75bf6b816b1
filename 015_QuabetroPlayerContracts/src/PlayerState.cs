namespace Quabetro.Player.Contracts
{
    /// <summary>
    /// Has no DataContract attribute, so it is serialized by its member names; renaming a member
    /// breaks existing clients.
    /// The other names are the same states as the players and governors call them; a value goes out
    /// under the first name that has it.
    /// </summary>
    public enum PlayerState
    {
        PlayingIntermission,
        PlayingScheduled,
        PlayingOnDemand,
        PlayingLineupItem,
        PlayingQualityAssurance,
        Paused,
        Stopped,
        Broken,
        Intermission = PlayingIntermission,
        Playlist = PlayingIntermission,
        Ready = PlayingIntermission,
        Scheduled = PlayingScheduled,
        Playing = PlayingScheduled,
        Lineup = PlayingLineupItem,
        QualityAssurance = PlayingQualityAssurance,
        ProofOfPlay = PlayingQualityAssurance
    }
}
