/*
 * Serializable reply derived from DeviceMessage that adds only an experiment run actor reference.
 */
using DalsaDex.Common.Akka.Interfaces;
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class RunReadResult : DeviceMessage
    {
        public RunReadResult() { }

        public IActor ExperimentRunActor { get; set; }
    }
}
