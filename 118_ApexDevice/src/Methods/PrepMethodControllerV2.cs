/*
 * For Shake steps, registers the labware, layout and method with the instrument before the
 * inherited real-mode start runs; all other behaviour is inherited unchanged.
 */
using Apex.Extensibility.Interfaces;
using Apex.Device.Communication;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Method controller for the next generation fluorimeter instrument
    /// </summary>
    //--------------------------------------------
    public class PrepMethodControllerV2 : PrepMethodController
    {
        //--------------------------------------------
        public PrepMethodControllerV2(PreparationMethodBase method, ILayout lt, IInstrument instr, ICmdConnector connector)
            :base(method, lt, instr, connector)
        {
        }

        //-------------------------------
        protected override void StartReal(ILabware lab, bool automated)
        {
            // This runs before base.StartReal, so the shaker is configured afterwards against the
            // labware already set on the instrument.
            if (_mthd.PrepType == PreparationTypes.Shake)
            {
                _instr.SetCurrentLabware(lab, _plt, _mthd);
            }

            base.StartReal(lab, automated);
        }

    }
}
