// Stand-in for Prism 4's IModule (Microsoft.Practices.Prism.Modularity): MefBootstrapper initializes every
// module the container exports as IModule.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
