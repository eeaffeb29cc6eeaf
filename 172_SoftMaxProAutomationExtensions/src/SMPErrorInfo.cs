/*
 * Error details holding a command id and message, serialized in place of ErrorInfo.
 */
namespace SoftMaxPro.AutomationExtensions;

using SoftMaxPro.AutomationInterface;

public class SMPErrorInfo : ErrorInfo
{
	public int CommandID { get; set; }
	public string ErrorMessage { get; set; }
}
