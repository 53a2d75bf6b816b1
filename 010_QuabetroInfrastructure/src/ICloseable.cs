using System;

namespace Quabetro.Infrastructure
{
    public interface ICloseable
    {
        event EventHandler ClosedDown;

        void RaiseClose();

        bool? DialogResult { get; }
    }
}
