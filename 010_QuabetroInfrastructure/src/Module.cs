using System.ComponentModel.Composition;
using System.Windows;
using Quabetro.Infrastructure.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// Base for all moddules
    /// </summary>
    public abstract class Module : IModule
    {
        #region imports

        [Import]
        private InjectMainNavigationItemEvent InjectMainNavigationItemEvent { get; set; }

        [Import] 
        protected ILogger Logger { get; set; }

        [Import]
        protected IRegionManager RegionManager { get; private set; }

        #endregion

        #region methods

        /// <summary>
        /// Register View's ViewModel with TabRegion
        /// </summary>        
        /// <param name="viewModel">ViewModel</param>
        /// <param name="titleKey">TitleKey for translation</param>
        protected void RegisterViewModelWithTabRegion(ViewModel viewModel, string titleKey)
        {
        }

        /// <summary>
        /// Register View with <see cref="System.Windows.DataTemplate"/> with TabRegion 
        /// </summary>        
        /// <param name="content"><see cref="System.Windows.UIElement"/></param>
        /// <param name="titleKey">TitleKey for translation</param>
        protected void RegisterViewWithTabRegion(UIElement content, string titleKey)
        {
        }

        #endregion

        /// <summary>
        /// Initialize Module
        /// </summary>
        public abstract void Initialize();
    }
}
