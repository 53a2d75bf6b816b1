/*
 * Exports the legal notice dialog model, which supplies the imported LegalView and the
 * LegalViewTitle title key.
 */
namespace Quabetro.Core
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using Infrastructure;

    [Export]
    internal class LegalViewModel : DialogViewModel
    {
        [Import(typeof(LegalView))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey
        {
            get { return "LegalViewTitle"; }
        }
    }
}
