using System;
using System.IO;
using System.Windows.Forms;

namespace SoftMaxPro.DynamicHelp
{
    /// <summary>
    /// Opens the application's help file beside the executable.
    /// </summary>
    public static class DynamicHelp
    {
        private const string HelpFileName = "SoftMaxPro.chm";

        public static string HelpFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HelpFileName); }
        }

        /// <summary>
        /// Shows the help topic with the given id, over the owner control when one is given.
        /// </summary>
        public static void ShowHelpTopic(Control owner, string topicId)
        {
            Help.ShowHelp(owner, HelpFile, HelpNavigator.TopicId, topicId);
        }

        /// <summary>
        /// Opens the help file at its contents.
        /// </summary>
        public static void ShowApplicationHelp()
        {
            Help.ShowHelp(null, HelpFile, HelpNavigator.TableOfContents);
        }

        /// <summary>
        /// Opens the formula reference guide beside the executable.
        /// </summary>
        public static void ShowFormulaGuide()
        {
            System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FormulaReferenceGuide.pdf"));
        }

        /// <summary>
        /// Opens the release notes beside the executable.
        /// </summary>
        public static void ShowReleaseNotes()
        {
            System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReleaseNotes.pdf"));
        }
    }
}
