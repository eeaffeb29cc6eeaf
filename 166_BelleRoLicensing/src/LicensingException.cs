using System;

namespace BelleRo.Licensing
{
    /// <summary>
    /// Raised when the licence cannot be validated; callers catch it around License.Initialize.
    /// </summary>
    [Serializable]
    public class LicensingException : Exception
    {
        public LicensingException(string message)
            : base(message)
        { }

        public LicensingException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
