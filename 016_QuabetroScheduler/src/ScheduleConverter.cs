/*
 * Produces the status text for the current schedule: a fixed text in the designer, a translated
 * disabled message while on-demand mode is enabled, otherwise the content name and start of an
 * ISchedule, and null for any other value.
 */
using System;
using System.Globalization;
using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;
using Quabetro.Shared;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro.Scheduler
{
    internal class ScheduleConverter : LocalizableConverter
    {
        private readonly DisableScheduleEvent _disableScheduleEvent;

        public ScheduleConverter()
        {
            if (!Utility.InDesignMode)
            {
                // Resolved only outside design mode, so the designer never touches the service
                // locator; Convert checks InDesignMode before reading this field, which is still
                // null there.
                _disableScheduleEvent = ServiceLocator.Current.GetInstance<DisableScheduleEvent>();
            }
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Utility.InDesignMode)
            {
                return "schedule is disabled";
            }

            if (_disableScheduleEvent.IsOnDemandEnabled)
            {
                return TranslateString("StatusView_ScheduleIsDisabled");
            }

            var sched = value as ISchedule;
            if (sched != null)
            {
                // The translated text is a format string: {0} receives the content name and {1}
                // the start.
                return string.Format(TranslateString("ScheduleConverterKey"), sched.Content.Name, sched.StartOn);
            }

            return null;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
