/*
 * Builds the main navigation menu from items that modules publish through Prism events. Each
 * top-level item event adds a NavigationItem whose command shows the module's view in
 * MainNavigationRegion. When the done event arrives, the items are sorted by Index, and items with
 * a parent are gathered into a submenu per parent. That parent's command is then replaced so it
 * also opens the submenu in SubNavigationRegion. Language changes re-localize every item.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Infrastructure.Localization;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

#endregion

namespace Quabetro
{
  [Export]
  public partial class MainNavigation: UserControl, IPartImportsSatisfiedNotification
  {
    [Import]
    IRegionManager _regionManager;

    [Import]
    ITranslationManager _manager;

    [Import]
    InjectMainNavigationItemEvent _injectMainNavigationItemEvent;

    [Import]
    InjectMainNavigationItemEventDone _injectMainNavigationItemEventDone;

    readonly ObservableCollection<NavigationItem> _items = new ObservableCollection<NavigationItem>();

    public MainNavigation()
    {
      InitializeComponent();
      DataContext = this;
    }

    public void OnImportsSatisfied()
    {
      // Both handlers run on the UI thread because they change the collection bound by the
      // ItemsControl.
      _injectMainNavigationItemEventDone.Subscribe(MainNavDoneAdding, ThreadOption.UIThread);
      _injectMainNavigationItemEvent.Subscribe(MainNavAdded, ThreadOption.UIThread);
      _manager.LanguageChanged += (x, y) =>
        {
          Items.ForEach( item=> item.Localize(_manager));
        };
    }

    void MainNavDoneAdding(NavigationItemArgs navItems)
    {
      // ObservableCollection has no in-place sort, so the items are copied out in order, cleared
      // and re-added. For example, indexes 3,1,2 become 1,2,3.
      var items = Items.OrderBy(x => x.Index).ToArray();

      Items.Clear();
      items.ForEach(x => Items.Add(x));

      // navItems carries every published item. Only items with a Parent form groups, one per
      // parent key.
      var parentChildGroup =
        navItems.Items.Where(p => p.Parent.HasValue).OrderBy(p => p.Index).GroupBy(
          p => p.Parent);
      foreach (var g in parentChildGroup)
      {
        Guid parentKey = g.Key.GetValueOrDefault();
        // Both lookups use First, so the parent must be in navItems and already in Items,
        // published without a Parent and not hidden from main nav. Otherwise
        // InvalidOperationException is thrown.
        var parent = navItems.Items.First(x => x.Me == parentKey);
        var childItems = g.ToArray();
        var parentNav =
          Items.First(x => x.Me == parentKey);
        var subNaviagationMenu = new SubNaviagationMenu();

        var parentCommand = new DelegateCommand(() =>
        {
          var region = _regionManager.GetRegion("MainNavigationRegion");
          region.ShowInRegion(parent.UiElement, parent.Name);
        });

        // The parent is the submenu's first entry, so the user can return to the parent's view
        // from the submenu.
        subNaviagationMenu.Items.Add(new NavigationItem(parent.Name, parentCommand, parent.ImageUri, parent.Me, parent.Index));
        foreach (var child in childItems)
        {
          // Copied so each command captures its own child; in C# 4 the foreach variable is shared
          // across iterations.
          var childItem = child;
          var command = new DelegateCommand(() =>
                                            {
                                              var region = _regionManager.GetRegion("MainNavigationRegion");
                                              region.ShowInRegion(childItem.UiElement, childItem.Name);
                                            });
          subNaviagationMenu.Items.Add(new NavigationItem(childItem.Name, command, childItem.ImageUri, childItem.Me, childItem.Index));
        }

        var showSubmenuCommand = new DelegateCommand(() =>
                                          {
                                            var region = _regionManager.GetRegion("SubNavigationRegion");
                                            region.ShowInRegion(subNaviagationMenu);
                                            var mainRegion = _regionManager.GetRegion("MainNavigationRegion");
                                            mainRegion.ShowInRegion(parent.UiElement, parent.Name);
                                          });
        // Replaces the command set when the parent was added, so clicking the parent now shows
        // both the submenu and the parent's view.
        parentNav.ShowViewCommand = showSubmenuCommand;
      }
    }

    public ObservableCollection<NavigationItem> Items
    {
      get
      {
        return _items;
      }
    }

    void MainNavAdded(InjectMainNavigationItemEventArgs obj)
    {
      // Only visible top-level items go into the main menu; child items appear only in the
      // submenus built when the done event fires.
      if (!obj.Parent.HasValue && !obj.DontShowInMainNav)
      {
        var region = _regionManager.GetRegion("MainNavigationRegion");
        // The region is looked up once, when the item is added, and the command captures it.
        var command = new DelegateCommand(() =>
                                      {
                                        region.ShowInRegion(obj.UiElement, obj.Name);
                                      });
        var navigationItem = new NavigationItem(obj.Name, command, obj.ImageUri, obj.Me, obj.Index);
        Items.Add(navigationItem);
      }
    }
  }
}
