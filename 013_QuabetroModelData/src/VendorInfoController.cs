using System.ComponentModel.Composition;
using Quabetro.Model.Contracts;

namespace Quabetro.Model.Data {
    [Export(typeof (IVendorInfoController))]
    internal class VendorInfoController : Controller, IVendorInfoController {
        [Import]
        private IAppConfigController _appConfigController;

        private const string VendorNameKey = "VendorName";

        public void SetVendorName(string vendorName) {
            // Stored as an AppConfig entry under a fixed key.
            _appConfigController.Add(VendorNameKey, vendorName);
        }

        public string GetVendorName() {
            // On first read this creates the entry with an empty name, so later reads find the
            // key.
            return _appConfigController.GetOrAddIfNull(VendorNameKey, string.Empty);
        }
    }
}
