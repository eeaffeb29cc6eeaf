using System;

namespace SoftMaxPro.Services
{
    /// <summary>
    /// Carries the failure the instrument service reported.
    /// </summary>
    public class InstrumentErrorArgs : EventArgs
    {
        public InstrumentErrorArgs(InstrumentServiceException instrumentException)
        {
            InstrumentException = instrumentException;
        }

        public InstrumentServiceException InstrumentException { get; private set; }
    }
}
