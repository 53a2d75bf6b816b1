using System;

namespace Quabetro.Downloader
{
    /// <summary>
    /// One film as the shipment's SCR file describes it.
    /// </summary>
    internal class FileMetadata
    {
        private readonly int _orderNumber;
        private readonly int _lineNumber;

        public FileMetadata(int orderNumber, string company, string title, string fileFormat, string version,
                            string filmApprovalStatus, int filmDuration, string filmRating, DateTime licenseStart,
                            DateTime licenseEnd, string spaceText, int lineNumber, int filmNumber)
        {
            _orderNumber = orderNumber;
            _lineNumber = lineNumber;
            FilmTitle = title;
            FilmFormat = fileFormat;
            FilmVersion = version;
            Duration = filmDuration;
            Rating = filmRating;
            LicenseStart = licenseStart;
            LicenseEnd = licenseEnd;
            FilmNumber = filmNumber.ToString();
        }

        public int OrderNumber
        {
            get { return _orderNumber; }
        }

        /// <summary>Order and line number, as <see cref="AdebsOrderInfo.UniqueId"/>.</summary>
        public string UniqueId
        {
            get { return _orderNumber + "-" + _lineNumber; }
        }

        public string FilmTitle { get; private set; }
        public string FilmFormat { get; private set; }
        public string FilmVersion { get; private set; }
        public string FilmNumber { get; private set; }
        public int Duration { get; private set; }
        public string Rating { get; private set; }
        public DateTime LicenseStart { get; private set; }
        public DateTime LicenseEnd { get; private set; }

        /// <summary>The film's id at the film-id service; set after the SCR is read.</summary>
        public int GaltetecFilmId { get; set; }
    }
}
