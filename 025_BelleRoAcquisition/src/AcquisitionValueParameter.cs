/*
 * Declares AcquisitionValueParameter, a subclass of AcquisitionClientParameter whose internal
 * constructor passes every argument unchanged to the base constructor.
 */
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Acquisition
{
	public class AcquisitionValueParameter : AcquisitionClientParameter
	{
		internal AcquisitionValueParameter(int deviceID, string id, string displayName, string description)
			: base(deviceID, id, displayName, description)
		{
			return;
		}
	}
}
