/*
 * Immutable event data naming one wizard page, set once by the constructor.
 */
using System;


namespace Nordanix.Controls
{
	public class PageEventArgs : EventArgs
	{
		readonly WizardPage page;

		public PageEventArgs(WizardPage page)
		{
			this.page = page;
		}

		public WizardPage Page
		{
			get { return page; }
		}
	}
}
