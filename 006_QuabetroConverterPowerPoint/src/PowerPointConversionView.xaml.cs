/*
 * The converter screen: the presentation file and the content name, the convert and cancel
 * buttons, and the progress image and message of the running conversion.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Quabetro.Converter.PowerPoint
{
    /// <summary>
    /// Interaction logic for PowerPointConversionView.xaml
    /// </summary>
    [Export]
    public partial class PowerPointConversionView : UserControl
    {
        public PowerPointConversionView()
        {
            InitializeComponent();
        }
    }
}
