namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{

    /// <summary>
    /// Values are implicit and sequential from RC_VALID = 0, so the order carries the service
    /// return codes; inserting or reordering members shifts every later number.
    /// </summary>
    enum ErrorMessages
    {
        RC_VALID = 0,
        RC_EXPIRE_WARN,
        RC_EXPIRE_FAIL, // password expired.  user must change password
        RC_PASSWORD_FAIL, // password invalid.
        RC_USER_FAIL, // user not configured in database
        RC_PRODUCT_FAIL, // product not authorized for user
        RC_OTHER_FAIL, // global failure.  see debug log for details
        RC_USERNAME_FAIL, // Error 7 - username invalid or missing
        RC_FORCE_PASSWORD_CHANGE,
        RC_PASSWORD_NOT_DIFFERENT,
        RC_PASSWORD_FORMAT_INVALID,
        /// <summary>
        /// Explicit value 11, reached by counting from RC_VALID.
        /// </summary>
        RC_ACCESS_DENIED, // Error 11
        RC_USER_INACTIVE, // Error 12
    }

}
