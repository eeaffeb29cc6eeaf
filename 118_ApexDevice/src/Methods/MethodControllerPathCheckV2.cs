using Apex.Device.Communication;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Path-check run on a FluoroNG instrument: the two path-check reads and the read at the user
    /// wavelength go through a PathCheckController, as in MethodControllerPathCheckFluoro, while
    /// the responses are parsed as by MethodControllerV2.
    /// </summary>
    public class MethodControllerPathCheckV2 : MethodControllerV2
    {
        private readonly PathCheckController pathCheckController;

        public MethodControllerPathCheckV2(DetectMethodBase method, ILayout lt, FluoroNG instr, ICmdConnector connector)
            : base(method, lt, instr, connector)
        {
            pathCheckController = new PathCheckController(this);
        }

        protected override InstrCmd GetCommands(int ordKin, out bool done)
        {
            InstrCmd cmd = base.GetCommands(ordKin, out done);
            // Responses of every wavelength range are awaited.
            return new InstrCmd(cmd.Commands, pathCheckController.TotalEvents - 1, cmd.TimeOut, OnResponse, true);
        }

        protected override void OnResponse(CmdResponseEventArgs args)
        {
            pathCheckController.OnResponse();
            base.OnResponse(args);

            if (pathCheckController.IsLastDataEvent)
                return;

            // Each wavelength range is numbered like a fresh run.
            if (pathCheckController.IsCurrentEventInNewWLRange(_curEventNr))
                _curEventNr = 1;
        }

        protected override void FireDataEvent(RunMethodEventArgs arg)
        {
            // Only the user's wavelength range is calculated and passed on.
            if (pathCheckController.IsCurrentEventUserWLRange)
            {
                pathCheckController.CalculateValuesForCurrentEvent(arg, _rdc);
                base.FireDataEvent(arg);
            }
        }

        protected override void StoreDataPoint(int x, int y, int z, int ptCol, int ptRow, double d, WellStatus s)
        {
            pathCheckController.StoreDataPointToRightContainer(x, y, z, ptCol, ptRow, d, s);
        }
    }
}
