using System;

namespace GALRARIX.Printing
{
    /// <summary>
    /// Interface class to make anything able to feed print elements into the AsynchronusPrintDocument class.
    /// Used so implementation doesn't matter.
    /// </summary>
    /// <remarks>This interface is the basic decoupling structure to allow flexible development</remarks>
    public interface IPrintElementFeeder 
    {
        string PrintItemName { get; }

        string UserDetails { get; }

        void CreatePrintElements();

        /// <summary>
        /// The handler returns a bool. With several subscribers, only the last one's result reaches
        /// the code that raised the event.
        /// </summary>
        event PrintElementCreatedEventHandler PrintElementCreatedEvent;

        event EventHandler<AllPrintElementsCreatedEventArgs> AllPrintElementsCreatedEvent;
    }
}
