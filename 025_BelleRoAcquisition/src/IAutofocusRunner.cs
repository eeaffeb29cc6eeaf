namespace BelleRo.Acquisition
{
	using System;
	using BelleRo.Utilities.Parameters;

	/// <summary>
	/// Provides access to autofocus related methods.
	/// </summary>
	public interface IAutofocusRunner
	{
		/// <summary>
		/// Gets the status of the autofocus.
		/// </summary>
		ValueParameter<AutofocusStatus> Status
		{
			get;
		}

		/// <summary>
		/// Gets the autofocus settings.
		/// </summary>
		AutofocusSetting AutofocusSetting
		{
			get;
		}

		/// <summary>
		/// Performs a synchronous autofocus.
		/// </summary>
		/// <param name="centerZ">The center z position.</param>
		/// <param name="saveSnappedImage">if set to <c>true</c> [save snapped image].</param>
		/// <returns>The focused position.</returns>
		double AcquisitionRunAutofocus(double centerZ, bool saveSnappedImage);

		/// <summary>
		/// Occurs when the auto focus status changed.
		/// </summary>
		event EventHandler<EventArgs> AutofocusStatusChanged;

		/// <summary>
		/// Requests the cancel of the autofocus.
		/// </summary>
		void RequestCancel();

		/// <summary>
		/// Performs an asynchronous autofocus.
		/// </summary>
		/// <param name="centerZ">The center z position.</param>
		void AsynchronousAutofocus(double centerZ);
	}
}
