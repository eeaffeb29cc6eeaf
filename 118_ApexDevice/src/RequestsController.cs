/*
 * Turns text messages from the instrument command connector into typed request handling, and
 * republishes NFC tag reads as one event per tag kind. Each incoming message is matched by its
 * prefix and gets a new response manager. That manager is given its request kind and the words
 * after the first word, and is then asked to handle the response. Subscribers hear when processing
 * starts, and after slide positioning they receive the filter and slide tag data. The last message
 * is kept so that a failed handling or an elapsed slide loading timer can report placeholder data
 * for the right instrument.
 */
#region

using System;
using GALRARIX.Nfc.Operation.NfcTerminal;
using System.Diagnostics;
using Apex.Device.Communication;
using Apex.Device.RequestManaging;
using Apex.Device.RequestManaging.ResponseManaging;
using Apex.Device.ResponseManaging;

#endregion

namespace Apex.Device
{
    public class RequestsController : IRequestsController
    {
        /// <summary>
        /// Source of instrument messages; the constructor subscribes to it once.
        /// </summary>
        readonly ICmdConnector mCmdConnector;
        /// <summary>
        /// Created anew for "FP A 1" and "FP B 1" messages and handed unstarted to the positioning
        /// manager. Other FP and SP messages pass whatever timer was created last, or null if none
        /// was.
        /// </summary>
        System.Timers.Timer slideLoadingTimer;
        /// <summary>
        /// Read by NotifyBrokenSlideFilterData, including from the timer callback, to choose
        /// instrument A or B and the kind of placeholder data.
        /// </summary>
        string lastMsg;

	    INfcAccessor nfcAccessor;
        public INfcAccessor NfcAccessor
        {
            get { return nfcAccessor; }
            set
            {
                // The tag handler is subscribed only when the accessor has a terminal manager;
                // without one, none of the tag events below are raised.
                nfcAccessor = value;
                if (nfcAccessor.NfcTerminalMngr != null)
                {
                    nfcAccessor.NfcTerminalMngr.TagRead += NfcTerminalMngrOnTagRead;
                }
            }
        }

		/// <summary>
		/// Replaced for every recognised message; SetRequest, SetParameters and HandleResponse are
		/// then called on it in that order.
		/// </summary>
		IResponseMngr ResponseMngr;

        public event EventHandler<InstrumentRequestProcessingStartedArgs> InstrumentRequestProcessingStarted;

		public event EventHandler<InstrumentRequestArgs> InstrumentRequestReceived;

		public event EventHandler<InstrumentRequestHandledArgs> InstrumentRequestHandled;

		public event EventHandler<FilterTagReadEventArgs> FilterTagRead;
		public event EventHandler<SlideTagReadEventArgs> SlideTagRead;
		public event EventHandler<UnknownTagReadEventArgs> UnknownTagRead;
		public event EventHandler<CardTagReadEventArgs> CardTagRead;
		public event EventHandler<LinkTagReadEventArgs> LinkTagRead;
		public event EventHandler<PhoneTagReadEventArgs> PhoneTagRead;
		public event EventHandler<ProtocolTagReadEventArgs> ProtocolTagRead;

        /// <summary>
        /// Validates both arguments and builds a separate controller; this instance's own fields
        /// play no part.
        /// </summary>
        public IRequestsController Generate(ICmdConnector commandConnector, INfcAccessor nfcAccessor)
        {
            if ( commandConnector == null ) throw new ArgumentNullException("commandConnector");
            if (nfcAccessor == null) throw new ArgumentNullException("nfcAccessor");

            return new RequestsController(commandConnector, nfcAccessor);
        }

		public RequestsController(ICmdConnector cmdConnector, INfcAccessor nfcAccessor)
		{
		    this.mCmdConnector = cmdConnector;
		    // Assigned through the property rather than the field, so that the tag read
		    // subscription is made.
		    this.NfcAccessor = nfcAccessor;
		    mCmdConnector.InstrumentRequestReceived += InstrumentRequestReceivedHandler;
		}
        
