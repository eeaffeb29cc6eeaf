#region Using

#endregion

namespace DalsaDex.Common.Messages.Errors
{
	// Common, unified for newlly developed framework response statuses.
	public enum ResultStatusEnum
	{
		/// <summary>
		/// Value 0, so an unset status defaults to Success.
		/// </summary>
		Success,
		Error,
		ValidationError,
		/// <summary>
		/// Ok, NotOk and Failure are the statuses the Gimli responses report.
		/// </summary>
		Ok,
		NotOk,
		Failure
	}
}
