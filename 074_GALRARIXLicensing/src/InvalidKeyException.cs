using System;
using System.Security.Permissions;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Represents an error that occurs because a product key isn't formatted correctly.
    /// </summary>
    [Serializable]
    public class InvalidKeyException : LicensingException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidKeyException"/> class.
        /// </summary>
        public InvalidKeyException()
        {
        }
    }
#endif
}
