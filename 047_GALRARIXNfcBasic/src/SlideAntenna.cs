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
        /// <summary>
        /// Other names for the same antennas, used by the Gimli NFC code: no slide (touch), slide A
        /// (Ex) and slide B (Em).
        /// </summary>
        INVALID = Touch,
        SLIDE_1 = Ex,
        SLIDE_2 = Em,
        AntennaNone = Touch,
        AntennaA = Ex,
        AntennaB = Em,
    }

}
