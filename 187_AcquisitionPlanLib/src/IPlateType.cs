using System.Collections.Generic;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// A IPlateType to interact with the pl.xml
    /// </summary>
    /// <remarks>
    ///  public for All Apps </remarks>
    public interface IPlateType
    {
        /// <summary>
        /// Well count is kept as a string.
        /// </summary>
        string NrOfWells { get; }
        string Name { get; set; }
        bool IsLidded { get; set; }
        /// <summary>
        /// When false, IsLidded should not be set to true.
        /// </summary>
        bool IsLiddedSupported { get; }
        string Orientation { get; set; }
        IEnumerable<string> OrientationsAvailable { get; }
        string MicroplateGroup { get; }
        bool CanBeUsed { get; set; }
        /// <summary>
        /// WhyNotDescription holds the text shown when the plate cannot be used or is not
        /// supported.
        /// </summary>
        bool IsSupported { get; set; }
        string WhyNotDescription { get; set; }
        double WellVolume { get; set; }
        bool IsClearBottomType { get; set; }
    }
}
