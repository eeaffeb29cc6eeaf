/*
 * Polling check behind the "Instrument.DrawerClosed" bookmark. It reports done once the instrument
 * says the drawer is closed. Failed reads are logged and retried. Counting from zero, the 61st
 * failure in a row without a success rethrows; after a success resets the count to 1, the 60th
 * failure does.
 */
#region

using System;
using System.Diagnostics;
using SoftMaxPro;
using SoftMaxPro.Services;

#endregion

namespace GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer
{
    /// <summary>
    /// observes the state of the drawer open state
    /// </summary>
    public class WaitForDrawerToBeClosedObserver : PollingBookmarkObserver
    {
	    #region Properties
        /// <summary>
        /// Must equal the bookmark name WaitForDrawerToBeClosedActivity creates.
        /// </summary>
        internal const string BookmarkName = "Instrument.DrawerClosed";
        public override string Name => BookmarkName;
        #endregion
		#region Fields

        private int _tryCount;
        private const int MaxTryCount = 60;
		#endregion

		#region Constructors

        /// <summary>
        /// Requires a non-null instrument service and throws ArgumentNullException otherwise.
        /// </summary>
        public WaitForDrawerToBeClosedObserver(IInstrumentService instrumentService)
		{
		    if ( null == instrumentService )
			{
				throw new ArgumentNullException( "instrumentService" );
			}
			InstrumentService = instrumentService;
		}

		#endregion

        #region Methods
        protected override bool IsDoneWaiting()
        {
            var isDrawerOpen = false;

            try
            {
                isDrawerOpen = InstrumentService.IsDrawerOpen;
                // Any successful read resets the failure count, so only failures in a row count
                // toward the limit.
                _tryCount = 1;
            }
            catch (Exception e)
            {
                Trace.WriteLine(
                    $"[WaitForDrawerToBeClosedObserver] failed to read drawer state on try {_tryCount} out of {MaxTryCount}.\r\n{e}");
                _tryCount++;
                // For example, starting from 1, failures raise the count to 2 through 61, and the
                // failure that reaches 61 exceeds MaxTryCount and rethrows.
                if (_tryCount > MaxTryCount)
                {
                    throw; //rethrow exception, delegate to parent method
                }
                // Returning false keeps the poll going as if the drawer were still open.
                return false; //repeat call to check drawer state
            }

            // task completes when drawer is closed
            return !isDrawerOpen;
        }
        #endregion

        protected IInstrumentService InstrumentService { get; set; }
    }
}
