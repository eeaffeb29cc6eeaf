/*
 * Contract for compiled scripts: Initialize hands over host, results and status, then Main runs.
 */
namespace SoftMaxPro.AutomationSampleApp
{
	//-------------------------------------------------------------------------
	public interface IScript
	{
		void Initialize(object host, ResultString result, StatusControlViewModel status);
		void Main();
	}
}
