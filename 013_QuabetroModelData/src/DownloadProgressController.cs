using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Quabetro.Model.Contracts;

namespace Quabetro.Model.Data {
   /// <summary>
   /// Reading progress is destructive: every returned entry and all older entries for the same file
   /// are deleted.
   /// </summary>
   [Export(typeof(IDownloadProgressController))]
   class DownloadProgressController : Controller, IDownloadProgressController
   {
      /// <summary>Returns the latest progress entry per downloaded file and removes the stored entries</summary>
      public IEnumerable<IDownloadProgress> GetProgress() {
         using (var context = GetNewContext()) {
            var latestPerFile = context.DownloadProgress
               .GroupBy(p => p.LocalFilePath)
               .Select(g => new {g, latest = g.OrderByDescending(x => x.Id).FirstOrDefault(x => x.Id == g.Max(y => y.Id))});

            // cast to our interface type
            var latestProgress = latestPerFile.Select(entry => entry.latest).ToList<IDownloadProgress>();

            // remove all different ID but same file path pair
            foreach (var progress in latestProgress) {
               // Deletes the latest entry and every earlier entry for that path; rows added with a
               // higher Id after the read are kept.
               foreach (var download in context.DownloadProgress.Where(x => x.LocalFilePath == progress.LocalFilePath && x.Id <= progress.Id)) {
                  context.DeleteObject(download);
               }
            }

            context.SaveChanges();

            // The returned entities come from a disposed context, so only their already loaded
            // scalar values can be relied on.
            return latestProgress;
         }
      }
   }
}
