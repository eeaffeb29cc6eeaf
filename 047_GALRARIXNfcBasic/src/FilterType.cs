namespace GALRARIX.Nfc.Basic {

    /// <summary>
    /// Indica los diferentes tipos de filtro que existen
    /// </summary>
    public enum FilterType {
        /// <summary>
        /// Numeric values are explicit, so stored or exchanged codes stay stable.
        /// </summary>
        BandPass = 0,
        LongPass = 1,
        ShortPass = 2,
        DualLabel = 3,
    }

} 
