/*
 * Immutable event payload that carries a single float temperature, exposed through the
 * temperature-update and acquired-data interfaces.
 */
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers.Events
{
    internal class ReadTemperatureUpdateData : IReadTemperatureUpdateData, IAcquiredData
    {
        private readonly float _temperature;

        internal ReadTemperatureUpdateData(float temperature)
        {
            _temperature = temperature;
        }

        public float Temperature
        {
            get { return _temperature; }
        }
    }
}
