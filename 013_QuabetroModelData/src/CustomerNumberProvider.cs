/*
 * Reads CustomerNumber from app config on the first call, parses it with int.Parse and caches it.
 * If reading or parsing throws, nothing is cached.
 */
namespace Quabetro.Model.Data
{
    using Quabetro.Model.Contracts;
    using System.ComponentModel.Composition;

    [Export(typeof(IGetCustomerNumber))]
    internal class CustomerNumberProvider : IGetCustomerNumber
    {
        private int? _customerId = null;

        [Import]
        IAppConfigController _appconfig;

        public int GetCustomerNumber()
        {
            if (!_customerId.HasValue)
                _customerId = int.Parse(_appconfig["CustomerNumber"]);
            return _customerId.Value;
        }
    }
}
