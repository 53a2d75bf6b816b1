using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CAVEditLib;

namespace Quabetro.MediaExaminer
{
    /// <summary>
    /// Checks the file loaded in a converter: it must hold a video stream that lasts. An optional rules file lists the
    /// allowed values of the video stream's properties, one element per value named after the property, e.g.
    /// <c>&lt;Rules&gt;&lt;codec_name&gt;h264&lt;/codec_name&gt;&lt;codec_name&gt;mpeg2video&lt;/codec_name&gt;&lt;/Rules&gt;</c>.
    /// </summary>
    internal static class VideoAuditor
    {
        public static bool IsAllowed(ICAVConverter converter, out List<string> messages, string pathToXmlFile)
        {
            messages = new List<string>();
            var video = converter.AVPrope.VideoStreamInfo;
            if (video == null)
            {
                messages.Add(LibraryFeedback.Rejection + ": the file holds no video stream.");
                return false;
            }

            if (converter.AVPrope.FileStreamInfo.Duration <= 0)
            {
                messages.Add(LibraryFeedback.Rejection + ": the video has no duration.");
                return false;
            }

            if (pathToXmlFile == null)
            {
                return true;
            }

            XElement rules;
            try
            {
                rules = XDocument.Load(pathToXmlFile).Root;
            }
            catch (Exception ex)
            {
                messages.Add(string.Format("{0}: rules file {1}: {2}", LibraryFeedback.FailedToEvaluate, pathToXmlFile, ex.Message));
                return false;
            }

            foreach (var rule in rules.Elements().GroupBy(x => x.Name.LocalName).Where(x => x.All(y => y.Value != video[x.Key])))
            {
                messages.Add(string.Format("{0}: {1} {2} is not allowed.", LibraryFeedback.Rejection, rule.Key, video[rule.Key]));
            }

            return messages.Count == 0;
        }
    }
}
