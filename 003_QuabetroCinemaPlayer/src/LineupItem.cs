/*
 * One entry of the lineup as the lineup screen shows it: the stored lineup entry and whether it is
 * the one playing now.
 */
using Microsoft.Practices.Prism.ViewModel;
using Quabetro.Model.Contracts;

namespace Quabetro.CinemaPlayer
{
   class LineupItem : NotificationObject
   {
      private bool _isPlaying;

      public LineupItem(ILineup lineup)
      {
         Lineup = lineup;
      }

      public ILineup Lineup { get; private set; }

      public bool IsPlaying
      {
         get { return _isPlaying; }
         set
         {
            _isPlaying = value;
            RaisePropertyChanged("IsPlaying");
         }
      }
   }
}
