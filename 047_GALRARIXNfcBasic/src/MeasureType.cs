namespace GALRARIX.Nfc.Basic {

    /// <summary>
    /// Indica el tipo de lectura soportada por un filtro
    /// </summary>
    public enum MeasureType {
        /// <summary>
        /// Explicit values keep persisted codes stable; reordering members would not change them.
        /// </summary>
        Abs = 0,
        Lum = 1,
        Fl = 2,
        Fpv = 3,
        Fph = 4,
    }

}
