/*
 * Opens the compiled help file for a Windows Forms control, either at its contents or at a
 * localized topic page.
 */
namespace Apex.Extensibility
{
	using System.Windows.Forms;
	using System.Diagnostics;
	using Nordanix.ResourceReader;
	using static Nordanix.ResourceReader.Resources;

	/// <summary>
	/// This is utility class for working with Winhelp
	/// </summary>
	public class HelpUtils
	{
        /// <summary>
        /// Gives only the configured name, with the same empty-value fallback; callers add the
        /// directory and ".chm".
        /// </summary>
        private static string HelpFileName
        {
            get
            {
                var fileName = Nordanix.Utilities.AppSetting.All.System["HelpFileName", "Multimode_Detection_Software_Help"].ToString();
                if (fileName == null || fileName.Length < 1)
                {
                    fileName = "Multimode_Detection_Software_Help";
                }
                return fileName;
            }
        }

        public static void ShowHelpTOC(Control parent)
		{
			Help.ShowHelp(parent, DirectoryLookup.GetHelpDir + HelpFileName + ".chm");
		}

		/// <summary>
		/// topic is a resource key; its translated text plus ".htm" names the page opened inside
		/// the help file.
		/// </summary>
		public static void ShowHelpTopic(Control parent, string topic)
		{
			Trace.WriteLine("Help for ActiveControl: " + parent.Name.ToString());
			Help.ShowHelp(parent , DirectoryLookup.GetHelpDir + HelpFileName +
                ".chm", Text.GetText(topic) + ".htm");
		}
	}
}
