namespace GALRARIX.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Arguments of event AllPrintElementsCreated.
    /// </summary>
    public class AllPrintElementsCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the collection of print elements.
        /// </summary>
        public IEnumerable<PrintElement> PrintElements;
    }
}
