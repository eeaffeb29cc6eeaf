namespace Apex.Device.Methods
{
	/// <summary>
	/// Builds the default command strings for the given x and y.
	/// </summary>
	public interface ICommandBuilder
	{
		/// <summary>
		/// the parameter ordTempl is used to how to order the two parts (template for button 1 and 2 and kinetic for kinetic)
		/// so 1 = template, then kinetic, 2 = kinetic, then template
		/// </summary>
		string[] GetDefaultCommands(int x, int y, int ordTempl, int ordKin);

	}
}
