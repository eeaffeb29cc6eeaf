using System;

using System.Windows.Input;

namespace SoftMaxPro.MembraneImageControlPlugIn
{
    /// <remarks>
    /// Sets wait cursor during this object's lifetime
    /// change our cursor into a waiting cursor to warn the user for a long operation.
    /// 
    /// Usage:
    /// note the variable is not used but it's needed for the scope of the object
    /// using (var waitCursorBlock = new SetWaitCursorBlock())
    ///{
    ///    // do long operation
    ///}
    /// // Cursor will be set back to the previous cursor here, when exiting the using scope.
    ///</remarks>
    public class SetWaitCursorBlock : IDisposable
    {
        private readonly Cursor mOldCursor;

        public SetWaitCursorBlock()
        {
            // Stores the previous override, possibly null, so disposal restores it instead of
            // clearing it.
            mOldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = mOldCursor;
        }
    }
}
