using System.Windows;
using System.Windows.Input;
using BelleRo.Globals;

namespace BelleRo.Utilities
{
	/// <summary>
	/// A layer of a grid item that reacts to the mouse. Each Handle method returns whether the
	/// handler took the event.
	/// </summary>
	public interface IGridItemMouseHandler
	{
		bool HandleMouseDown(ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs);

		bool HandleMouseUp(ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs);

		bool HandleMouseDrag(ImageDisplayLayer topDisplayLayer, Point position, MouseEventArgs eventArgs);

		bool HandleMouseMove(ImageDisplayLayer topDisplayLayer, Point position, MouseEventArgs eventArgs);

		void OutsideClick();

		DVCursorType DVCursor { get; }
	}
}
