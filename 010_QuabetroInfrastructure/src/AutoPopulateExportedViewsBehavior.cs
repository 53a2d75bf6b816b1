/*
 * Fills a Prism region with views exported through MEF, using only the exports whose metadata
 * names this region. Each matching export becomes a UIElement: either the View of a ViewModel, or
 * the export itself. For the region named MainNavigationRegion, views are not added to the region.
 * Instead, each item is published as an InjectMainNavigationItemEvent, and after the loop a single
 * InjectMainNavigationItemEventDone carries the items that are meant to be shown. Every other
 * region gets its views added directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Quabetro.Infrastructure.Events;

using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// NonShared gives every importer its own behavior instance, so each region it is attached to
    /// has a separate one.
    /// </summary>
    [Export(typeof(AutoPopulateExportedViewsBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    // ReSharper disable once UnusedMember.Global
    public sealed class AutoPopulateExportedViewsBehavior : RegionBehavior, IPartImportsSatisfiedNotification
    {
        [Import]
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private InjectMainNavigationItemEvent InjectMainNavigationItemEvent { get; set; }

        [Import]
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private InjectMainNavigationItemEventDone InjectMainNavigationItemEventDone { get; set; }

        /// <summary>
        /// Each export sits behind a Lazy, so it is only created when Value is read, and that
        /// happens only for exports that match this region.
        /// </summary>
        [ImportMany]
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private Lazy<object, IViewRegionRegistration>[] RegisteredViews { get; set; }

        /// <summary>
        /// Attaching to a region and having the imports satisfied can happen in either order. Both
        /// paths call the same method, and it does nothing until a Region is set.
        /// </summary>
        protected override void OnAttach()
        {
            AddRegisteredViews();
        }

        public void OnImportsSatisfied()
        {
            AddRegisteredViews();
        }

        private void AddRegisteredViews()
        {
            if (Region != null)
            {
                // The default string ordering puts a null ParentId first, so items without a
                // parent are published before items that have one.
                IOrderedEnumerable<Lazy<object, IViewRegionRegistration>> registeredViews =
                    RegisteredViews.OrderBy(x => x.Metadata.ParentId);

                if (registeredViews.IsNullOrEmpty())
                {
                    return;
                }

                var injectMainNavigationItemEventArgsGroupedByParent = new List<InjectMainNavigationItemEventArgs>();
                foreach (Lazy<object, IViewRegionRegistration> registeredView in registeredViews)
                {
                    if (registeredView.Metadata.RegionName == Region.Name)
                    {
                        UIElement viewToAdd;
                        var viewModel = registeredView.Value as ViewModel;
                        if (viewModel != null)
                        {
                            // A ViewModel export must already carry its View; if it does not, the
                            // whole pass stops with an exception.
                            if (viewModel.View == null)
                                throw new InvalidOperationException("if doing view first, we need a view");

                            viewToAdd = viewModel.View;
                        }
                        else
                        {
                            var view = registeredView.Value as UIElement;
                            if (view == null)
                                throw new InvalidOperationException("must have a ViewModel or UIElement");

                            viewToAdd = view;
                        }

                        if (Region.Name == "MainNavigationRegion")
                        {
                            Guid? parentId = null;
                            if (registeredView.Metadata.ParentId != null)
                            {
                                parentId = new Guid(registeredView.Metadata.ParentId);
                            }

                            // Index must parse as an integer and Id must be a valid Guid, so bad
                            // metadata throws here or when the event args are built.
                            int index = int.Parse(registeredView.Metadata.Index);

                            bool dontShowInMainNav;
                            // A missing or unparsable flag leaves false. For example, with the
                            // flag null and ShouldIncludeInNavigation false, the value ends up
                            // true and the item is hidden.
                            bool.TryParse(registeredView.Metadata.DontShowInMainNav, out dontShowInMainNav);

                            if (!dontShowInMainNav && viewModel != null && !viewModel.ShouldIncludeInNavigation)
                            {
                                dontShowInMainNav = true;
                            }

                            var injectMainNavigationItemEventArgs = new InjectMainNavigationItemEventArgs(viewToAdd,
                                registeredView.Metadata.TitleKey,
                                registeredView.Metadata.ImageUri, new Guid(registeredView.Metadata.Id),
                                parentId, index, dontShowInMainNav);

                            InjectMainNavigationItemEvent.Publish(injectMainNavigationItemEventArgs);

                            injectMainNavigationItemEventArgsGroupedByParent.Add(injectMainNavigationItemEventArgs);
                        }
                        else if (!Region.Views.Contains(viewToAdd))
                        {
                            // The Contains check keeps a second run of this method from adding the
                            // same view to the region twice.
                            Region.Add(viewToAdd);
                        }
                    }
                }
                if (Region.Name == "MainNavigationRegion")
                {
                    // Hidden items were still published one by one above, but they are filtered
                    // out of this final list.
                    NavigationItemArgs navArgs = new NavigationItemArgs(
                        injectMainNavigationItemEventArgsGroupedByParent.Where(x => !x.DontShowInMainNav));

                    InjectMainNavigationItemEventDone.Publish(navArgs);
                }
            }
        }
    }
}