        private void NfcTerminalMngrOnTagRead(object sender, TagReadEventArgs tagReadEventArgs)
        {
            
            // Each listed tag type raises exactly one event. The payload is obtained with an as
            // cast, so Filter, Slide and Card subscribers receive null if the data has another
            // type. Tag types not listed raise nothing.
            switch (tagReadEventArgs.TagType)
            {
                case GALRARIX.Nfc.Basic.StrTagConverting.TagType.Filter:
                    FilterTagRead?.Invoke(this, new GALRARIX.Nfc.Operation.NfcTerminal.FilterTagReadEventArgs(tagReadEventArgs.TagData as GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData));
                    break;
                case GALRARIX.Nfc.Basic.StrTagConverting.TagType.Slide:
                    SlideTagRead?.Invoke(this, new GALRARIX.Nfc.Operation.NfcTerminal.SlideTagReadEventArgs(tagReadEventArgs.TagData as GALRARIX.Nfc.Basic.StrTagConverting.SliderTagData));
                    break;
                case GALRARIX.Nfc.Basic.StrTagConverting.TagType.Unknown:
                    UnknownTagRead?.Invoke(this, new GALRARIX.Nfc.Operation.NfcTerminal.UnknownTagReadEventArgs(tagReadEventArgs.Uid, tagReadEventArgs.StrTag));
                    break;
                case GALRARIX.Nfc.Basic.StrTagConverting.TagType.Card:
                    CardTagRead?.Invoke(this, new GALRARIX.Nfc.Operation.NfcTerminal.CardTagReadEventArgs(tagReadEventArgs.TagData as GALRARIX.Nfc.Basic.StrTagConverting.CardTagData));
                    break;
                case GALRARIX.Nfc.Basic.StrTagConverting.TagType.Link:
                    LinkTagRead?.Invoke(this, new GALRARIX.Nfc.Operation.NfcTerminal.LinkTagReadEventArgs(tagReadEventArgs.StrTag, tagReadEventArgs.Uid));
                    break;
                case GALRARIX.Nfc.Basic.StrTagConverting.TagType.Phone:
                    PhoneTagRead?.Invoke(this, new GALRARIX.Nfc.Operation.NfcTerminal.PhoneTagReadEventArgs((tagReadEventArgs.TagData as GALRARIX.Nfc.Basic.StrTagConverting.PhoneTagData).Phone, tagReadEventArgs.Uid));
                    break;
                case GALRARIX.Nfc.Basic.StrTagConverting.TagType.Protocol:
                    ProtocolTagRead?.Invoke(this, new GALRARIX.Nfc.Operation.NfcTerminal.ProtocolTagReadEventArgs((tagReadEventArgs.TagData as GALRARIX.Nfc.Basic.StrTagConverting.ProtocolTagData).GuidTag, tagReadEventArgs.Uid, tagReadEventArgs.StrTag));
                    break;
            }
        }

        /// <summary>
        /// Matches the message by prefix, prepares a response manager, passes it the parameters and
        /// runs it. Only a successful SP A or SP B request then publishes complete tag data.
        /// </summary>
        private void InstrumentRequestReceivedHandler(object sender, InstrumentRequestArgs instrumentRequestArgs)
		{
		    Trace.WriteLine($"InstrumentRequestReceivedHandler(): Starting ... msg: {instrumentRequestArgs.Message}");
		var msg = instrumentRequestArgs.Message;
            lastMsg = msg;
		string[] reqParameters;

        var msgParts = msg.Split(' ');
        bool resultOk;

	   
        if (msg.StartsWith("POWER_OFF_REQ"))
	    {
	        ResponseMngr = new ShutDownResponseMngr(NfcAccessor,mCmdConnector);
	        var request = InstrumentRequestEnum.SystemShutdown;
	        ResponseMngr.SetRequest(request);
	        InstrumentRequestProcessingStarted?.Invoke(this, new InstrumentRequestProcessingStartedArgs(request));
	    }
        else if (msg.StartsWith("FP") || msg.StartsWith("SP"))
	    {
	        
	        // Worked example: "FP A 1" creates a 7000 ms timer, requests
	        // ReadFilterTagOnSlideLoading and starts processing with Param "START A". "SP B"
	        // reuses the existing timer, requests ReadSlideTagOnSlideLoading and sends an empty
	        // Param.
	        if ((msg.StartsWith("FP A 1") || msg.StartsWith("FP B 1"))) {
	            ProvideSlideLoadingTimer(7000,false);
	        }
	        ResponseMngr = new TagPositioningResponseMngr(NfcAccessor, mCmdConnector, slideLoadingTimer);
	        var request = msg.StartsWith("FP") ? InstrumentRequestEnum.ReadFilterTagOnSlideLoading : InstrumentRequestEnum.ReadSlideTagOnSlideLoading;
	        ResponseMngr.SetRequest(request);
	        string autoStartParam= string.Empty;
            
	        if (msg.Contains("FP A 1"))
	        {
	            autoStartParam = "A";
	        }else if (msg.Contains("FP B 1"))
	        {
	            autoStartParam = "B";
	        }
	        var startOperationPrm = $"START {autoStartParam}";
	        InstrumentRequestProcessingStarted?.Invoke(this,
                new InstrumentRequestProcessingStartedArgs(request)
                { Param = (msg.Contains("FP A 1") || msg.Contains("FP B 1")) ? startOperationPrm : "" });
        }
	    else if (msg.StartsWith("HOOD_"))
        {
            ResponseMngr = new HoodStateChangedResponseMngr();
            // Any HOOD_ message containing OPEN counts as open; every other HOOD_ message is
            // treated as closed.
            var request = msg.Contains("OPEN") ? InstrumentRequestEnum.HoodOpen : InstrumentRequestEnum.HoodClosed;
            ResponseMngr.SetRequest(request);

            InstrumentRequestProcessingStarted?.Invoke(this, new InstrumentRequestProcessingStartedArgs(request));

	    }
        
        else
        {
            // Returning here leaves ResponseMngr and the parameters untouched, while lastMsg
            // already holds this message.
            Trace.WriteLine($"InstrumentRequestReceivedHandler(): unrecognised msg ignored: {msg}");
            return;
        }

        // For "FP A 1" the parameters become "A", "1" and three nulls.
        CopyRequestParameters(msgParts,out reqParameters);
	    ResponseMngr.SetParameters(reqParameters);
	    resultOk = ResponseMngr.HandleResponse();

	    if ( !resultOk )
	    {
            // Subscribers get placeholder data first and then the busy dialog is raised. The
            // return keeps the complete-data notification below from running.
            NotifyBrokenSlideFilterData();
            Remoting.CommunicationDialog.ThrowInstrumentBusy();
            return;

	    }

        if (msg.StartsWith("SP A") || msg.StartsWith("SP B"))
        {
            var instrumentId = msg.StartsWith("SP A") ? "A" : "B";

            // Both values are read from the filter positioning manager after HandleResponse has
            // run.
            var filterTagData = NfcAccessor.FilterPosMngr.GetFilter();
            var slideTagData = NfcAccessor.FilterPosMngr.GetSlide();
            var args = new InstrumentRequestHandledArgs(instrumentId,
                filterTagData, slideTagData);

            System.Diagnostics.Trace.WriteLine("=== SLIDER LOADING... InstrumentRequestReceivedHandler() Notifying COMPLETE data to Benchtop");
            InstrumentRequestHandled?.Invoke(this, args); //WE SEND TO BENCHTOP ONLY IN CASE FILTER POSITIONING /SLIDER POSITIONING
        }
        
    }

       
       

