/*
 * Edits the audio volume with a slider and shows a busy indicator on request. The slider's value
 * is truncated to an int and written into the MediaLooksConfigureViewModel held in DataContext.
 * During a thumb drag, _dragStarted suppresses the stream of ValueChanged updates, so a single
 * value is sent when the drag ends. Changes made without dragging are sent immediately.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Quabetro.Infrastructure.Events;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Video.MediaLooks.Configure
{
    [Export]
    public partial class MediaLooksConfigure : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        private SetBusyEvent _setBusyEvent;

        /// <summary>
        /// True only between the thumb's DragStarted and DragCompleted events.
        /// </summary>
        private bool _dragStarted;

        public MediaLooksConfigure()
        {
            InitializeComponent();
        }

        #region IPartImportsSatisfiedNotification Members

        public void OnImportsSatisfied()
        {
            _setBusyEvent.Subscribe(SetBusy, ThreadOption.UIThread);
        }

        private void SetBusy(BusyEventArgs busyEventArgs)
        {
            // SetBusyEvent reaches every subscribed view, so this reference check keeps requests
            // meant for other views from toggling this indicator.
            if (busyEventArgs.UIElement == this)
                busyIndicator.IsBusy = busyEventArgs.IsBusy;
        }

        #endregion

        private void sldVolume_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            _dragStarted = true;
        }

        private void sldVolume_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            SendSliderValue(((Slider)sender).Value);
            _dragStarted = false;
        }

        private void sldVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!_dragStarted)
                SendSliderValue(e.NewValue);
        }

        private void SendSliderValue(double value)
        {
            ((MediaLooksConfigureViewModel)DataContext).AudioVolumeLevel = (int)value;
        }
    }
}
