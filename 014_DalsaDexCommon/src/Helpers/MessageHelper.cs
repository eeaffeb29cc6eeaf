/*
 * Maps a message's execution-context language name to a CultureInfo. Only MessageBase instances
 * with a non-empty Language yield a culture; every other case returns null.
 */
#region Using

using System.Globalization;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;

#endregion

namespace DalsaDex.Common.Helpers
{
	public static class MessageHelper
	{
		public static CultureInfo GetCulture(this object message)
		{
			if (message is MessageBase baseMessage)
			{
				return GetCulture(baseMessage.ExecutionContext);
			}

			return null;
		}

		/// <summary>
		/// A null context and an empty Language both give null, so callers must handle the absence
		/// of a culture.
		/// </summary>
		public static CultureInfo GetCulture(IExecutionContext context)
		{
			string lang = null;

			if (context != null && !string.IsNullOrEmpty(context.Language))
			{
				lang = context.Language;
			}

			if (!string.IsNullOrEmpty(lang))
			{
				return CultureInfo
					.GetCultureInfo(lang);
			}

			return null;
		}
	}
}
