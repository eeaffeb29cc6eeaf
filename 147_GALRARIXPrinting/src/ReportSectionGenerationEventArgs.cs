namespace GALRARIX.Printing
{
    using System;
    using System.Windows;

    /// <summary>
    /// Arguments of event ReportSectionGeneration.
    /// Used to indicate the section which is being generated.
    /// </summary>
    public class ReportSectionGenerationEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the name of the report section that is being generated.
        /// </summary>
        public string ReportSectionName;
    }
}
