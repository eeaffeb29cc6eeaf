namespace GALRARIX.Nfc.Basic {

    /// <summary>
    /// Indica el error obtenido al escribir la informaci?n de un deslizador
    /// </summary>
    public enum WriteSliderDataError {
        /// <summary>
        /// Zero means success; nonzero values separate writing from locking failures.
        /// </summary>
        NoError = 0,
        WriteError = 1,
        LockError = 2,
    }

}
