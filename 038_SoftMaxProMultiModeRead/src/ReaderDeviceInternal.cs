/*
 * A reader device stub: calls to move either drawer throw NotSupportedException, and starting a
 * read returns at once.
 */
using System;

namespace SoftMaxPro.MultiModeRead
{
    /// <summary>
    /// implements the reader internal device interface
    /// </summary>
    internal class ReaderDeviceInternal : IReaderDeviceInternal 
    {


        #region IReaderDeviceInternal Members

        public void OpenCloseUpperDrawer()
        {
            throw new NotSupportedException();
        }

        public void OpenCloseLowerDrawer()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IMultiModeInstrument Members

        /// <summary>
        /// StartRead does nothing and returns immediately.
        /// </summary>
        public void StartRead()
        {
            return;
        }

        #endregion
    }
}
