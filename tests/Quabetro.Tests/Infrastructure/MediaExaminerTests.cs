using System.Diagnostics;
using System.IO;
using Quabetro.Shared;
using Xunit;

namespace Quabetro.Tests.Infrastructure
{
    public class MediaExaminerTests
    {
        [Fact]
        public void FfmpegWrapperGivesTheDurationAndDetailsOfAClip()
        {
            var clip = Path.Combine(Path.GetTempPath(), "quabetro-clip.mp4");
            using (var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-y -loglevel error -f lavfi -i testsrc=size=64x48:rate=10 -t 2.5 -pix_fmt yuv420p \"" + clip + "\"") { UseShellExecute = false }))
                ffmpeg.WaitForExit();

            using (var wrapper = new FfmpegWrapper())
            {
                Assert.Equal(3, wrapper.GetDuration(clip));
                Assert.Contains("Duration: 00:00:02.50", wrapper.GetVideoDetails(clip));
                Assert.Equal(0, wrapper.GetDuration(typeof(MediaExaminerTests).Assembly.Location));
            }
            File.Delete(clip);
        }
    }
}
