using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.FilterMaxPlugIn
{
    /// <summary>
    /// A FilterMax plate read, as FilterMaxReader.SetupNewRead hands it to the reader model.
    /// </summary>
    public interface IFilterMaxRead : IPlateRead
    {
        float GetTemperatureSetPoint();
    }
}
