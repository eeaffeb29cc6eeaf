/*
 * Immutable event data for a move between wizard pages: the page left, the page arriving, and
 * whether the move goes backwards; note the constructor takes the previous page first.
 */
using System;


namespace Nordanix.Controls
{
	public class PageChangeEventArgs : EventArgs
	{
		readonly WizardPage currentPage;
		readonly WizardPage previousPage;
        readonly bool goingBack;

		public PageChangeEventArgs(WizardPage previousPage, 
										WizardPage currentPage, bool goingBack)
		{
			this.currentPage = currentPage;
			this.previousPage = previousPage;
            this.goingBack = goingBack;
		}

		public WizardPage CurrentPage
		{
			get { return currentPage; }
		}

		public WizardPage PreviousPage
		{
			get { return previousPage; }
		}

		public bool GoingBack
		{
			get { return goingBack; }
		}
	}
}
