/*
 * Keeps an end time shown in a TextBlock in step with a start date-time picker. When the picker's
 * selection changes, the end text is shifted by the same amount the start moved.
 * StartEndDatePicker only registers dependency properties. The behavior is wired up by calling
 * Attach and unwired with Detach.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
	public static class StartEndDatePicker
	{
		public static readonly DependencyProperty EndPickerProperty =
			DependencyProperty.Register("EndPicker",
				typeof(TextBlock),
				typeof(StartEndDatePicker),
				new PropertyMetadata(null));

		internal static readonly DependencyProperty StartEndDatePickerBehaviorProperty =
			DependencyProperty.RegisterAttached("StartEndDatePickerBehavior",
				typeof(StartEndDatePickerBehavior),
				typeof(StartEndDatePicker),
				null);
	}

	public class StartEndDatePickerBehavior
	{
		private RadDateTimePicker _startPicker;
		private TextBlock _endPicker;

		public event EventHandler EndDateInvalidated;

		public StartEndDatePickerBehavior(
			RadDateTimePicker startPicker,
			TextBlock endPicker)
		{
			if (startPicker == null)
			{
				// Both controls are required; null is rejected here and in the property setters.
				throw new ArgumentNullException("startPicker");
			}

			if (endPicker == null)
			{
				throw new ArgumentNullException("endPicker");
			}

			_startPicker = startPicker;
			_endPicker = endPicker;
		}

		public void Attach()
		{
			StartPicker.SelectionChanged += OnStartPickerDateChanged;
		}

		public void Detach()
		{
			StartPicker.SelectionChanged -= OnStartPickerDateChanged;
		}

		private void OnStartPickerDateChanged(object sender, SelectionChangedEventArgs e)
		{
			IList added = e.AddedItems;
			IList removed = e.RemovedItems;
			// Only the first added and first removed items count, and an item that is not a
			// DateTime becomes null.
			var newVal = added.Count > 0 ? added[0] as DateTime? : null;
			var oldVal = removed.Count > 0 ? removed[0] as DateTime? : null;
			// A missing old or new value makes diff null and leaves the end text untouched.
			// Example: the start moving from 10:00 to 11:30 gives a diff of 1:30, which is added
			// to the end time.
			TimeSpan? diff = newVal - oldVal;

			if (diff.HasValue && !diff.Value.IsZero())
			{
				// The end text is read with DateTime.Parse and written back with ToString, both
				// using the current culture, so it must hold text that Parse accepts.
				EndPicker.Text = (DateTime.Parse(EndPicker.Text) + diff.Value).ToString();
			}
		}

		public TextBlock EndPicker
		{
			get { return _endPicker; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				 _endPicker = value;
			}
		}

		public RadDateTimePicker StartPicker
		{
			get { return _startPicker; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				if(_startPicker != value)
				{
					_startPicker = value;
				}
			}
		}
	}
}
