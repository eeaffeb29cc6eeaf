/*
 * Empty serializable request with no fields, so its type alone selects the reply.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class GetSettings
    {
    }
}
