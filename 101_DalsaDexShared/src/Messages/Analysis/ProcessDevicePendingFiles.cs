/*
 * Serializable signal with no data beyond its type and an explicit empty constructor.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class ProcessDevicePendingFiles
    {
        public ProcessDevicePendingFiles() { }
    }
}
