using System;
using System.Windows;
using System.Windows.Input;

namespace BelleRo.Controls
{
	/// <summary>
	/// Lets one control at a time take the mouse wheel of every window: while a handler holds the
	/// wheel, each wheel turn is passed to it as the wheel delta and goes no further.
	/// </summary>
	public static class MouseWheelManager
	{
		private static Action<double> s_handler;

		static MouseWheelManager()
		{
			EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseWheelEvent, new MouseWheelEventHandler(_HandlePreviewMouseWheel));
		}

		/// <summary>
		/// Gives the wheel to the handler unless another handler holds it.
		/// </summary>
		public static bool TryCaptureMouseWheel(Action<double> handler)
		{
			if (s_handler != null)
			{
				return false;
			}
			s_handler = handler;
			return true;
		}

		/// <summary>
		/// Frees the wheel if the handler holds it.
		/// </summary>
		public static void ReleaseMouseWheel(Action<double> handler)
		{
			if (s_handler == handler)
			{
				s_handler = null;
			}
		}

		private static void _HandlePreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var handler = s_handler;
			if (handler != null)
			{
				handler(e.Delta);
				e.Handled = true;
			}
		}
	}
}
