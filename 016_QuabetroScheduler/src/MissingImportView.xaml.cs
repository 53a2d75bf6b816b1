/*
 * Backs a user control whose markup holds one list box; the constructor only loads that markup.
 */
using System.Windows.Controls;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// Interaction logic for MissingImportView.xaml
    /// </summary>
    public partial class MissingImportView : UserControl
    {
        public MissingImportView()
        {
            // Until this runs, listBox1 stays null and the control shows nothing.
            InitializeComponent();
        }
    }
}
