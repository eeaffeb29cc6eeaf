/*
 * Declares the common device contract: a name, numeric IDs, category and usage, an IsOpen flag
 * alongside Open and Close, and a parameter suite.
 */
using BelleRo.Utilities;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Globals;

namespace BelleRo.Hardware
{
	public interface IDevice
	{
		string Name { get; }
		DeviceCategory Category { get; }
		bool IsOpen { get; }
		DeviceParameterSuite Parameters { get;}

		void Open();
		void Close();

	    DeviceUsage Usage { get; }

        int UniqueID { get; }
        int ComponentID { get; }
	}
}
