namespace SoftMaxPro.ViewController.DisplayModel
{
    /// <summary>Describes how read data is displayed.</summary>
    public enum DisplayDataType
    {
        /// <summary>
        /// Raw shows values as acquired. Reduced shows them after data reduction.
        /// </summary>
        RawData,
        ReducedData
    }

    /// <summary>
    /// Indicates how the reduced data should be displayed, table, grayscale or color.
    /// </summary>
    public enum ReducedDisplayMode
    {
        Number,
        Plot,
        Grayscale,
        ColorMap
    }
}
