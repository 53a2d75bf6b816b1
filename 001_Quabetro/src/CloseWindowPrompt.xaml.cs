/*
 * A dialog that lists warning messages and reports Close as DialogResult true and Cancel as false.
 * MEF makes a new instance for each import, and once imports are set it merges every exported
 * resource dictionary into the window's resources. Callers add messages with SetMessages before
 * showing it.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using Quabetro.Infrastructure;

#endregion

namespace Quabetro
{
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public partial class CloseWindowPrompt: Window, IPartImportsSatisfiedNotification
  {
    [ImportMany]
    IEnumerable<IResourceDictionary> ResourceDictionaries
    {
      get;
      set;
    }

    readonly ObservableCollection<string> _warnings = new ObservableCollection<string>();

    public CloseWindowPrompt()
    {
      InitializeComponent();
      // The ItemsControl binding to Warnings resolves against the window itself.
      DataContext = this;
    }


    public ObservableCollection<string> Warnings
    {
      get
      {
        return _warnings;
      }
    }

    /// <summary>
    /// Appends to any messages already present and does not clear them first.
    /// </summary>
    public void SetMessages(IEnumerable<string> messages)
    {
      Utility.ForEach(messages, x => _warnings.Add(x));
    }


    void ButtonCloseClick(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      Close();
    }

    void ButtonCancelClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }

    public void OnImportsSatisfied()
    {
      Utility.ForEach(ResourceDictionaries, x => { Resources.MergedDictionaries.Add(x.ResourceDictionary); });
    }
  }
}
