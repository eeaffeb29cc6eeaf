using System;

namespace Apex.Device
{
	/// <summary>
	/// Holds information about the progress of a lamp adjustment.
	/// </summary>
	public class LampAdjustProgressArgs : EventArgs
	{
		#region Construction & Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="LampAdjustProgressArgs"/> class.
		/// </summary>
		/// <param name="status">The current status.</param>
		/// <param name="isFinished">A value indicating whether the adjustment has finished.</param>
		public LampAdjustProgressArgs(string status, bool isFinished) : this(status, isFinished, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LampAdjustProgressArgs"/> class.
		/// </summary>
		/// <param name="status">The current status.</param>
		/// <param name="isFinished">A value indicating whether the adjustment has finished.</param>
		/// <param name="isError">A value indicating whether the adjustment has failed.</param>
		public LampAdjustProgressArgs(string status, bool isFinished, bool isError)
		{
		    // Every value is set only here, so one instance describes a single progress report and
		    // never changes.
		    Status = status;
			IsFinished = isFinished;
			// With the two-argument constructor IsError is false, so an error report needs this
			// three-argument form.
			IsError = isError;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating the current status.
		/// </summary>
		/// <value>
		/// The current status.
		/// </value>
	    public string Status { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the adjustment has finished.
		/// </summary>
		/// <value>
		/// <c>true</c> if the adjustment has finished; otherwise, <c>false</c>.
		/// </value>
		public bool IsFinished { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the adjustment has failed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the adjustment has failed; otherwise, <c>false</c>.
		/// </value>
		public bool IsError { get; private set; }

		#endregion
	}
}
