using System;
using System.IO;
using System.Linq;
using Quabetro.Downloader;
using Xunit;

namespace Quabetro.Tests.Downloader
{
    /// <summary>The order list of the orders service and the shipment's SCR file, as the downloader reads them.</summary>
    public class OrderParsingTests
    {
        [Fact]
        public void OrderXmlSkipsEndedLinesAndNamesTheRemoteFiles()
        {
            const string row = "<Table><SH_ARC_Order>{0}</SH_ARC_Order><SH_ARC_Shipment>2</SH_ARC_Shipment><SH_DMPID>7</SH_DMPID>" +
                               "<SD_ARC_Line>{1}</SD_ARC_Line><SD_Download_Path>F{1}.mpg</SD_Download_Path>{2}</Table>";
            var xml = "<NewDataSet>" + string.Format(row, 40, 1, "") + string.Format(row, 40, 2, "<SD_Download_Status>E</SD_Download_Status>")
                      + string.Format(row, 41, 3, "<SD_Download_Status>B</SD_Download_Status>") + "</NewDataSet>";

            var items = OrderItem.Convert(xml).ToList();

            Assert.Equal(new[] { "40-1", "41-3" }, items.Select(i => i.UniqueId));
            Assert.Equal("/usr/quabetro7/Content/40/2/1/F1.mpg", items[0].RemoteFilename);
            Assert.Equal("/usr/quabetro7/Content/40/2/1/F1.mpg.MD5", items[0].RemoteMd5File);
            Assert.Equal("/usr/quabetro7/Content/40/2/Update.SCR", items[0].RemoteScrFile);
            Assert.Null(OrderItem.Convert("<NewDataSet />"));
        }

        [Fact]
        public void ScrSkipsBadLinesAndKeepsTheRest()
        {
            var scr = Path.GetTempFileName();
            File.WriteAllLines(scr, new[]
            {
                @"U^1^^MPEG2^First^EN^A^60^PG^2027-01-01^2027-12-31^^^^D:\40\1\123\F1.mpg",
                @"U^1^^MPEG2^Too short^EN^A^60^PG",
                @"U^1^^MPEG2^Bad film number^EN^A^60^PG^2027-01-01^2027-12-31^^^^D:\40\2\x\F2.mpg",
                @"U^1^^MPEG2^Last^FR^A^90^R^2027-02-01^2027-03-01^^^^D:\40\3\456\F3.mpg"
            });

            var films = Program.Parse(scr).ToList();
            File.Delete(scr);

            Assert.Equal(new[] { "First", "Last" }, films.Select(f => f.FilmTitle));
            var last = films[1];
            Assert.Equal("40-3", last.UniqueId);
            Assert.Equal("456", last.FilmNumber);
            Assert.Equal(90, last.Duration);
            Assert.Equal("R", last.Rating);
            Assert.Equal(new DateTime(2027, 2, 1), last.LicenseStart);
        }
    }
}
