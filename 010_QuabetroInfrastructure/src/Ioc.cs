using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// This is not a Ioc container,
    /// this is just a wrapper to the mef container
    /// the only reason for the naming is comfort
    /// </summary>
    public static class Ioc
    {
        private static CompositionContainer CompositionContainer;
        public static void Initialize(CompositionContainer provider)
        {
            if (CompositionContainer != null)
                throw new InvalidOperationException("should only new up one of these, and instance has apparently been set already");
            
            CompositionContainer = provider;
        }

        public static void SatisfyImportsOnce(object composablePart)
        {
            AttributedModelServices.SatisfyImportsOnce(CompositionContainer, composablePart);
        }

        public static bool Initialized { get { return (CompositionContainer != null); } }
    }
}
