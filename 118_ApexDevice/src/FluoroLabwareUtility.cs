/*
 * Sends CKPL 0 and CKWL 0 to switch off plate height and no-plate checks, each only when the
 * instrument allows that override and the labware asks for it.
 */
using Apex.Device.Communication;
using Apex.Extensibility.Interfaces;

namespace Apex.Device
{

    public static class FluoroLabwareUtility
    {
        public static void DisablePlateHeightCheckZalleVelIfPlateIsInserted(Fluoro fluoro, ICmdConnector conn, ILabware lab)
        {
            if (fluoro.CanOverridePlateHeightError && lab.OverrideLabwareHeightError)
            {
                conn.Send(new InstrCmd("CKPL 0", 1, 10, null), true);
            }

            if (fluoro.CanReadWithoutInsertedPlate && lab.OverrideReadWithoutPlate)
            {
                conn.Send(new InstrCmd("CKWL 0", 1, 10, null), true);
            }
        }
    }
}
