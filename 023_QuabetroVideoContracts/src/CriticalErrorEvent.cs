/*
 * Prism event whose payload is an Exception, exported to MEF under its own type.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Video.Contracts
{
    [Export]
    public class CriticalErrorEvent : CompositePresentationEvent<Exception>
    { }
}
