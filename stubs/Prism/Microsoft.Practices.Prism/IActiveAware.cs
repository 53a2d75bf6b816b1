// Stand-in for Prism 4's IActiveAware (Microsoft.Practices.Prism): regions set IsActive on the views they
// activate and deactivate (and on a view's DataContext).
using System;

namespace Microsoft.Practices.Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
