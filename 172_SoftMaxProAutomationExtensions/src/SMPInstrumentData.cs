/*
 * Reading payload with integer, string and double slots, serialized in place of InstrumentData.
 */
namespace SoftMaxPro.AutomationExtensions;

using SoftMaxPro.AutomationInterface;

public class SMPInstrumentData : InstrumentData
{
	public int intData;
	public string stringData;
	public double doubleData;
}
