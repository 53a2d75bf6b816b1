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
        eMGI_Progressive
    };
}
