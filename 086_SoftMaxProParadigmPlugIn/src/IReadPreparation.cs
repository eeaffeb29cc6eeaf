/*
 * Pre-read checks for the plate carrier and the measurement system, each returning a bool and
 * taking a handler for confirmation messages, plus a string of injector runtime data.
 */
using System;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IReadPreparation
    {
        bool EnsurePlateCarrierInValidState(ILabware readLabware, bool isLidded, EventHandler<ReaderMessageEventArgs> confirmMessageHandler);
        bool EnsureMeasurementSystemInValidState(EventHandler<ReaderMessageEventArgs> confirmMessageHandler);
        string GetInjectorAccessorsRuntimeData();
    }
}
