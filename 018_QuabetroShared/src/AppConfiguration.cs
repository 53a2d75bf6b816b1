/*
 * Reads the application settings once, in the constructor, from an imported IConfiguration and
 * keeps them as read-only properties. Numbers and booleans arrive as strings and are parsed here,
 * so a value that fails to parse makes the constructor throw. ApplicationMode is the one optional
 * setting: when its key is absent, the value is worked out on first read.
 */
using System;
using System.ComponentModel.Composition;
using Quabetro.Infrastructure;

namespace Quabetro.Shared
{
    [Export(typeof(IAppConfiguration))]
    public sealed class AppConfiguration : IAppConfiguration
    {
        [ImportingConstructor]
        public AppConfiguration(IConfiguration configuration)
        {
            PlayerFilename = (string) configuration["Player"];
            CustomContentDirectory = (string) configuration["CustomContentDirectory"];
            GaltetecContentDirectory = (string) configuration["GaltetecContentDirectory"];
            // int.Parse uses the current culture. It throws FormatException for text such as "30s"
            // and OverflowException for values outside the Int32 range.
            RecycleDelaySeconds = int.Parse((string) configuration["RecycleDelaySeconds"]);
            ScheduleBufferSeconds = int.Parse((string) configuration["ScheduleBufferSeconds"]);
            EncryptedContentXmlFile = (string) configuration["EncryptedContentXmlFile"];
            PollNewVersionCheckTimeout = int.Parse((string) configuration["PollNewVersionCheckTimeout"]);
            EncryptedContentMsiMetafile = (string)configuration["EncryptedContentMsiMetafile"];
            RemindDays = long.Parse((string) configuration["RemindDays"]);
            RecyclePeriodInDays = int.Parse((string)configuration["RecyclePeriodInDays"]);
            Staging = (string)configuration["Staging"];

            // bool.Parse accepts "True" or "False" in any letter case, with surrounding
            // whitespace, and throws for anything else, such as "1".
            ScheduleOverlapAllow = bool.Parse((string)configuration["ScheduleOverlap.Allow"]);
            ScheduleOverlapToleranceSeconds = int.Parse((string)configuration["ScheduleOverlap.ToleranceSeconds"]);

            // Only an explicit setting goes through the private setter; otherwise the getter
            // supplies a fallback value.
            if (configuration.ContainsKey("ApplicationMode"))
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException if the text names
                // no ApplicationMode member.
                ApplicationMode = (ApplicationMode)Enum.Parse(typeof(ApplicationMode),(string)configuration["ApplicationMode"]);
            }
        }

        public string EncryptedContentXmlFile { get; private set; }

        public string EncryptedContentMsiMetafile { get; private set; }

        public int PollNewVersionCheckTimeout { get; private set; }

        public long RemindDays { get; private set; }

        /// <summary>
        /// Fixed at five days in milliseconds (5 × 86,400,000 = 432,000,000); no configuration key
        /// sets it.
        /// </summary>
        public long MaxWait { get; private set; } = (long)TimeSpan.FromDays(5).TotalMilliseconds;

        public bool ScheduleOverlapAllow { get; private set; }

        public int ScheduleOverlapToleranceSeconds { get; private set; }

        public string PlayerFilename { get; private set; }

        /// <summary>
        /// Marks _applicationMode as holding a real value, so later reads reuse the first lookup
        /// instead of calling Utility again.
        /// </summary>
        private bool _isApplicationModeSet;

        private ApplicationMode _applicationMode;
        public ApplicationMode ApplicationMode
        {
            get
            {
                if (_isApplicationModeSet) return _applicationMode;
                _applicationMode = Utility.GetApplicationMode();
                _isApplicationModeSet = true;
                return _applicationMode;
            }
            private set
            {
                _applicationMode = value;
                _isApplicationModeSet = true;
            }
        }
        public string CustomContentDirectory { get; private set; }

        public string GaltetecContentDirectory { get; private set; }

        public string Staging { get; private set; }

        public int RecycleDelaySeconds { get; private set; }

        public int RecyclePeriodInDays { get; private set; }

        public int ScheduleBufferSeconds { get; private set; }
    }
}
