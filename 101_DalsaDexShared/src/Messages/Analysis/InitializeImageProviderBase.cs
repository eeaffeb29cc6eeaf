/*
 * Abstract serializable base for the provider setup messages, holding the MetaDataReceiver actor
 * reference they inherit.
 */
using DalsaDex.Common.Akka.Interfaces;
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public abstract class InitializeImageProviderBase
    {
        public IActor MetaDataReceiver { get; set; }
    }
}
