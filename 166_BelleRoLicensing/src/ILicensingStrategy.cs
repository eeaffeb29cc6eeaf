namespace BelleRo.Licensing
{
    /// <summary>
    /// "ILicensing" interface identifies the necessary methods for any singleton class that
    /// needs to support MM licensing.
    /// </summary>
    public interface ILicensingStrategy
    {
        #region Methods

        /// <summary>
        /// Determines whether the licensing subsystem is initialized
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Client software-controlled initialization, to be rarely used
        /// </summary>
        void Initialize();

        /// <summary>
        /// Client software-controlled termination, to be rarely used
        /// </summary>
        void Shutdown();

        #endregion
    }
}
