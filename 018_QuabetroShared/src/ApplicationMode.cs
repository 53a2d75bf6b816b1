namespace Quabetro.Shared
{
    /// <summary>
    /// What the installation is used for; decides which modules are loaded
    /// </summary>
    public enum ApplicationMode
    {
        Standard,
        CinemaPlayer,
        Film = CinemaPlayer,
        CruiseLinerOperator,
        Client,
        Preview
    }
}
