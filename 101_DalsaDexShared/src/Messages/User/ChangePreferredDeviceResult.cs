/*
 * Empty sealed result type with no fields, so receiving it is the reply.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class ChangePreferredDeviceResult
    {
    }        
}
