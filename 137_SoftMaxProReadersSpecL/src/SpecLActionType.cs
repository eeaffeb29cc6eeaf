using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Actions System supports.
    /// </summary>
    public enum SpecLActionType
    {
        /// <summary>
        /// Read action.
        /// </summary>
        Read,
        /// <summary>
        /// ReadBaseline action.
        /// </summary>
        ReadBaseline,
        /// <summary>
        /// Inject positive action.
        /// </summary>
        InjP,
        /// <summary>
        /// Inject mgative action.
        /// </summary>
        InjM,
        /// <summary>
        /// Inject and Read action.
        /// </summary>
        InjRead,
        /// <summary>
        /// Read and Inject action.
        /// </summary>
        ReadInj,
        /// <summary>
        /// Shake action.
        /// </summary>
        Shake,
        /// <summary>
        /// Dual wavelength action.
        /// </summary>
        DualWave,
        /// <summary>
        /// Dual wavelength action with baseline.
        /// </summary>
        DualWaveBaseline,
        /// <summary>
        /// Dual wavelength inject and read action.
        /// </summary>
        DualWaveInjRead,
        /// <summary>
        /// All done action.
        /// </summary>
        Done
    }
}
