/*
 * Shows a busy indicator on request: after MEF fills the import, OnImportsSatisfied subscribes on
 * the UI thread. SetBusy then applies a BusyEventArgs only when its UIElement is this very
 * instance, so requests meant for other views are ignored.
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
    public partial class Publishing : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        private SetBusyEvent _setBusyEvent;

        public Publishing()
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
            if (busyEventArgs.UIElement == this)
                busyIndicator.IsBusy = busyEventArgs.IsBusy;
        }

        #endregion
    }
}
