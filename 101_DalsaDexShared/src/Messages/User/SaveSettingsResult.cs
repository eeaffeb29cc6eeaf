/*
 * Empty serializable result type, so its arrival alone is the reply.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class SaveSettingsResult
    {
    }
}
