using System;

namespace Quabetro.Infrastructure
{
    public interface ICustomExecution
    {
        Func<bool> Function { get; }

        int Order { get; }

        bool StopsAppOnFail { get; }

        Exception Exception { get; }

        string Name { get; }
    }
}
