/*
 * A command that returns the shell to its home state. It shows the MainNavigation view in the main
 * navigation region and passes null to the sub navigation region. It can always execute, and its
 * CanExecuteChanged accessors discard handlers because that state never changes.
 */
#region

using System;
using System.Windows.Input;
using Quabetro.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

#endregion

namespace Quabetro
{
  internal sealed class GoHomeCommand: ICommand
  {
    public void Execute(object parameter)
    {
      // Resolved at execute time through the service locator, so the container must already be
      // configured.
      var mainNavigation = ServiceLocator.Current.GetInstance<MainNavigation>();
      var region = ServiceLocator.Current.GetInstance<IRegionManager>().GetRegion("MainNavigationRegion");
      region.ShowInRegion(mainNavigation);

      region = ServiceLocator.Current.GetInstance<IRegionManager>().GetRegion("SubNavigationRegion");
      region.ShowInRegion(null);
    }

    public bool CanExecute(object parameter)
    {
      return true;
    }

    public event EventHandler CanExecuteChanged
    {
      add
      {
      }
      remove
      {
      }
    }
  }
}
