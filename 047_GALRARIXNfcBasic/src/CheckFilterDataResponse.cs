namespace GALRARIX.Nfc.Basic {

    /// <summary>
    /// Respuesta obtenida al chequear la informaci?n de un filtro
    /// </summary>
    public enum CheckFilterDataResponse {
        /// <summary>
        /// Informaci?n recogida correctamente
        /// </summary>
        Success = 0,
        /// <summary>
        /// Error - No se ha conseguido recoger la informaci?n
        /// </summary>
        Failure = 1,
        /// <summary>
        /// Filtro inexistente
        /// </summary>
        NonexistentId = 2,
    }

}
