using System.Globalization;
using System.Windows;

namespace SoftMaxProApp
{
	/// <summary>
	/// Displays common confirmation dialogs used throughout the application
	/// </summary>
	public static class CommonDialogs
	{
		/// <summary>
		/// Asks the user to confirm the new changed settings choosed through dialog box. 
		/// </summary>
		/// <param name="messageName">The name of the message.</param>
		/// <param name="sectionName">The name of the section.</param>
		/// <returns>
		///   <c>true</c> if new settings should be applied; 
		///   <c>false</c> if user selects "Cancel" button.
		/// </returns>
		public static bool ConfirmToApplyNewSettings(string messageName, string sectionName)
		{
			// Cancel is the default button, so pressing Enter without choosing applies nothing;
			// only an explicit OK returns true.
			if((DisplayDialogBox(messageName, sectionName, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation,
			                     MessageBoxResult.Cancel) ==
			    MessageBoxResult.OK))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Asks the user to confirm to overwrite the existing data (if any is present) by new one.
		/// If not param "hasData" is specified by default the dialog box 
		/// will be displayed.
		/// </summary>
		/// <param name="messageName">The name of the message.</param>
		/// <param name="title">The title.</param>
		/// <param name="hasData">if set to <c>true</c> [has data].</param>
		/// <returns><c>true</c> if user selects "YES"; <c>false</c> otherwise</returns>
		public static bool ConfirmToReplaceExistingData(string messageName, string title, bool hasData)
		{
			// With hasData false no box is shown and the result is true. Otherwise only a No
			// answer, which is also the default button, returns false.
			return !(hasData && DisplayDialogBox(messageName, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation,
			                                     MessageBoxResult.No) ==
			         MessageBoxResult.No);
		}

		#region Private Methods

		/// <summary>
		/// Displays the dialog box.
		/// </summary>
		/// <param name="messageName">The message.</param>
		/// <param name="title">The title.</param>
		/// <param name="button">The button.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="defaultResult">The default result.</param>
		/// <returns></returns>
		private static MessageBoxResult DisplayDialogBox(string messageName, string title, MessageBoxButton button,
		                                                 MessageBoxImage icon, MessageBoxResult defaultResult)
		{
			// The resource text is a format string whose {0} receives the title. Stray braces in
			// that text make string.Format throw.
			return DisplayDialogBox(string.Format(CultureInfo.CurrentCulture, ResourceHelper.GetString(messageName), title),
			                        button, icon, defaultResult);
		}

		/// <summary>
		/// Displays the dialog box.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="button">The button.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="defaultResult">The default result.</param>
		/// <returns></returns>
		private static MessageBoxResult DisplayDialogBox(string message, MessageBoxButton button, MessageBoxImage icon,
		                                                 MessageBoxResult defaultResult)
		{
			// The caption is always the "SoftMaxPro" resource string; a title passed by a caller
			// only appears inside the message text.
			string title = ResourceHelper.GetString("SoftMaxPro");
			return MessageBox.Show(message, title, button, icon, defaultResult);
		}

		#endregion
	}
}
