using System;
using System.ComponentModel.Composition;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// Atribute for export regionable or nonregionable Views 
    /// <example>
    /// [ViewExport(RegionName = RegionNames.ServiceableEquipmentAccountingRegion)]
    /// public partial class EquipmentsTreeView
    /// {
    ///   public EquipmentsTreeView()
    ///   {
    ///     InitializeComponent();
    ///   }
    /// }
    /// <br/>
    /// Or
    /// <br/>
    /// [ViewExport(RegionName = RegionNames.MainTabRegion, TitleKey = "Контроль входящих сообщений", ImageUri = @"..\..\Content\Images\messages_stack.png")]
    ///    public partial class MonitorMessagesView
    ///    {
    ///      public MonitorMessagesView()
    ///      {
    ///        InitializeComponent();
    ///      }
    ///    }
    ///</example>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public class ViewExportAttribute : ExportAttribute, IViewRegionRegistration
    {
        public ViewExportAttribute()
            : base(typeof(object))
        {
        }

        public ViewExportAttribute(String viewName)
            : base(viewName, typeof(object))
        {
        }

        /// <summary>
        /// Name of region where this view should be placed
        /// </summary>
        /// <seealso cref="RegionNames"/>
        public String RegionName { get; set; }

        /// <summary>
        /// Relative URI to the image used on tabs
        /// </summary>
        public String ImageUri { get; set; }

        /// <summary>
        /// TitleKey to translate to show on tabs
        /// </summary>
        public String TitleKey { get; set; }
        public string ParentId { get; set; }
        public string Id { get; set; }
        public string Index { get; set; }
        public string DontShowInMainNav { get; set; }
    }
}
