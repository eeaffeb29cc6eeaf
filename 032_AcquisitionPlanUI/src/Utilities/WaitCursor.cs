using System;
using System.Windows.Input;

namespace AcquisitionPlanUI.Utilities
{
    /// <summary>
    /// Shows the wait cursor until disposed, then restores the cursor shown before.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor mPreviousCursor;

        public WaitCursor()
        {
            mPreviousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = mPreviousCursor;
        }
    }
}
