namespace Quabetro.Model.Data
{
    using Quabetro.Infrastructure;
    using Quabetro.Infrastructure.Events;
    using Quabetro.Shared;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Base of the data controllers: each operation opens its own context on database SyvoRia, and
    /// the log, the system messages and the application settings come in through MEF.
    /// </summary>
    internal abstract class Controller
    {
        [Import]
        protected ILogger Logger { get; set; }

        [Import]
        protected AddSystemMessageEvent AddSystemMessageEvent { get; set; }

        [Import]
        protected IAppConfiguration AppConfiguration { get; set; }

        protected SyvoRiaEntities1 GetNewContext()
        {
            return new SyvoRiaEntities1();
        }
    }
}
