/*
 * The lineup screen: the playable content, filtered by name, beside the lineup and its commands.
 */
namespace Quabetro.CinemaPlayer
{
   using System.ComponentModel.Composition;
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for LineupView.xaml
   /// </summary>
   [Export]
   public partial class LineupView : UserControl
   {
      public LineupView()
      {
         this.InitializeComponent();
      }
   }
}
