namespace Quabetro.Model.Data
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Quabetro.Model.Contracts;

    /// <summary>
    /// Reads the play records for the playback report.
    /// </summary>
    [Export(typeof(IPlayedController))]
    internal class PlayedController : Controller, IPlayedController
    {
        public IEnumerable<IPlayed> GetPlayed(int contentId, DateTime? from, DateTime? to)
        {
            using (var db = GetNewContext())
            {
                IQueryable<Played> played = db.Played.Where(x => x.ContentId == contentId);
                if (from.HasValue)
                {
                    played = played.Where(x => x.StartedOn >= from.Value);
                }
                if (to.HasValue)
                {
                    played = played.Where(x => x.StartedOn <= to.Value);
                }
                return played.OrderBy(x => x.StartedOn).ToArray();
            }
        }
    }
}
