using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.ViewModel;

namespace Quabetro.Intermission
{
    /// <summary>
    /// One row of the intermission playlist on screen: the stored intermission, and whether it is
    /// the one on the player now.
    /// </summary>
    public class PlayListItem : NotificationObject
    {
        private bool _playing;

        public PlayListItem(IIntermission intermission)
        {
            Intermission = intermission;
        }

        public IIntermission Intermission { get; private set; }

        public bool Playing
        {
            get { return _playing; }
            set
            {
                _playing = value;
                RaisePropertyChanged(() => Playing);
            }
        }
    }
}
