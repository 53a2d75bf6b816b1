/*
 * Wraps one content item with the tick state that the screen's checkboxes bind to. Setting
 * IsSelected always raises PropertyChanged, even when the value is unchanged.
 */
using System.ComponentModel;
using Quabetro.Model.Contracts;

namespace Quabetro.Core
{
	public class SelectedContent : INotifyPropertyChanged
	{
		private bool _isSelected;

		public SelectedContent(IContent content)
		{
			Content = content;
		}

		public IContent Content { get; set; }

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
