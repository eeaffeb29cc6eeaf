namespace BelleRo.Utilities
{
	/// <summary>
	/// Published when the mouse-wheel lock of a controlled device is turned on or off.
	/// </summary>
	[System.CLSCompliant(true)]
	public class MouseWheelCaptureOptionParameters
	{
		public MouseWheelCaptureOptionParameters(bool isMouseWheelLocked)
		{
			IsMouseWheelLocked = isMouseWheelLocked;
		}

		public bool IsMouseWheelLocked { get; private set; }
	}

	[System.CLSCompliant(true)]
	public class MouseWheelCaptureOption : SynchronousUIEvent<MouseWheelCaptureOptionParameters>
	{
	}
}
