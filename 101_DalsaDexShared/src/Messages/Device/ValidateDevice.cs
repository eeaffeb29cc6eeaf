/*
 * Two serializable validation outcomes: an error type with no members and a success type that
 * carries a storage path.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class ValidateDeviceError
    {
        public ValidateDeviceError() { }
    }

    [Serializable]
    public class ValidateDeviceSuccess
    {
        public ValidateDeviceSuccess() { }

        public string StoragePath { get; set; }
    }
}
