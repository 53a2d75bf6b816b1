/*
 * Shows a message with a single OK button as a non-shared MEF export, so each request gets a new
 * instance. Once MEF sets the imports, every exported resource dictionary is merged into this
 * control's resources. Pressing OK or calling RaiseClose raises ClosedDown for whatever hosts the
 * view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Quabetro.Infrastructure;

namespace Quabetro.Shared
{
    /// <summary>
    /// Interaction logic for Alert.xaml
    /// </summary>
    [Export(typeof(IAlert)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class Alert : IAlert, IPartImportsSatisfiedNotification
    {
        [ImportMany]
        private IEnumerable<IResourceDictionary> ResourceDictionaries { get; set; }

        public Alert()
        {
            InitializeComponent();
        }

        public string ConfirmMessage
        {
            set { message.Text = value; }
        }

        public void OkClick(object sender, RoutedEventArgs e)
        {
            ClosedDown?.Invoke(this, EventArgs.Empty);
        }

        public FrameworkElement View
        {
            get { return this; }
        }

        public event EventHandler ClosedDown;

        public void RaiseClose()
        {
            // Closing from outside is handled exactly like pressing OK.
            OkClick(this, null);
        }


        /// <summary>
        /// An alert offers no choice, so this is always null.
        /// </summary>
        public bool? DialogResult
        {
            get { return null; }
        }

        public void OnImportsSatisfied()
        {
            ResourceDictionaries.ForEach(x => this.Resources.MergedDictionaries.Add(x.ResourceDictionary));
        }
    }
}
