using System.Linq;

namespace DocumentModelWrapper
{
    /// <summary>
    /// Numeric values are fixed explicitly, so keep them unchanged when adding members; Undefined
    /// stays zero as the default.
    /// </summary>
    public enum ReductionOptions
    {
        /// <summary>
        /// No Reduction
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The maximum slope over the sampling period in mOD/minute
        /// </summary>
        VmaxMilliUnitsPerMin = 1,
        /// <summary>
        /// The maximum slope over the sampling period in Enz Units/second
        /// </summary>
        VmaxUnitsPerSec = 2,
        /// <summary>
        /// The time at which the maximum slope of the time-based data occurs.
        /// </summary>
        TimeToVmax = 3,
        /// <summary>
        /// A time determined from extrapolation of Vmax back to the baseline region of the data. value is linearly interpolated time between data points
        /// </summary>
        OnsetTime = 4,
        /// <summary>
        /// These time reductions apply to time-based data.
        /// </summary>
        TimeAtMinimum = 5,
        TimeAtMaximum = 6,
        TimeAtHalfMaximum = 7,
        /// <summary>
        /// Max-Base
        /// </summary>
        Peak =  8,
        /// <summary>
        /// Max-Min
        /// </summary>
        MaxMin = 9,
        /// <summary>
        /// Slope and area summarise a whole curve in one value.
        /// </summary>
        Slope = 10,
        AreaUnderCurve = 11,
        /// <summary>
        /// The mean OD in the absorbance wavelength
        /// </summary>
        Mean = 12,
        /// <summary>
        /// The maximum OD within the absorbance wavelength.
        /// </summary>
        Maximum = 13,
        /// <summary>
        /// The minimum OD within the absorbance wavelength
        /// </summary>
        Minimum = 14,
        /// <summary>
        /// The wavelength at which the maximum OD occurs within the spectrum. 
        /// </summary>
        LambdaAtMaximum = 15,
        /// <summary>
        /// The wavelength at which the minimum OD occurs within the spectrum.
        /// </summary>
        LambdaAtMinimum = 16,
        /// <summary>
        /// Custom and Average come after the spectral options; new options take values above these.
        /// </summary>
        Custom = 17,
        Average = 18,

        // Names the view controller (040) uses.
        OffScale = 1000,
        VMaxLine,
        PointToPoint,
        MaxSlopeOverX,
        K,
        K5PL,
        // Names the view controller (040) uses.
        Vmax40,
        Vmax_n_Points,
        Time24,
        Time_nPeak,
        Time_nPeakl40
    }
}
