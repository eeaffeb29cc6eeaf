/*
 * Contract for checking connection, returning port names through an out list, creating a reader
 * object and naming the model.
 */
using System.Collections.Generic;

namespace SoftMaxPro.ParadigmPlugIn.DeviceDetection
{
    public interface IInstrumentDetector
    {
        bool IsConnected(out List<string> port);
        object GetReaderObject(string communication, int version);
        string GetModelName();
    }
}
