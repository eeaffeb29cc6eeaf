using System;
using System.Windows;
using System.Windows.Input;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Passes the mouse events of the image views to the registered handlers and tells the views
	/// the pixel under the mouse and the cursor to show.
	/// </summary>
	public interface IMouseRouter
	{
		PlaneLocation PlaneLocation { get; }

		int MouseX { get; }

		int MouseY { get; }

		DVCursorType MouseCursor { get; }

		event EventHandler MouseOverInformationChanged;

		void AddHandler(IGridItemMouseHandler handler);

		void RemoveHandler(IGridItemMouseHandler handler);

		bool MouseDown(object gridItem, ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs);

		void MouseMove(object gridItem, ImageDisplayLayer topDisplayLayer, Point position, MouseEventArgs eventArgs);

		void MouseUp(object gridItem, ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs);

		void MouseLeave(object gridItem, MouseEventArgs eventArgs);
	}
}
