/*
 * The preview dialog: its view is a new PreviewPlayer, which Start aligns with what the media
 * governor is playing. The base constructor fills the imports.
 */
namespace Quabetro.Core
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using Infrastructure;

    internal class ShowPreviewViewModel : DialogViewModel
    {
        [Import(typeof(PreviewPlayer))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey
        {
            get { return "ShowPreviewTitle"; }
        }

        public void Start()
        {
            ((PreviewPlayer)View).Start();
        }
    }
}
