/*
 * The list behind ProgressView: every two seconds it reads the downloader's latest progress per file
 * (IDownloadProgressController.GetProgress), and once a film is at 100 percent it has the queue of
 * finished films moved into the content library (IDownloadContentQueueController.FlushQueue); a film
 * shows "Moving into the library" while its file moves and leaves the list when the move is done.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;

namespace Quabetro.Content.Downloader.Manager
{
    [Export]
    class ProgressViewModel
    {
        readonly IDownloadProgressController _progressController;
        readonly IDownloadContentQueueController _queueController;
        readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
        volatile bool _finished;

        [ImportingConstructor]
        public ProgressViewModel(IDownloadProgressController progressController, IDownloadContentQueueController queueController)
        {
            _progressController = progressController;
            _queueController = queueController;
            Downloads = new ObservableCollection<DownloadInfo>();
            _queueController.FileMoveStarted += filePath => DispatcherHelper.CheckBeginInvokeOnUI(() => Find(filePath, x => x.ProgressMessage = "Moving into the library"));
            _queueController.FileMoveEnded += filePath => DispatcherHelper.CheckBeginInvokeOnUI(() => Find(filePath, x => Downloads.Remove(x)));
            // off the UI thread, which a film's move into the library would freeze; the list changes on the UI thread
            _timer.Tick += (sender, e) => Task.Factory.StartNew(Refresh);
            _timer.Start();
        }

        public ObservableCollection<DownloadInfo> Downloads { get; private set; }

        public void Refresh()
        {
            var rows = _progressController.GetProgress();
            DispatcherHelper.CheckBeginInvokeOnUI(() => Update(rows));

            // the downloader queues a film before it reports 100 percent
            if (_finished)
                _queueController.FlushQueue();
        }

        void Update(IEnumerable<IDownloadProgress> rows)
        {
            foreach (var progress in rows)
            {
                var item = Downloads.FirstOrDefault(x => x.FilePath == progress.LocalFilePath);
                if (item == null)
                {
                    item = new DownloadInfo { FilmTitle = progress.FilmTitle, FilePath = progress.LocalFilePath };
                    Downloads.Add(item);
                }
                item.Percent = progress.PercentDownloaded;
            }

            _finished = Downloads.Any(x => x.Percent == 100);
        }

        void Find(string filePath, Action<DownloadInfo> action)
        {
            var item = Downloads.FirstOrDefault(x => x.FilePath == filePath);
            if (item != null)
                action(item);
        }
    }
}
