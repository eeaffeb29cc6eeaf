/*
 * IRequestModel reports whether an instrument supports requests and hands out an
 * IRequestsController. The controller carries a settable INfcAccessor and raises events when an
 * instrument request starts processing, is received and is handled. It also raises one event for
 * each kind of tag read: filter, slide, unknown, card, link, phone and protocol tags.
 */
using System;
using Apex.Device.RequestManaging;
using Apex.Device.Communication;
using GALRARIX.Nfc.Common;
using GALRARIX.Nfc.Operation.NfcTerminal;

namespace Apex.Device
{
   public interface IRequestModel
   {

      /// <summary>
      /// True if instrument supports requests
      /// </summary>
      bool SupportRequests { get; }

      IRequestsController GetRequestsController();
   }

   public interface IRequestsController
   {
      INfcAccessor NfcAccessor { get; set; }

      event EventHandler<InstrumentRequestProcessingStartedArgs> InstrumentRequestProcessingStarted;

      event EventHandler<InstrumentRequestArgs> InstrumentRequestReceived;

      event EventHandler<InstrumentRequestHandledArgs> InstrumentRequestHandled;

      #region --- Events ---
      event EventHandler<FilterTagReadEventArgs> FilterTagRead;

      event EventHandler<SlideTagReadEventArgs> SlideTagRead;

      event EventHandler<UnknownTagReadEventArgs> UnknownTagRead;

      event EventHandler<CardTagReadEventArgs> CardTagRead;

      event EventHandler<LinkTagReadEventArgs> LinkTagRead;

      event EventHandler<PhoneTagReadEventArgs> PhoneTagRead;

      event EventHandler<ProtocolTagReadEventArgs> ProtocolTagRead;

      #endregion
   }

}
