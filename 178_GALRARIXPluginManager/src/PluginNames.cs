/*
 * Holds full type names that PluginManager compares with each plugin instance's
 * GetType().ToString() value.
 */
namespace GALRARIX.PluginManager
{
	public class PluginNames
	{
		public const string GxPDefault = "GALRARIX.SoftMaxProNoGxP.SoftMaxProNoGxP";

		public const string GxPDatabaseBased = "GALRARIX.SoftMaxProGxP.SoftMaxProGxP";
	}
}
