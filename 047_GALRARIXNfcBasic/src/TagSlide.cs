namespace GALRARIX.Nfc.Basic {

    /// <summary>
    /// Indica el deslizador al que pertenece un tag
    /// </summary>
    public enum TagSlide {
        /// <summary>
        /// Values mirror SlideType: Ex is 0 and Em is 1.
        /// </summary>
        Ex = 0,
        Em = 1,
    }

}
