/*
 * Empty sealed result type with no fields, so its arrival alone is the reply.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class DeleteAcquisitionResult
    {
    }
}
