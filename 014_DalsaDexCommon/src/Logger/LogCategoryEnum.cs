namespace DalsaDex.Common.Logger
{
	/// <summary>
	/// Category written in front of each log message.
	/// </summary>
	public enum LogCategoryEnum
	{
		General
	}
}
