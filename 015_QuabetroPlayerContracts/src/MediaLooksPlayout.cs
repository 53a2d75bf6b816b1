using System.Runtime.Serialization;
namespace Quabetro.Player.Contracts
{
    /// <summary>
    /// Values cross the service boundary by member name, so renaming a member breaks clients built
    /// against the old name.
    /// </summary>
    [DataContract]
    public enum MediaLooksPlayout
    {
        [EnumMember]
        eMGI_Default,
        [EnumMember]
        eMGI_Field1First,
        [EnumMember]
        eMGI_Field2First,
        [EnumMember]
        eMGI_Progressive,
        // The settings screen's names: progressive video, and interlaced SD/HD with the upper
        // (2 pass) or lower (1 pass) field first. Only the eMGI_ names cross the boundary.
        MLPK_VIDEO = eMGI_Progressive,
        MLPK_SDHD_2PASS = eMGI_Field1First,
        MLPK_SDHD_1PASS = eMGI_Field2First
    };
}
