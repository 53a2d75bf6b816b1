/*
 * Owns a media-examining helper obtained from Utility and returns only its duration and
 * file-detail results, discarding each call's second output.
 */
using System;
using Quabetro.MediaExaminer;

namespace Quabetro.Shared
{
    public sealed class FfmpegWrapper : IDisposable
    {
        private Helper _helper;

        public FfmpegWrapper()
        {
            _helper = Utility.GetHelper();
        }

        public int GetDuration(string filename)
        {
            return _helper.GetDuration(filename, out _);
        }

        public string GetVideoDetails(string filename)
        {
            return _helper.GetFileDetail(filename, out _);
        }

        public void Dispose()
        {
            // After the first call the field is cleared, so repeated Dispose calls do nothing;
            // query only before disposing.
            _helper?.Dispose();
            _helper = null;
        }
    }
}
