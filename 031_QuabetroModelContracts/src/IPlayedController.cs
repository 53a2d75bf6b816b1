using System;
using System.Collections.Generic;

namespace Quabetro.Model.Contracts
{
    /// <summary>
    /// The play records (table Played) that the playback report lists.
    /// </summary>
    public interface IPlayedController
    {
        /// <summary>
        /// The records of one content item started within the range, oldest first; a missing bound
        /// leaves that side open.
        /// </summary>
        IEnumerable<IPlayed> GetPlayed(int contentId, DateTime? from, DateTime? to);
    }
}
