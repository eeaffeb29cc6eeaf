using Apex.Device.Communication;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Inicializes the incubator to the indicated temperature and waits till the setpoint is reached
    /// </summary>
    public class TemperMethod : PreparationMethodBase
    {
        /// <summary>
        /// Construct a temperize method for the fluorimeter
        /// </summary>
        /// <param name="instr">The instrument that will use the controller</param>
        //----------------------------------------------------------------------
        public TemperMethod(InstrumentBase instr)
            : base(PreparationTypes.Temper, instr)
        {
            // Replaces the base parameters with a minimum setpoint of 20 and a default of 20
            // instead of 0 and 37. The index order stays the same because the controller reads [0]
            // and [1].
            _params = new MethodParameter[]{
                new MethodParameter("SetTemp", Nordanix.ResourceReader.Resources.Text.GetText("MethodSetTemperature"), 20, 20, 45, 1d),
                new MethodParameter("Wait2Reach", Nordanix.ResourceReader.Resources.Text.GetText("MethodWait2ReachTemperature"), false, new object[]{false, true})};
        }
    }
}
