using Apex.Device.Communication;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Absorbance wavelength scan on an Lmb instrument; it runs and parses the responses as
    /// MethodControllerV2 does.
    /// </summary>
    public class MethodControllerSpectrumScan : MethodControllerV2
    {
        public MethodControllerSpectrumScan(AbsMethodLmb method, ILayout lt, FluoroLmb instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
        }
    }
}
