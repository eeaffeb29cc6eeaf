using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;
using BelleRo.Globals;

namespace BelleRo.NX.DataVisualizationControls
{
	/// <summary>
	/// Turns the cursor a mouse router asks for into the cursor shown over the image: the arrow by
	/// default, the grab hand while dragging and the crosshair while a region is drawn.
	/// </summary>
	public class DVCursorTypeToCursorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is DVCursorType))
			{
				return Cursors.Arrow;
			}

			switch ((DVCursorType)value)
			{
				case DVCursorType.DrawRegion:
					return Cursors.Pen;
				case DVCursorType.Dragging:
					return DVCursors.Grab;
				case DVCursorType.RegionCrossHairs:
					return DVCursors.Cross;
				default:
					return Cursors.Arrow;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
