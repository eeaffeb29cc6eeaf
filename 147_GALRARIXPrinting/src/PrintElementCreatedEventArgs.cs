namespace GALRARIX.Printing
{
    using System;
    using System.Windows;

    /// <summary>
    /// Arguments of event EPrintElementCreated.
    /// Carries the name of the created print element.
    /// </summary>
    public class PrintElementCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the name of the print element that is created.
        /// </summary>
        public string ElementName;
    }
}
