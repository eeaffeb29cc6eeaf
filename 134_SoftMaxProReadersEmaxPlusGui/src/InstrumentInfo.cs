/*
 * Plain data holder for an instrument's name, status, simulation flag and port.
 */
namespace SoftMaxPro.ReadersEmaxPlusGui
{
	public class InstrumentInfo
	{
		public string Name { get; set; }
		public string Status { get; set; }
		public bool Simulation { get; set; }
		public string Port { get; set; }
		public InstrumentInfo()
		{
		}
	}
}