        private void NotifyBrokenSlideFilterData()
        {
            // Any message containing " A" selects instrument A, for example "SP A"; everything
            // else, including POWER_OFF_REQ, falls back to B.
            var instrumentId = lastMsg.Contains(" A") ? "A" : "B";
            GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData[] filterTagData;
            GALRARIX.Nfc.Basic.StrTagConverting.SliderTagData slideTagData;

            if (lastMsg.Contains("FP") && lastMsg.Contains(" 1"))
            {
                //those are empty data, to mark them as invalid not actually used,benchtop assume invalid data if no slide, no filter is used
                filterTagData = new GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData[]
                {
                    new GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData(),
                    new GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData(),
                    new GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData(),
                    new GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData(),
                    new GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData(),
                    new GALRARIX.Nfc.Basic.StrTagConverting.FilterTagData()
                };
                slideTagData = null;
            }
            else
            {
                // Other messages keep the currently known filters and send a slide marked invalid.
                filterTagData = NfcAccessor.FilterPosMngr.GetFilter();
                slideTagData = new GALRARIX.Nfc.Basic.StrTagConverting.SliderTagData { IsValid = false };
            }
            
            var args = new InstrumentRequestHandledArgs(instrumentId,
                filterTagData, slideTagData);

            System.Diagnostics.Trace.WriteLine("=== SLIDER LOADING... InstrumentRequestReceivedHandler() Notifying PARTIAL data to Benchtop");

            InstrumentRequestHandled?.Invoke(this, args); //WE SEND TO BENCHTOP ONLY IN CASE FILTER POSITIONING /SLIDER POSITIONING 
        }

        #region copy request parameters to trimmed, omit internal msg type, legacy 
        private void CopyRequestParameters(string[] parts, out string[] parameters)
		{
			// Five slots; the message type word is dropped and each later word moves down one
			// index, so unfilled slots stay null.
			parameters = new string[5];

			for ( var i = 0; i < parts.Length; i++ )
			{
				// The last word has no following element, so the loop stops there. With three
				// parts, i = 2 satisfies 2 > 1 and breaks after two copies.
				if ( i > parts.Length - 2 )
				{
                    break;
                }

				parameters[i] = parts[i + 1];
			}
		}

        private void ProvideSlideLoadingTimer(int time, bool toStart)
        {
            // A new one-shot timer is created on each call, because AutoReset is false and it
            // elapses at most once per start.
            slideLoadingTimer = new System.Timers.Timer(time);
            slideLoadingTimer.Elapsed += SlideLoadingTimeEventHandler;
            slideLoadingTimer.AutoReset = false;
            if (toStart)
            {
                slideLoadingTimer.Start();
            }
        }
        #endregion
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread pool thread, so InstrumentRequestHandled
        /// subscribers may be called outside the message handling thread.
        /// </summary>
        private void SlideLoadingTimeEventHandler(Object source, System.Timers.ElapsedEventArgs ev)
        {
            NotifyBrokenSlideFilterData();
        }
    }
}
