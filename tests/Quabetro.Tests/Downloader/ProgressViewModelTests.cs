using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Content.Downloader.Manager;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Xunit;

namespace Quabetro.Tests.Downloader
{
    /// <summary>004's download list: progress rows in, finished films handed to the library queue.</summary>
    public class ProgressViewModelTests
    {
        [Fact]
        public void ListsTheProgressAndMovesFinishedFilmsIntoTheLibrary()
        {
            DispatcherHelper.Initialize(); // this thread stands for the UI thread: list changes run at once
            var rows = new List<IDownloadProgress> { new Row("One", "1.mpg", 40), new Row("Two", "2.mpg", 100) };
            var queue = new Queue();
            var viewModel = new ProgressViewModel(new Progress(rows), queue);

            queue.Moves = new[] { "2.mpg" };
            viewModel.Refresh();
            Assert.Equal("One 40 ", string.Join("|", viewModel.Downloads.Select(x => x.FilmTitle + " " + x.Percent + " " + x.ProgressMessage)));

            rows.Add(new Row("One", "1.mpg", 100));
            queue.Moves = new string[0];
            queue.Started = new[] { "1.mpg" };
            viewModel.Refresh();
            Assert.Equal("One 100 Moving into the library", string.Join("|", viewModel.Downloads.Select(x => x.FilmTitle + " " + x.Percent + " " + x.ProgressMessage)));
            Assert.Equal(2, queue.Flushes);
        }

        class Row : IDownloadProgress
        {
            public Row(string title, string path, int percent) { FilmTitle = title; LocalFilePath = path; PercentDownloaded = percent; }
            public int Id { get; set; }
            public string LocalFilePath { get; set; }
            public string FilmTitle { get; set; }
            public int PercentDownloaded { get; set; }
        }

        /// <summary>Hands out the rows once, as the real controller deletes what it returns.</summary>
        class Progress : IDownloadProgressController
        {
            readonly List<IDownloadProgress> _rows;
            public Progress(List<IDownloadProgress> rows) { _rows = rows; }
            public IEnumerable<IDownloadProgress> GetProgress() { var rows = _rows.ToList(); _rows.Clear(); return rows; }
        }

        /// <summary>Moves the files named in Moves, and only starts those in Started.</summary>
        class Queue : IDownloadContentQueueController
        {
            public string[] Moves = new string[0], Started = new string[0];
            public int Flushes;
            public event Action<string> FileMoveStarted = x => { };
            public event Action<string> FileMoveEnded = x => { };
            public IEnumerable<int> FlushQueue()
            {
                Flushes++;
                foreach (var file in Moves.Concat(Started)) FileMoveStarted(file);
                foreach (var file in Moves) FileMoveEnded(file);
                return new int[0];
            }
        }
    }
}
