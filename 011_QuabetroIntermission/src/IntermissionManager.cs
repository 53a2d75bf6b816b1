using System;
using System.ComponentModel.Composition;
using System.Linq;
using Quabetro.Intermission.Contracts;
using Quabetro.Model.Contracts;

namespace Quabetro.Intermission
{
    /// <summary>
    /// What plays between shows: the intermission type and the synopsis flag chosen on the intermission
    /// screen, each raising its change event when it changes, and the rotation through the intermission
    /// playlist in PlayOrder.
    /// </summary>
    [Export(typeof(IIntermissionManager))]
    internal class IntermissionManager : IIntermissionManager
    {
        [Import]
        private IIntermissionController _intermissionController;

        private IntermissionType _intermissionType;
        private bool _showSynopsisOnNextUp;
        private int _lastPlayOrder = -1;

        public event EventHandler IntermissionTypeChanged;
        public event EventHandler ShowSynopsisOnNextUpChanged;

        public IntermissionType IntermissionType
        {
            get { return _intermissionType; }
            set
            {
                if (_intermissionType == value) return;
                _intermissionType = value;
                if (IntermissionTypeChanged != null)
                    IntermissionTypeChanged(this, EventArgs.Empty);
            }
        }

        public bool ShowSynopsisOnNextUp
        {
            get { return _showSynopsisOnNextUp; }
            set
            {
                if (_showSynopsisOnNextUp == value) return;
                _showSynopsisOnNextUp = value;
                if (ShowSynopsisOnNextUpChanged != null)
                    ShowSynopsisOnNextUpChanged(this, EventArgs.Empty);
            }
        }

        public int Count
        {
            get { return _intermissionController.GetAllIntermissions().Count(); }
        }

        /// <summary>
        /// The playlist item after the one given last, starting over after the last item; null for an
        /// empty playlist. The playlist is read afresh each time, so edits count from the next item on.
        /// </summary>
        public IIntermission Next()
        {
            var playList = _intermissionController.GetAllIntermissions().OrderBy(x => x.PlayOrder).ToArray();
            var next = playList.FirstOrDefault(x => x.PlayOrder > _lastPlayOrder) ?? playList.FirstOrDefault();
            _lastPlayOrder = next != null ? next.PlayOrder : -1;
            return next;
        }
    }
}
