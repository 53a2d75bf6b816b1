using System;
using Quabetro.Model.Contracts;

namespace Quabetro.Intermission.Contracts
{
    /// <summary>
    /// Chooses what plays between shows and walks the intermission playlist in rotation.
    /// </summary>
    public interface IIntermissionManager
    {
        IntermissionType IntermissionType { get; set; }
        event EventHandler IntermissionTypeChanged;
        bool ShowSynopsisOnNextUp { get; set; }
        event EventHandler ShowSynopsisOnNextUpChanged;
        int Count { get; }
        IIntermission Next();
    }

    /// <summary>
    /// Nothing, the playlist (Content), the next-up slide, or the auxiliary input. Standard is the
    /// intermission screen's name for the next-up slide, and AUX_INPUT_WITH_WMS_PUBLISH the
    /// publishing screen's name for the auxiliary input.
    /// </summary>
    public enum IntermissionType
    {
        None,
        Content,
        NextUp,
        Standard = NextUp,
        ActiveTimer,
        AuxInput,
        AUX_INPUT_WITH_WMS_PUBLISH = AuxInput
    }
}
