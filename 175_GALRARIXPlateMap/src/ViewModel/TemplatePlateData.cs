namespace GALRARIX.PlateMap.ViewModel
{
    /// <summary>
    /// The TemplatePlateData enum.
    /// </summary>
    public enum TemplatePlateData
    {
        /// <summary>
        /// Kind of template data a cell shows; SampleNames is pinned to 0, so it is the default
        /// value.
        /// </summary>
        SampleNames = 0,
        DescriptionValues
    }
}
