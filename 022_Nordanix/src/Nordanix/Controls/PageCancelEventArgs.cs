/*
 * Cancelable event data naming the wizard page concerned, fixed at construction and readable as
 * field or property.
 */
using System.ComponentModel;


namespace Nordanix.Controls
{
	public class PageCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		public readonly WizardPage page;

		public PageCancelEventArgs(WizardPage page)
		{
			this.page = page;
		}

		public WizardPage Page
		{
			get { return page; }
		}
	}
}
