namespace BelleRo.Utilities
{
	/// <summary>
	/// Sent when a controller closes; ClosingAllControllers tells whether the whole workspace is
	/// closing with it.
	/// </summary>
	[System.CLSCompliant(true)]
	public class ControllerClosingParameters
	{
		public ControllerClosingParameters(object controller, bool closingAllControllers)
		{
			this.Controller = controller;
			this.ClosingAllControllers = closingAllControllers;
		}

		public object Controller { get; private set; }

		public bool ClosingAllControllers { get; private set; }
	}
}
