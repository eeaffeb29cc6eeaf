/*
 * Chooses between two monochrome modes; Simple is 0, the default.
 */
namespace Utilities
{
	public enum MonochromeMode
	{
		Simple = 0,
		Lightness
	};
}
