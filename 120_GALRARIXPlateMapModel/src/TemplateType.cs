namespace GALRARIX.PlateMapModel
{
    /// <summary>
    /// Type of Document
    /// </summary>
    public enum TemplateType
    {
        /// <summary>
        /// Plate and Cuvette select the matching Background labels and help texts.
        /// </summary>
        Plate,

        Cuvette
    }
}
