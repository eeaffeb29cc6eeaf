/*
 * Callback carrying a new read status and a message to go with it.
 */
#region Using Directives

using SoftMaxPro.ParadigmPlugIn;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public delegate void ReadStatusChangedHandler(ReadStatus status, string message);
}
