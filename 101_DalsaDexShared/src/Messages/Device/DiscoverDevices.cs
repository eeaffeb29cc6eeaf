/*
 * Serializable request with no parameters; only its type carries meaning.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class DiscoverDevices
    {
    }
}
