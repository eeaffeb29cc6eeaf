namespace Nordanix.Controls {

	/// <summary>
	/// Delegate method for the PaintWellEventHandler.
	/// </summary>
	public delegate void PaintWellEventHandler(object sender, PaintWellEventArgs e);
}
