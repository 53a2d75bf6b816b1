namespace Quabetro.Infrastructure
{
    /// <summary>
    /// Metadata of a <see cref="ViewExportAttribute"/> export
    /// </summary>
    public interface IViewRegionRegistration
    {
        string RegionName { get; }

        string ImageUri { get; }

        string TitleKey { get; }

        string ParentId { get; }

        string Id { get; }

        string Index { get; }

        string DontShowInMainNav { get; }
    }
}
