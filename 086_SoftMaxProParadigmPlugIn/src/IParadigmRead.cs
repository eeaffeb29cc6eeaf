/*
 * Extends IPlateRead with read info text, a confirmation message event and a setter for the
 * IReadPreparation used as plate-height error handler.
 */
using System;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IParadigmRead : IPlateRead
    {
        string ReadInfo();
        event EventHandler<ReaderMessageEventArgs> ConfirmMessage;

        void SetPlateHeightErrorHandler(IReadPreparation plateHeightErrorHandler);
    }
}
