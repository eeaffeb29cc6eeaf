/*
 * Serializable request carrying only a Requestor string.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetIdentification
    {
        public string Requestor { get; set; }
    }
}
