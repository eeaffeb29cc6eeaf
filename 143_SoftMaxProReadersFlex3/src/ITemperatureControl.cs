using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Interface to manage temperature control for Temperature Control capabale readers.
    /// </summary>
    public interface ITemperatureControl
    {
        /// <summary>
        /// Gets a double indicating the minimum temperature allowed to be set by the temperature controller.
        /// </summary>
        /// <returns>A double indicating the minimum temperature allowed.</returns>
        double GetMinimumTemperature();

        /// <summary>
        /// Gets a double indicating the maximum temperature allowed to be set by the temperature controller.
        /// </summary>
        /// <returns>A double indicating the maximum temperature allowed.</returns>
        double GetMaximumTemperature();

        /// <summary>
        /// Gets a boolean indicating whether the temperature can be set.
        /// </summary>
        /// <returns>A boolean indicating whether the temperature can be set.</returns>
        bool CanSetTemperature();

        /// <summary>
        /// Gets a boolean indicating whether the parameters to set the temperature are valid.
        /// </summary>
        /// <param name="parameters">The parameters to be validated.</param>
        /// <returns>A boolean indicating whether the parameters are valid.</returns>
        bool ValidateSetTemperatureParameters(object parameters);

        /// <summary>
        /// Gets a CommandResponse from the reader asking it to set the temperature.
        /// </summary>
        /// <param name="parameters">Parameters to be used in the reader query.</param>
        /// <returns>A CommandResponse with the response from the reader.</returns>
        /// <remarks>The CommandResponse contains the response of the reader and the status of the op.</remarks>
        CommandResponse SetTemperature(object parameters);

        /// <summary>
        /// Gets a CommandResponse from the reader indicating the current temperature that has been set.
        /// </summary>
        /// <param name="parameters">Parameters to be used in the reader query.</param>
        /// <returns>A CommandResponse with the response from the reader.</returns>
        /// <remarks>The CommandResponse contains the response of the reader and the status of the op.</remarks>
        CommandResponse GetTemperature(object parameters);
    }
}
