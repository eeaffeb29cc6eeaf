/*
 * Picks the uploader for a firmware type, instrument or PIC, bound to the given connection; any
 * other type throws ArgumentException.
 */
using System;

namespace Apex.Remoting
{
    internal class AsyncUploaderFactory
    {
        internal static IAsyncUploader Generate(FWTypes fwType, IConnectionBase sink)
        {
            switch (fwType)
            {
                case FWTypes.Instrument:
                    return new FWUploader(sink);
                case FWTypes.PIC:
                    return new PicUploader(sink);
                default:
                    throw new ArgumentException("Unsupported Firmware type.");
            }
        }
    }
}
