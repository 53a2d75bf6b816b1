/*
 * Runs the startup or shutdown commands that MEF collects from every StartupExecutionCommand and
 * ShutdownExecutionCommand subclass. Both public methods log, then pass their list to Execute.
 * Execute runs the commands in ascending Order and logs any false result or thrown exception. It
 * carries on with the next command unless the failing one has StopsAppOnFail set, in which case it
 * throws and the remaining commands do not run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Quabetro.Infrastructure
{
	[Export(typeof(IServiceExecuter))]
	class ServiceExecuter : IServiceExecuter
	{
		#region fields

		[ImportMany(typeof(StartupExecutionCommand))]
		List<ICustomExecution> _startupCommands;

		[ImportMany(typeof(ShutdownExecutionCommand))]
		List<ICustomExecution> _shutdownCommands;

		[Import]
		ILogger _logger;

		#endregion

		#region public methods

		public void ExecuteStartup()
		{
			_logger.TraceInformation("ServiceExecuter: starting execute startup");
			Execute(_startupCommands);
		}

		public void ExecuteShutdown()
		{
			_logger.TraceInformation("ServiceExecuter: starting execute shutdown");
			Execute(_shutdownCommands);
		}

		#endregion

		#region private methods

		/// <summary>
		/// выполняет команды
		/// </summary>
		/// <param name="commands"></param>
		void Execute(IEnumerable<ICustomExecution> commands)
		{
			// The sort is ascending, so a command with Order 1 runs before one with Order 5, and
			// commands that keep the default int.MaxValue run last.
			foreach(var command in commands.OrderBy(p => p.Order))
			{
				try
				{
					_logger.TraceInformation("ServiceExecuter: executing CustomExecution {0}", command.Name);
					if(command.Function())
						continue;

					_logger.TraceError("ServiceExecuter: executing of {0} failed with exception {1}", command.Name, command.Exception);
					if(command.StopsAppOnFail)
					{
						throw new Exception(String.Format("ServiceExecuter: calling {0} ", command.Name), command.Exception);
					}
				}
				catch(Exception e)
				{
					_logger.TraceError("ServiceExecuter: executing of {0} crashed with exception {1}", command.Name, e);
					if(command.StopsAppOnFail)
					{
						throw new Exception(String.Format("ServiceExecuter: calling {0} in {1}", command.Name, "sync"), e);
					}
				}
			}
		}

		#endregion
	}
}
