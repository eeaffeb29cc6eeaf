/*
 * Serializable message carrying one actor reference and nothing else.
 */
using DalsaDex.Common.Akka.Interfaces;
using System;

namespace DalsaDex.Shared.Messages.Storage
{
    [Serializable]
    public class GetStorageExperiment
    {
        public IActor Actor { get; set; }
    }
}
