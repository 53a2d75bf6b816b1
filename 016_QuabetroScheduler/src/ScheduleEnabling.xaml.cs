/*
 * A checkbox view that switches the schedule on or off. It publishes the imported
 * DisableScheduleEvent with the inverse of its checked state, and it is its own DataContext so the
 * two-way IsChecked binding reaches it.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Quabetro.Infrastructure;
using Quabetro.Scheduler.Contracts;

namespace Quabetro.Scheduler
{
  [ViewExport(RegionName = "BottomLeft")]
  public partial class ScheduleEnabling: INotifyPropertyChanged
  {
    [Import]
    private DisableScheduleEvent _disableScheduleEvent;
    private bool _isChecked;

    public ScheduleEnabling()
    {
      InitializeComponent();

      DataContext = this;

      // MEF fills the import only after the constructor runs, so this initial true is not
      // published.
      IsChecked = true;
    }

    public bool IsChecked
    {
      get { return _isChecked; }
      set
      {
        _isChecked = value;
        // Checked publishes false and unchecked publishes true. The setter publishes and notifies
        // even when the value is unchanged.
        if(_disableScheduleEvent != null)
          _disableScheduleEvent.Publish(!value);
        if(PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;
  }
}
