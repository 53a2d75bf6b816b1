using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity.Core.Objects;
using System.Linq;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;

namespace Quabetro.Model.Data {
    [Export(typeof (ITimeChangeController))]
    internal class TimeChangeController : Controller, ITimeChangeController {
        #region Gets

        /// <summary>
        /// ToArray runs the query before the context is disposed. Deferred enumeration would fail
        /// once the using block ends.
        /// </summary>
        public IEnumerable<ITimeChange> GetAllOutstandingTimeChanges() {
            using (var context = GetNewContext()) {
                return (from p in context.TimeChange
                        where !p.IsDeleted
                        orderby p.ChangeOn
                        select p).ToArray();
            }
        }

        public ITimeChange GetNextTimeChange() {
            using (var context = GetNewContext()) {
                // Comparing against midnight today keeps changes that fall earlier today. A change
                // at 02:00 is still "next" at 15:00 until it is processed.
                var today = DateTime.Now.Date;
                return (from p in context.TimeChange
                        where p.ChangeOn >= today && !p.IsDeleted
                        orderby p.ChangeOn
                        select p).FirstOrDefault();
            }
        }

        #endregion

        #region Additions

        public event Action TimeChange = delegate { };

        public ITimeChange AddTimeChange(DateTime timeChangeDate, double hoursChange) {
            using (var context = GetNewContext()) {
                var dateOnlyOfTimeChangeDate = timeChangeDate.Date;
                // One change per calendar day: time of day is ignored. This opens a second context
                // through GetAllOutstandingTimeChanges, and the check and the insert are not
                // atomic.
                if (GetAllOutstandingTimeChanges().Any(s => dateOnlyOfTimeChangeDate == s.ChangeOn.Date))
                {
                    throw new BusinessException("Quabetro.Model.Data.TimeChangeController.TimeChangeExtant.Key");
                }
                var timeChange = new TimeChange()
                {
                    ChangeAmount = hoursChange,
                    ChangeOn = timeChangeDate,
                };
                context.AddToTimeChange(timeChange);
                context.SaveChanges();
                // Subscribers are notified only after a successful save. The empty default
                // delegate means Invoke never hits null.
                TimeChange.Invoke();
                return timeChange;
            }
        }

        #endregion

        public void Delete(IEnumerable<ITimeChange> deleteList) {
            // This is deferred, so deleteList is enumerated when the query is translated, inside
            // the context.
            var ids = deleteList.Select(x => x.TimeChangeId);
            using (var context = GetNewContext()) {
                (from x in context.TimeChange
                 where ids.Contains(x.TimeChangeId)
                 select x).ForEach(context.TimeChange.DeleteObject);
                context.SaveChanges();
            }
            TimeChange.Invoke();
        }

        public void Delete(Int32 id) {
            using (var context = GetNewContext()) {
                var timeChange = (from x in context.TimeChange
                                  where x.TimeChangeId == id
                                  select x).First();
                context.TimeChange.DeleteObject(timeChange);
                context.SaveChanges();
            }
            TimeChange.Invoke();
        }

        public void ProcessTimeChange(Int32 id) {
            using (var context = GetNewContext()) {
                var timeChange = (from x in context.TimeChange
                                  where x.TimeChangeId == id
                                  select x).First();

                // This is a soft delete. The row stays, with the processing time recorded, whereas
                // Delete removes it.
                timeChange.ProcessedOn = DateTime.Now;
                timeChange.IsDeleted = true;
                context.SaveChanges();
            }
            TimeChange.Invoke();
        }
    }
}
