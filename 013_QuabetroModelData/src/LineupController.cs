namespace Quabetro.Model.Data
{
    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    /// <summary>
    /// The cinema-player lineup: entries play in PlayOrder, which is kept dense from 0 so that the
    /// next entry is always the one at PlayOrder + 1.
    /// </summary>
    [Export(typeof(ILineupController))]
    internal class LineupController : Controller, ILineupController
    {
        public IEnumerable<ILineup> GetLineup()
        {
            using (var context = GetNewContext())
            {
                return context.Lineup.OrderBy(x => x.PlayOrder).ToArray();
            }
        }

        /// <summary>
        /// Appends after the highest PlayOrder, or at 0 when the lineup is empty.
        /// </summary>
        public ILineup Add(int contentId)
        {
            using (var context = GetNewContext())
            {
                var lineup = new Lineup { ContentId = contentId, PlayOrder = (context.Lineup.Max(x => (int?)x.PlayOrder) ?? -1) + 1 };
                context.AddToLineup(lineup);
                context.SaveChanges();
                return lineup;
            }
        }

        /// <summary>
        /// The entries after the removed one move up a place.
        /// </summary>
        public void Remove(long lineupId)
        {
            using (var context = GetNewContext())
            {
                var lineup = context.Lineup.First(x => x.LineupId == lineupId);
                context.Lineup.Where(x => x.PlayOrder > lineup.PlayOrder).ForEach(x => x.PlayOrder--);
                context.DeleteObject(lineup);
                context.SaveChanges();
            }
        }

        public void MoveUp(long lineupId)
        {
            Swap(lineupId, -1);
        }

        public void MoveDown(long lineupId)
        {
            Swap(lineupId, 1);
        }

        /// <summary>
        /// Swaps the entry with its neighbour step places away; at either end nothing moves.
        /// </summary>
        private void Swap(long lineupId, int step)
        {
            using (var context = GetNewContext())
            {
                var lineup = context.Lineup.First(x => x.LineupId == lineupId);
                var target = lineup.PlayOrder + step;
                var neighbour = context.Lineup.FirstOrDefault(x => x.PlayOrder == target);
                if (neighbour == null) return;

                neighbour.PlayOrder = lineup.PlayOrder;
                lineup.PlayOrder = target;
                context.SaveChanges();
            }
        }

        public void RenumberPlayOrder()
        {
            using (var context = GetNewContext())
            {
                var playOrder = 0;
                context.Lineup.OrderBy(x => x.PlayOrder).ToArray().ForEach(x => x.PlayOrder = playOrder++);
                context.SaveChanges();
            }
        }
    }
}
