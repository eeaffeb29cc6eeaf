/*
 * Treats a Rect as empty when its width times height is zero or negative.
 */
using System.Windows;

namespace SoftMaxPro.ParadigmPlugIn
{
	public static class RectExtension
	{
		public static bool IsZeroArea(this Rect rect)
		{
			return rect.Width * rect.Height <= 0;
		}
	}
}
