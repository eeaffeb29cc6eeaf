/*
 * Event data that pairs a tab identifier string with a flag saying whether that tab is in error.
 */
using System;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
	public class ErrorStateChangedEventArgs : EventArgs
	{
		public string ErrorTabId
		{
			get;
			set;
		}

		public bool IsInError
		{
			get;
			set;
		}
	}
}
