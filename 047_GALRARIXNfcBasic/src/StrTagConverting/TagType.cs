namespace GALRARIX.Nfc.Basic.StrTagConverting {
    /// <summary>
    /// Lista los diferentes tipos de Tag
    /// </summary>
    public enum TagType {
        /// <summary>
        /// No soportado
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Unknown is 0, the default value, so an unset TagType reads as unsupported.
        /// </summary>
        Slide = 1,
        Filter = 2,
        Link = 3,
        Phone = 4,
        Protocol = 5,
        Card = 6,
    }
}
