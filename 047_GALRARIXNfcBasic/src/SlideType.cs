namespace GALRARIX.Nfc.Basic {

    /// <summary>
    /// Indica el tipo de deslizador
    /// </summary>
    public enum SlideType {
        /// <summary>
        /// Values match TagSlide, so casting between the two keeps the same kind.
        /// </summary>
        Ex = 0,
        Em = 1,
    }

}
