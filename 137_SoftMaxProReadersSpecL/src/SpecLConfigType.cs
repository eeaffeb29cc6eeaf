
namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Configuration Types supported in system.
    /// </summary>
    public enum SpecLConfigType
    {
        /// <summary>
        /// Read config.
        /// </summary>
        Read,
        /// <summary>
        /// Injection positive config.
        /// </summary>
        InjP,
        /// <summary>
        /// Injection negative config.
        /// </summary>
        InjM,
        /// <summary>
        /// Shake config.
        /// </summary>
        Shake
    }
}
