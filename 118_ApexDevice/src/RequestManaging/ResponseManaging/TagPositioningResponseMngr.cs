/*
 * Handles the two tag reads requested while a slide loads: a filter tag at a given position, or
 * the slide tag. SetRequest and SetParameters must be called before HandleResponse, which routes
 * to the filter or the slide path. After a successful read it waits 300 ms, sends a "+"
 * acknowledgement through the connector, and raises FilterPos or SlidePos asynchronously with the
 * tag text. Filter reads start the caller's timeout timer and slide reads stop it. The tag
 * manipulator and filter position manager live on the NFC accessor, so instances sharing an
 * accessor share them.
 */
using System;
using System.Timers;
using Apex.Device.Communication;
using Apex.Device.ResponseManaging;
using Gimli.Instrument;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Operation.FilterPosMngmnt;
using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;
using DalsaDex.Common.Logger;
using GALRARIX.Nfc.Basic.StrTagConverting;
using System.Threading;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Device.RequestManaging.ResponseManaging
{
    public class TagPositioningResponseMngr : IResponseMngr
    {
        public ILogService Log;

        private ICmdConnector connector;
        public InstrumentRequestEnum Request;
        public string[] Parameters;

        private IGimliAntennaSlideMapper mGimliTagMapper;

        /// <summary>
        /// Used to encrypt or decrypt Tag data
        /// </summary>
        private IStrTagManipulator mStrTagManipulator;

        /// <summary>
        /// Validates the Gimli NFC slide tag and filter tags
        /// </summary>
        private ISliderIntegChecker mSlideIntegrityChecker;

        /// <summary>
        /// Converts filter tag data to string of Tag data
        /// </summary>
        private IStrTagDataConverter<FilterTagData> mFilterStrTagConverter;

        /// <summary>
        /// Converts Slide tag data to string of Tag data
        /// </summary>
        private IStrTagDataConverter<SliderTagData> mSlideStrTagConverter;

        private readonly INfcAccessor mNfcAccessor;
        private System.Timers.Timer slideLoadingTimer;

        /// <summary>
        /// Fires when Filter tag is read
        /// </summary>
		public event EventHandler<GimliFilterTagReadEventArgs> FilterPos;

        /// <summary>
        /// Fires when Slide tag is read
        /// </summary>
        public event EventHandler<GimliSlideTagReadEventArgs> SlidePos;


        /// <summary>
        /// The accessor's tag manipulator and FilterPosMngr are created only when null, so a later
        /// instance on the same accessor reuses the earlier ones. A FilterPosMngr created here is
        /// built from this instance's mapper, integrity checker and converters.
        /// </summary>
        internal TagPositioningResponseMngr(INfcAccessor gimliNfcAccessor, ICmdConnector mConnector, System.Timers.Timer timeoutTimer)
        {
            mNfcAccessor = gimliNfcAccessor;
            connector = mConnector;

            mGimliTagMapper = GimliAntennaSlideMapperFactory.GenerateGimliAntennaSlideMapper();
            if (mNfcAccessor.StrTagManipulator == null) mNfcAccessor.StrTagManipulator = StrTagManipulatorFactory.GenerateStrTagManip(null);
            mStrTagManipulator = mNfcAccessor.StrTagManipulator;
            mSlideIntegrityChecker = SliderIntegrityCheckerFactory.GenerateSliderIntegrityChecker();
            mFilterStrTagConverter = FilterStrTagConverterFactory.GenerateFilterStrTagConverter();
            mSlideStrTagConverter = SliderStrTagConverterFactory.GenerateSliderStrTagConverter();
            if (mNfcAccessor.FilterPosMngr == null)
            {
                mNfcAccessor.FilterPosMngr = FilterPosMngrExEm.Generate(
                    mStrTagManipulator,
                    mSlideIntegrityChecker,
                    mGimliTagMapper,
                    mFilterStrTagConverter,
                    mSlideStrTagConverter,
                    null);
            }
            FilterPos += FilterPosHandler;
            SlidePos += SlidePosHandler;
            // FiltersChangedHandler is static, so removing it before adding it leaves one
            // subscription on the shared manager however many instances are constructed.
            mNfcAccessor.FilterPosMngr.FiltersChanged -= FiltersChangedHandler;
            mNfcAccessor.FilterPosMngr.FiltersChanged += FiltersChangedHandler;

            // The timer belongs to the caller; this class only sets its interval and starts or
            // stops it.
            slideLoadingTimer = timeoutTimer;
        }

        public void SetRequest(InstrumentRequestEnum request)
        {
            Request = request;
        }

        public void SetParameters(string[] parameters)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// Parameters[0] names the slide, and for filter reads Parameters[1] is the filter
        /// position. int.Parse throws on non-numeric text, and a missing entry throws
        /// IndexOutOfRangeException. Any other request value returns false.
        /// </summary>
        public bool HandleResponse()
        {
            bool requestHandled = false;
            switch (Request)
            {
                case InstrumentRequestEnum.ReadFilterTagOnSlideLoading:
                    requestHandled = HandleFilterPositioning(GetInstrumentRequestSlide(Parameters[0]), int.Parse(Parameters[1]));
                    break;
                case InstrumentRequestEnum.ReadSlideTagOnSlideLoading:
                    requestHandled = HandleSlidePositioning(GetInstrumentRequestSlide(Parameters[0]));
                    break;
            }
            return requestHandled;
        }

        private InstrumentRequestSlide GetInstrumentRequestSlide(string slideStr)
        {
            // The comparison is exact and case-sensitive: only "A" selects A, and anything else,
            // including "a", selects B.
            return slideStr == "A" ? InstrumentRequestSlide.A : InstrumentRequestSlide.B;
        }

        /// <summary>
        /// Send failures are caught and logged, so the caller gets false instead of an exception.
        /// </summary>
        private bool Acknowledge(InstrumentRequestSlide slide, int filterPos)
        {
            bool sent = true;
            try
            {
                connector.Send(new InstrCmd("+", 0, 5), false);
            }
            catch (Exception)
            {
                sent = false;
                LoggerFactory.Logger.Error("Slide tag acknowledgement could not be sent.");
            }
            return sent;
        }

        private void OnFilterPos(InstrumentRequestSlide slide, int filter, string strTag)
        {
            // Each handler gets its own args instance, and with no subscribers nothing is raised.
            if (FilterPos != null)
            {
                // Raised asynchronously with BeginInvoke, so handlers run on a thread-pool thread;
                // each attached handler is invoked separately.
                foreach (EventHandler<GimliFilterTagReadEventArgs> handler in FilterPos.GetInvocationList())
                    handler.BeginInvoke(this, new GimliFilterTagReadEventArgs(slide, filter, strTag), a => { }, new object());
            }
        }

        private void OnSlidePos(InstrumentRequestSlide slide, string strTag)
        {
            if (SlidePos != null)
            {
                foreach (EventHandler<GimliSlideTagReadEventArgs> handler in SlidePos.GetInvocationList())
                    handler.BeginInvoke(this, new GimliSlideTagReadEventArgs(slide, strTag), a => { }, new object());
            }
        }

        /// <summary>
        /// If the tag read fails, the method returns false without acknowledging, arming the timer
        /// or raising FilterPos. On success it returns the acknowledgement result, and the timer is
        /// set to 5000 ms and started even if that send failed. filterPos is 1-based against
        /// GetFilter(): position 3 reads element 2.
        /// </summary>
        private bool HandleFilterPositioning(InstrumentRequestSlide slide, int filterPos)
        {
            bool requestHandled = false;
            var dsAntenna = mGimliTagMapper.MapReqSlideToSlide(slide);
            if (mNfcAccessor.FilterPosMngr.ReadFilterTag(dsAntenna, filterPos))
            {
                requestHandled = RespondOnSlideLoadPositioning(slide, filterPos);
                // If the application decides to do a move to transport position 'after a certain time' we need to have 
                // some kind of watchdog that cancels the move if movement is not succesful within a certain amount of time
                slideLoadingTimer.Interval = 5000;
                slideLoadingTimer.Start();
                OnFilterPos(slide, filterPos, mNfcAccessor.FilterPosMngr.GetFilter()[filterPos - 1].ToString());
            }

            return requestHandled;
        }

        /// <summary>
        /// A successful read acknowledges, stops the timer armed by filter reads and raises
        /// SlidePos. A failed read returns false and leaves the timer running.
        /// </summary>
        private bool HandleSlidePositioning(InstrumentRequestSlide slide)
        {
            bool requestHandled = false;
            var dsAntenna = mGimliTagMapper.MapReqSlideToSlide(slide);
            if (mNfcAccessor.FilterPosMngr.ReadSlideTag(dsAntenna))
            {
                requestHandled = RespondOnSlideLoadPositioning(slide, 7);
                slideLoadingTimer.Stop();
                OnSlidePos(slide, mNfcAccessor.FilterPosMngr.GetSlide().ToString());
            }
            return requestHandled;
        }

        private bool RespondOnSlideLoadPositioning(InstrumentRequestSlide slide, int filterPos)
        {
            // Blocks the handling thread for 300 ms before the acknowledgement goes out.
            Thread.Sleep(300);
            return Acknowledge(slide, filterPos);
        }

        private void FilterPosHandler(object source, GimliFilterTagReadEventArgs eventArgs)
        {

        }

        private void SlidePosHandler(object source, GimliSlideTagReadEventArgs eventArgs)
        {
        }

        private static void FiltersChangedHandler(object source, FiltersTagChangedEventArgs eventArgs)
        {

        }

    }
}
