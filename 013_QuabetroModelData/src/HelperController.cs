/*
 * Looks up one content row, or all schedules of a content, by content id, each in its own
 * short-lived context; Schedule uses it to load its content.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Quabetro.Model.Contracts;


namespace Quabetro.Model.Data
{
    [Export]
    internal class HelperController : Controller
    {
        public IContent GetContentByContentId(int contentId)
        {
            using (var entities = GetNewContext())
            {
                // First throws when no content has this id, so callers never receive null.
                return entities.Content.First(x => x.ContentId == contentId);
            }
        }


        public IEnumerable<ISchedule> GetSchedulesByContentId(int contentId)
        {
            using (var context = GetNewContext())
            {
                return context.Schedule.Where(x => x.ContentId == contentId).ToArray();
            }
        }
    }
}
