using GALRARIX.LicensingHASP.ErrorHandling;
using GALRARIX.LicensingInterface;

namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// return result
    /// </summary>
    internal interface IResult
    {
        /// <summary>
        /// operation Success
        /// </summary>
        bool IsOk { get; }
        /// <summary>
        /// in case of error provide error message
        /// </summary>
        string ErrorMessage { get; }
    }
}
