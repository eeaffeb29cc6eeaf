namespace GALRARIX.Nfc.Basic {
    /// <summary>
    /// Limits shared across the library; changing them alters every slider and tag read.
    /// </summary>
    public static class Consts {
        /// <summary>
        /// M?ximo de filtros que se pueden colocar en un deslizador.
        /// </summary>
        public const int MaxFiltersPerSlider = 6;

        public const int MaxTagReadingTrials = 1;
    }
}
