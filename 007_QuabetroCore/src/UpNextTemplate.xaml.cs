/*
 * Renders "up next" poster images to temporary PNG files by filling a fresh, never-displayed
 * UpNextTemplate and rasterising it. Both GenerateImage overloads pick a poster URI and a temp
 * filename, then run MakeImage on the UI dispatcher and wait for it, so the file exists when its
 * path is returned. MakeImage builds the localized start, running-time and rating text, asks the
 * schedule controller for the following item, adjusts font sizes and margins, then measures,
 * arranges and encodes the control. Separately, when the governor finishes playing dynamic
 * content, that content's play file is deleted.
 */
namespace Quabetro.Core
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Microsoft.Practices.ServiceLocation;

    using Core.Contracts;

    using Infrastructure;
    using Infrastructure.Localization;

    using Model.Contracts;

    using Shared;

    [Export(typeof(IMakeNextUpTemplate))]
    public partial class UpNextTemplate : IMakeNextUpTemplate, IPartImportsSatisfiedNotification
    {
        [Import]
        private IMediaGovernor _mediaGovernor;

        [Import]
        private IScheduleController _scheduleController;

        [Import]
        private ITranslationManager _translationManager;

        /// <summary>
        /// Pack URI of a poster in the styles assembly, used whenever no poster path is given or
        /// the given file is missing.
        /// </summary>
        private const string GenericPosterUri = "pack://application:,,,/Quabetro.Styles;component/Images/genericposter.jpg";

        /// <summary>
        /// Set only on the instances MakeImage builds, to the item found after the rendered one.
        /// </summary>
        public ISchedule Next { get; set; }

        public UpNextTemplate()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Produces the "nothing scheduled" image: translated title, generic poster, no times or
        /// rating, and summary hidden. No next-item lookup happens, because startsAt is null.
        /// </summary>
        public string GenerateImage()
        {
            var nothingScheduledTitle = _translationManager.TranslateString("UpNext_NothingScheduledTitle");

            var uriGenericPoster = new Uri(GenericPosterUri);
            var filename = Infrastructure.Utility.GetTemporaryFilename(".png");

            Action makeImage = () => MakeImage(nothingScheduledTitle, null, null, string.Empty, uriGenericPoster, filename, string.Empty, string.Empty, null, false);
            // WPF elements must be built and rendered on the dispatcher thread. Invoke blocks
            // until MakeImage has written the file, so the returned path is ready to use.
            if (DispatcherHelper.UIDispatcher.CheckAccess())
            {
                // being called on the UI thread, just execute now
                makeImage.Invoke();
            }
            else
            {
                DispatcherHelper.UIDispatcher.Invoke(makeImage);
            }

            return filename;
        }

        /// <summary>
        /// Instances created with new in MakeImage are not composed, so only the MEF-exported
        /// instance subscribes here.
        /// </summary>
        public void OnImportsSatisfied()
        {
            _mediaGovernor.DonePlaying += MediaGovernorOnDonePlaying;
        }

        public string GenerateImage(string title, DateTime startsAt, TimeSpan? runningTime, string summary,
            string mpaaRating, DateTime? releaseDate, string tagLine, string pathToFile, bool includeSmallerContent = false)
        {
            ServiceLocator.Current.GetInstance<ILogger>().TraceInformation("Making next up image for '{0}', which starts at {1}", title, startsAt);
            Uri uri;
            // Three cases: an existing file is used directly; an empty path is traced, and a
            // missing file is logged as an error, with both falling back to the generic poster.
            // The path must be absolute, since new Uri rejects relative paths.
            if (!string.IsNullOrEmpty(pathToFile) && File.Exists(pathToFile))
            {
                ServiceLocator.Current.GetInstance<ILogger>().TraceInformation("GenerateImage - Found poster image for '{0}'", title);
                uri = new Uri(pathToFile);
            }
            else
            {
                if (string.IsNullOrEmpty(pathToFile))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().TraceInformation("GenerateImage - No poster image file specified for '{0}'", title);
                }
                else if (!string.IsNullOrEmpty(pathToFile) && !File.Exists(pathToFile))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().TraceError("GenerateImage - Poster image file specified for '{0}', but the image file could not be found at path '{1}'", title, pathToFile);
                }
                uri = new Uri(GenericPosterUri);
            }

            var filename = Infrastructure.Utility.GetTemporaryFilename(".png");

            Action makeImage = () => MakeImage(title, startsAt, runningTime, summary, uri, filename, mpaaRating, tagLine, releaseDate, includeSmallerContent);
            if (DispatcherHelper.UIDispatcher.CheckAccess())
            {
                // being called on the UI thread, just execute now
                makeImage.Invoke();
            }
            else
            {
                DispatcherHelper.UIDispatcher.Invoke(makeImage);
            }

            return filename;
        }

        /// <summary>
        /// Runs on the exported instance for its imports and translations, but fills a new
        /// UpNextTemplate, so the exported control is never altered.
        /// </summary>
        private void MakeImage(string title, DateTime? startsAt, TimeSpan? runningTime, string summary, Uri uri, string filename,
            string mpaaRating, string tagLine, DateTime? releaseDate, bool includeSmallerContent)
        {
            var startingOnAtTemplate = _translationManager.TranslateString("UpNext_StartingOnAtTemplate");
            // The translated template receives the short date as its first argument and the short
            // time as its second.
            var startingAt = startsAt.HasValue ? string.Format(startingOnAtTemplate, startsAt.Value.ToString(_translationManager.TranslateString("DateTimeFormat_ShortDate")), startsAt.Value.ToString(_translationManager.TranslateString("DateTimeFormat_ShortTime"))) : string.Empty;

            var suffix = string.Empty;
            // Below one whole minute the seconds format is used: 45 s gives 0 minutes, so it shows
            // 45. From 60 s up it uses whole minutes, truncated: 95.5 minutes shows 95.
            if (runningTime.HasValue)
            {
                var runningTimeInMinutes = (int) runningTime.Value.TotalMinutes;
                if (runningTimeInMinutes < 1)
                {
                    suffix = string.Format(_translationManager.TranslateString("UpNext_RuntimeInSecondsFormat"), (int) runningTime.Value.TotalSeconds);
                }
                else
                {
                    suffix = string.Format(_translationManager.TranslateString("UpNext_RuntimeInMinutesFormat"), runningTimeInMinutes);
                }
            }

            ISchedule next = null;
            // The following item is looked up only when both start and running time are known.
            if (startsAt.HasValue && runningTime.HasValue)
            {
                // The lookup time is two seconds after the start: 20:00:00 queries from 20:00:02.
                // The -1 is passed as given.
                var nextScheduleTime = startsAt.Value.AddSeconds(2);
                next = _scheduleController.GetFirstScheduledItem(-1, nextScheduleTime);
            }

            var upNext = new UpNextTemplate
                         {
                             Title = { Text = title },
                             posterImage = { Source = new BitmapImage(uri) },
                             Scheduled = { Text = startingAt },
                             summary = { Text = summary },
                             txtRunningTime = { Text = suffix },
                             Next = next,
                             nextScheduled = { Visibility = next != null && includeSmallerContent ? Visibility.Visible : Visibility.Hidden }
                         };

            upNext.summary.Visibility = includeSmallerContent ? Visibility.Visible : Visibility.Hidden;
            
            upNext.Scheduled.FontSize = includeSmallerContent ? 22 : 26;
            upNext.txtRunningTime.FontSize = includeSmallerContent ? 20 : 26;
            upNext.txtMPAARating.FontSize = includeSmallerContent ? 20 : 26;
            // When the summary is hidden or empty, the three detail lines drop 100 units to fill
            // its space; a Top of 12 becomes 112. Thickness is a struct, so each one is copied,
            // changed and assigned back.
            if (!includeSmallerContent || string.IsNullOrEmpty(summary))
            {
                var upNextMargins = upNext.Scheduled.Margin;
                upNextMargins.Top += 100;
                upNext.Scheduled.Margin = upNextMargins;

                upNextMargins = upNext.txtRunningTime.Margin;
                upNextMargins.Top += 100;
                upNext.txtRunningTime.Margin = upNextMargins;

                upNextMargins = upNext.txtMPAARating.Margin;
                upNextMargins.Top += 100;
                upNext.txtMPAARating.Margin = upNextMargins;
            }

            // The next-item fields are filled even when the panel is hidden.
            if (startsAt.HasValue && next != null)
            {
                upNext.nextTitle.Text = next.Content.Name;

                var nextImagePath = next.Content.FilmArtPath;
                var nextImageUri = !string.IsNullOrEmpty(nextImagePath) && File.Exists(nextImagePath)
                                       ? new Uri(nextImagePath)
                                       : new Uri(GenericPosterUri);
                upNext.nextImage.Source = new BitmapImage(nextImageUri);

                var nextScheduledTemplate = _translationManager.TranslateString("UpNext_ScheduledOnAtTemplate");
                var dateFormat = _translationManager.TranslateString("DateTimeFormat_ShortDate");
                var timeFormat = _translationManager.TranslateString("DateTimeFormat_ShortTime");
                var nextScheduledOnAt = string.Format(nextScheduledTemplate,
                                                      next.StartOn.ToString(dateFormat),
                                                      next.StartOn.ToString(timeFormat));
                upNext.nextScheduledAt.Text = nextScheduledOnAt;

                var nextRuntime = new TimeSpan(0, 0, next.Content.DurationInSeconds);
                var nxtRuntimeMinutes = (int) nextRuntime.TotalMinutes;
                string nextRtStr;
                // Unlike the main running time, whole minutes here need to exceed one: 5400 s
                // gives 90 minutes, but 90 s gives 1 minute and falls to the seconds format as 90.
                if (nxtRuntimeMinutes > 1)
                {
                    nextRtStr = string.Format(_translationManager.TranslateString("UpNext_MinutesOnlyFormat"), nxtRuntimeMinutes);
                }
                else
                {
                    nextRtStr = string.Format(_translationManager.TranslateString("UpNext_SecondsOnlyFormat"), (int) nextRuntime.TotalSeconds);
                }
                upNext.nextRuntime.Text = nextRtStr;
            }

            upNext.txtMPAARating.Text = string.Empty;
            if (!string.IsNullOrEmpty(mpaaRating))
            {
                var ratingFormat = _translationManager.TranslateString("UpNext_RatingFormat");
                upNext.txtMPAARating.Text = string.Format(ratingFormat, mpaaRating);
            }

            var width = Constants.GeneratedImageSizeWidth;
            var height = Constants.GeneratedImageSizeHeight;

            // The control is never in a visual tree, so no layout pass runs unless it is measured
            // and arranged by hand; without this, it would render with no size.
            upNext.Measure(new Size(width, height));
            upNext.Arrange(new Rect(new Size(width, height)));

            // At 96 DPI, one device-independent unit equals one pixel, so the PNG is exactly width
            // by height pixels.
            var data = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            data.Render(upNext);

            var png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(data));
            using (Stream saveTo = File.Create(filename))
            {
                png.Save(saveTo);
            }
        }

        private void MediaGovernorOnDonePlaying(object sender, PlayInfoEventArgs playInfoEventArgs)
        {
            // Only dynamic content has its PlayFilename deleted when playback finishes; other play
            // info is left alone.
            var dynamicContent = playInfoEventArgs.PlayInfo as IDynamicContent;

            if (dynamicContent != null)
            {
                File.Delete(dynamicContent.PlayFilename);
            }
        }
    }
}
