/*
 * Declares the callback for reporting a read status with a message.
 */
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.GimliPlugin
{
    public delegate void ReadStatusChangedHandler(ReadStatus status, string message);
}
