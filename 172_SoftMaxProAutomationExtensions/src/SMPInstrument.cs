/*
 * Instrument status payload that carries an operating status and a drawer state, plus a fixed
 * display string for each status. When the serializer behavior is asked for an InstrumentStatus
 * serializer, it builds one for this subclass instead.
 */
namespace SoftMaxPro.AutomationExtensions;

using SoftMaxPro.AutomationInterface;

public class SMPInstrument : InstrumentStatus
{
	public SMPInstrumentStatus InstrumentStatus;
	public SMPDrawerStatus DrawerStatus;

	public static string IDLE => "Idle";
	public static string INITIALIZING => "Initializing";
	public static string BUSY => "Busy";
	public static string STOPPING => "Stopping";
	public static string ERROR => "Error";
	public static string OFFLINE => "Offline";
	public static string TIMEOUT => "Timeout";
	public static string UNKNOWN => "Unknown";

	/// <summary>
	/// Each defined status returns its matching string. Any other value, such as
	/// (SMPInstrumentStatus)7, matches no case and returns "Unknown".
	/// </summary>
	public static string InstrumentStatusToString(SMPInstrumentStatus status)
	{
		switch (status)
		{
			case SMPInstrumentStatus.Idle:
				return IDLE;
			case SMPInstrumentStatus.Initializing:
				return INITIALIZING;
			case SMPInstrumentStatus.Busy:
				return BUSY;
			case SMPInstrumentStatus.Stopping:
				return STOPPING;
			case SMPInstrumentStatus.Error:
				return ERROR;
			case SMPInstrumentStatus.Offline:
				return OFFLINE;
			case SMPInstrumentStatus.Timeout:
				return TIMEOUT;
		}
		return UNKNOWN;
	}
}
