namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// Plate shake (automix) patterns that readers offer; each reader family lists the ones it supports.
    /// </summary>
    public enum AutomixType
    {
        Normal,
        SingleLinear,
        DualLinear,
        Orbital,
        Linear,
        LinearShorter,
        DoubleOrbital,
        Double,
        Reciprocal,
        ConventionalMix,
        MicroTiterMix,
        MixInCuvette,
        MixInSample
    }
}
