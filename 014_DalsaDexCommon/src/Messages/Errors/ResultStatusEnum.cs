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
		ValidationError
	}
}
