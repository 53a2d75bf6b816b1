/*
 * MEF-exported Prism event with an object payload and a settable Ready flag.
 */
namespace Quabetro.Core.Contracts
{
	using System.ComponentModel.Composition;

	using Microsoft.Practices.Prism.Events;

	[Export]
	public class PlayerReadyEvent : CompositePresentationEvent<object>
	{
		public bool Ready { get; set; }
	}
}
