using System;
using System.Text;

namespace Apex.Remoting.Utilities
{
    /// <summary>
    /// This class contains debugging methods to help troubleshoot communication issues
    /// </summary>
    internal class DebuggingHelper
    {
        /// Converts message to its underlying byte representations
        internal static string ConvertForDiag(string msg)
        {
            // Each character is written as its decimal code followed by a space, so control bytes
            // such as 2 and 3 show up; "AB" gives "65 66 ".
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < msg.Length; i++)
            {
                sb.AppendFormat("{0} ", (int)msg[i]);
            }

            // The local time is appended in round-trip "o" format so diagnostic lines can be
            // ordered against other logs.
            sb.AppendFormat(" at<{0}>", DateTime.Now.ToString("o"));

            return sb.ToString();
        }
    }
}
