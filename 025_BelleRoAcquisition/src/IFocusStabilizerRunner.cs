namespace BelleRo.Acquisition
{
	using System;
	using BelleRo.Utilities;
	using BelleRo.Utilities.Parameters;

	/// <summary>
	/// Provides access to focus stabilizer related methods.
	/// </summary>
	public interface IFocusStabilizerRunner
	{
		/// <summary>
		/// Gets the status of the focus stabilizer.
		/// </summary>
		ValueParameter<FocusStabilizerStatus> Status
		{
			get;
		}

		/// <summary>
		/// Gets the status text of the continuous focus.
		/// </summary>
		ValueParameter<string> ContinuousStatusText
		{
			get;
		}

		/// <summary>
		/// Gets the FocusStabilizerSetting.
		/// </summary>
		FocusStabilizerSetting FocusStabilizerSetting
		{
			get;
		}

		/// <summary>
		/// Event that fires when status changes.
		/// </summary>
		event EventHandler<FocusStabilizerStatusChangedEventArgs> StatusChanged;

		/// <summary>
		/// Run one-shot focus on its own thread
		/// </summary>
		void RunOneShotAsynchronous();

		/// <summary>
		/// Run a synchronous one shot focus, and wait till the stabilizer has reported it finished.
		/// </summary>
		/// <param name="offset">the offset to apply.</param>
		void RunOneShotSynchronous(double offset);

		/// <summary>
		/// Find the continuous offset on its own thread
		/// </summary>
		void FindContinuousFocusOffsetAsynchronous();

		/// <summary>
		/// Find the continuous offset on the calling thread and wait until finished.
		/// </summary>
		/// <returns>The continuous offset found</returns>
		double FindContinuousFocusOffsetSynchronous();

		/// <summary>
		/// Event that fires when CalculateOffsetAsync has completed.
		/// </summary>
		event EventHandler<FocusStabilizerCalculateOffsetCompletedEventArgs> CalculateOneShotOffsetCompleted;

		/// <summary>
		/// Event that fires when FindContinuousFocusOffsetAsync has completed.
		/// </summary>
		event EventHandler<FocusStabilizerCalculateOffsetCompletedEventArgs> FindContinuousFocusOffsetCompleted;

		/// <summary>
		/// Calculates the one shot offset on the calling thread and wait until finished.
		/// </summary>
		/// <returns>The one-shot offset found.</returns>
		double CalculateOneShotOffsetSynchronous();

		/// <summary>
		/// Calculates the one shot offset on its own thread
		/// </summary>
		void CalculateOneShotOffsetAsynchronous();

		/// <summary>
		/// Gets the real offset that will be used when enabling continuous (this one is
		/// retrieved in a non-thread safe manner).
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This will become a complicated task that should not be a property")]
		object GetContinuousOffset();

		/// <summary>
		/// Gets the parameter telling whether the continuous focus state is enabled.
		/// </summary>
		ValueParameter<bool> ContinuousIsOn { get; }

		/// <summary>
		/// Returns whether Continuous is On (started running) in a synchronous manner.
		/// </summary>
		bool ContinuousIsOnSynchronous { get; }

		/// <summary>
		/// Enables the continuous mode in a synchronous manner.
		/// </summary>
		/// <param name="enable">if set to <c>true</c> [enable].</param>
		void EnableContinuousSynchronous(bool enable);

		/// <summary>
		/// Enables the continuous mode in a a-synchronous manner.
		/// </summary>
		/// <param name="enable">if set to <c>true</c> [enable].</param>
		void EnableContinuousAsynchronous(bool enable);

		/// <summary>
		/// Event that fires when CalculateMemorizedPositionAsync has completed.
		/// </summary>
		event EventHandler<FocusStabilizerCalculateMemorizedPositionCompletedEventArgs> CalculateMemorizedPositionCompleted;

		/// <summary>
		/// Calculates the memorized position in a synchronous manner.
		/// </summary>
		/// <returns>The object that represents the memorized position.</returns>
		string CalculateMemorizedPositionSynchronous();

		/// <summary>
		/// Calculates the memorized position in an asynchronous manner.
		/// </summary>
		void CalculateMemorizedPositionAsynchronous();

		/// <summary>
		/// Goes to the memorized offset position in a synchronous manner.
		/// </summary>
		void GoToMemorizedPositionSynchronous();

		/// <summary>
		/// Goes to the memorized offset position in an asynchronous manner.
		/// </summary>
		void GoToMemorizedPositionAsynchronous();
	}
}
