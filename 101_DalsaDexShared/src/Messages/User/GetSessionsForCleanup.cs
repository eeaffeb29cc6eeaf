/*
 * Empty serializable request, so its type alone asks for sessions to clean up.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class GetSessionsForCleanup
    {
    }
}
