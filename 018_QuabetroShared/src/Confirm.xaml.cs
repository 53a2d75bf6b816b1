/*
 * Asks an OK/Cancel question as a new, non-shared MEF export per request, and merges the exported
 * resource dictionaries once imports are set. Each button stores its answer in DialogResult before
 * raising ClosedDown. Listeners read inside that event therefore see true for OK and false for
 * Cancel.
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
    /// Interaction logic for Confirm.xaml
    /// </summary>
    [Export(typeof(IConfirm)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class Confirm : IConfirm, IPartImportsSatisfiedNotification
    {
        [ImportMany]
        private IEnumerable<IResourceDictionary> ResourceDictionaries { get; set; }

        public Confirm()
        {
            InitializeComponent();
        }

        public string ConfirmMessage
        {
            set { message.Text = value; }
        }

        public void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            ClosedDown?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ClosedDown;

        public void RaiseClose()
        {
            // A close from outside counts as Cancel and gives a DialogResult of false.
            CancelClick(null, null);
        }

        public void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            ClosedDown?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stays null until a button is pressed or RaiseClose is called.
        /// </summary>
        public bool? DialogResult { get; private set; }

        public FrameworkElement View
        {
            get { return this; }
        }

        public void OnImportsSatisfied()
        {
            ResourceDictionaries.ForEach(x => this.Resources.MergedDictionaries.Add(x.ResourceDictionary));
        }
    }
}
