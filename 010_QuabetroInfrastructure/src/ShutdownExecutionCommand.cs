/*
 * Subclasses are exported under this type and run by ServiceExecuter.ExecuteShutdown.
 */
using System.ComponentModel.Composition;

namespace Quabetro.Infrastructure
{
    [InheritedExport]
    public abstract class ShutdownExecutionCommand : CustomExecutionCommand
    {
    }
}
