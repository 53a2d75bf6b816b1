using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quabetro.MediaExaminer;
using Quabetro.Model.Contracts;
using Quabetro.Tests.Data;
using Xunit;

namespace Quabetro.Tests.Media
{
    public class MediaExaminerValidationTests
    {
        /// <summary>
        /// Makes a media file with ffmpeg from its lavfi test sources
        /// </summary>
        public static string Make(string file, string input)
        {
            using (var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-y -loglevel error -f lavfi -i " + input + " \"" + file + "\"") { UseShellExecute = false }))
                ffmpeg.WaitForExit();
            return file;
        }

        [Fact]
        public void AVideoPassesItsRulesAndAStillImageAnOtherCodecOrANonMediaFileDoNot()
        {
            var folder = Path.GetTempPath();
            var clip = Make(Path.Combine(folder, "quabetro-valid.mp4"), "testsrc=size=64x48:rate=10 -t 1 -c:v mpeg4");
            var image = Make(Path.Combine(folder, "quabetro-still.png"), "color=c=red:size=32x24 -frames:v 1");
            var rules = Path.Combine(folder, "quabetro-rules.xml");
            IEnumerable<string> messages;
            using (var helper = new Helper())
            {
                File.WriteAllText(rules, "<Rules><codec_name>h264</codec_name><codec_name>mpeg4</codec_name></Rules>");
                Assert.True(helper.IsVideoFileValid(clip, out messages, rules, null));
                Assert.Empty(messages);

                Assert.False(helper.IsVideoFileValid(image, out messages));
                Assert.Equal(new[] { "Rejection: the video has no duration." }, messages);

                File.WriteAllText(rules, "<Rules><codec_name>h264</codec_name></Rules>");
                Assert.False(helper.IsVideoFileValid(clip, out messages, rules, null));
                Assert.Equal(new[] { "Rejection: codec_name mpeg4 is not allowed." }, messages);

                Assert.False(helper.IsVideoFileValid(rules, out messages));
                Assert.False(helper.IsVideoFileValid(clip + ".gone", out messages));
                Assert.Equal(new[] { "Unable to access file " + clip + ".gone." }, messages);
            }
            foreach (var file in new[] { clip, image, rules })
                File.Delete(file);
        }
    }

    [Collection("Database")]
    public class MediaDurationTests
    {
        private readonly Database _db;

        public MediaDurationTests(Database db)
        {
            _db = db.Clean();
        }

        [Fact]
        public void AQueuedFilmWithoutARuntimeIsAddedWithTheDurationAndDetailsOfItsFile()
        {
            var staged = MediaExaminerValidationTests.Make(Path.Combine(Database.Folder, "queued.mp4"), "testsrc=size=64x48:rate=10 -t 3.6 -c:v mpeg4");
            Database.Sql("INSERT INTO ContentDownloadQueue (GaltetecFilmId, Name, DurationInSeconds, FilePath, GaltetecLicenseStart, GaltetecLicenseEnd) VALUES (78, 'Short', 0, @p0, @p1, @p2)",
                         staged, DateTime.Today, DateTime.Today.AddDays(7));

            Assert.Equal(new[] { 78 }, _db.Get<IDownloadContentQueueController>().FlushQueue());

            var film = _db.Get<IContentController>().GetContentsByGaltetecIds(new[] { 78 }).Single();
            Assert.Equal(4, film.DurationInSeconds);
            Assert.Contains("Duration: 00:00:03.60", film.FileDetails);
            File.Delete(film.FilePath);
        }
    }
}
