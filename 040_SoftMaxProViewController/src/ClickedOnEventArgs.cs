namespace SoftMaxPro.ViewController
{
    using System;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

    /// <summary>
    /// Arguments for the TemplateClickedOn and SectionClickedOn events
    /// </summary>
    public class ClickedOnEventArgs : EventArgs
    {
        /// <summary>
        /// Provides access to the data accessor used to store the template 
        /// clicked on
        /// </summary>
        public ISection SelectedSection { get; set; }

        /// <summary>
        /// Provides access to the ClickedOn object that indicates what was 
        /// clicked on in the view
        /// </summary>
        public ClickedOn ClickedOn { get; set; }

        /// <summary>
        /// Provides access to the click count value 
        /// </summary>
        public ClickCount ClickCount { get; set; }
    }
}
