/*
 * MEF-exported Prism event with an object payload and no extra members.
 */
namespace Quabetro.Core.Contracts
{
	using System.ComponentModel.Composition;

	using Microsoft.Practices.Prism.Events;

	[Export]
	public class WindowsDrmCacheFlushEvent : CompositePresentationEvent<object>
	{}
}
