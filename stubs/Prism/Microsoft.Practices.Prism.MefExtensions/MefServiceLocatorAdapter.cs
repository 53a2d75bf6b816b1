// Stand-in for Prism 4's MefServiceLocatorAdapter (Microsoft.Practices.Prism.MefExtensions): the common service
// locator answered by a MEF container.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer _container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            var export = _container.GetExports(serviceType, null, key).FirstOrDefault();
            if (export == null)
                throw new ActivationException(string.Format("No export of {0} named '{1}'", serviceType, key));

            return export.Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.GetExports(serviceType, null, null).Select(x => x.Value);
        }
    }
}
