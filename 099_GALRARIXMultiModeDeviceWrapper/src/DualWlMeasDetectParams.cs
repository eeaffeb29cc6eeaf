namespace GALRARIX.MultiModeDeviceWrapper
{
    /// <summary>
    /// Parameter indexes of the reader's multi-wavelength absorbance method: the excitation
    /// filters 1 to 6, then the number of wavelengths.
    /// </summary>
    internal enum DualWlMeasDetectParams
    {
        LambdaIndex = 6
    }
}
