namespace GALRARIX.Nfc.Basic {

    /// <summary>
    /// Indica el tipo de antena de un deslizador
    /// </summary>
    public enum SlideAntenna {
        /// <summary>
        /// Antenna kinds; Touch has no matching SlideType or TagSlide member.
        /// </summary>
        Touch = 0,
        Ex = 1,
        Em = 2,
    }

}
