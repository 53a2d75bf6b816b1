/*
 * Prism event with an object payload, exported to MEF under its own type.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Video.Contracts
{
    [Export]
    public class AuxiliaryIntermissionEvent : CompositePresentationEvent<object>
    {
    }
}
