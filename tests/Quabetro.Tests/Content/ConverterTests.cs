using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Quabetro.Converter.PowerPoint;
using Quabetro.Converter.PowerPoint.PowerPointServerConverterService;
using Quabetro.MediaExaminer;
using Xunit;
using ConversionStatus = Quabetro.Converter.PowerPoint.PowerPointServerConverterService.ConversionStatus;

namespace Quabetro.Tests.Content
{
    /// <summary>
    /// The stand-in conversion server (stubs/PowerPointToWmvService) on this machine, in a process of its own
    /// </summary>
    public sealed class ConversionServerProcess : IDisposable
    {
        private readonly Process _server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PowerPointToWmvService.exe") + "\"")
                                                         { UseShellExecute = false, RedirectStandardOutput = true });

        public ConversionServerProcess()
        {
            _server.StandardOutput.ReadLine(); // once it listens
        }

        public void Dispose()
        {
            _server.Kill();
        }
    }

    public class ConverterTests : IClassFixture<ConversionServerProcess>
    {
        private static readonly string Deck = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "deck.pptx");

        private static PowerPointServiceConverter Converter(CancellationToken token) => new PowerPointServiceConverter(Deck, "machine", TimeSpan.FromMilliseconds(100), token);

        [Fact]
        public void APresentationComesBackAsAVideoOfItsSlidesReportingEachStage()
        {
            var statuses = new List<string>();
            string video;
            using (var converter = Converter(CancellationToken.None))
            {
                converter.PollEvent += (s, e) => statuses.Add(e.Status);
                video = converter.ConvertToWmv();
            }

            Assert.Equal("Uploading", statuses.First());
            Assert.Equal(new[] { "Processing", "Done", "Downloading" }, statuses.Skip(1).Distinct());
            using (var helper = new Helper())
            {
                Assert.Equal(2 * 5, helper.GetDuration(video, out _)); // two slides, five seconds each (the server's setting)
                Assert.Equal(0, helper.GetDuration(Deck, out _)); // what the library refuses as custom content
            }
            File.Delete(video);
        }

        [Fact]
        public void CancelBeforeTheServiceRepliesIsQuietAndCancelWhileConvertingAbortsTheJob()
        {
            var cancel = new CancellationTokenSource();
            using (var converter = Converter(cancel.Token))
            {
                cancel.Cancel();
                converter.Cancel();
                Assert.Null(converter.ConvertToWmv());
            }

            cancel = new CancellationTokenSource();
            using (var converter = Converter(cancel.Token))
            using (var client = new PowerPointToWmvServiceClient())
            {
                converter.PollEvent += (s, e) =>
                {
                    if (e.Status != "Processing") return;
                    cancel.Cancel();
                    converter.Cancel();
                };
                Assert.Null(converter.ConvertToWmv());

                var status = ConversionStatus.Processing;
                while (status == ConversionStatus.Processing)
                    status = client.GetConversionStatus(converter.Token);
                Assert.Equal(ConversionStatus.Error, status);
            }
        }
    }
}
