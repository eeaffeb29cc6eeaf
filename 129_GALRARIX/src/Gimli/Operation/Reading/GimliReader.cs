/*
 * Bridges the instrument's position requests to NFC tag reads. Init subscribes to the connector's
 * FilterPos and SlidePos events. For each event, the requested slide is mapped to an antenna and
 * the filter-position manager reads the tag. On success the reader acknowledges the instrument and
 * raises its own event with the tag as readable text; on failure it throws. The parameterless
 * constructor builds every collaborator from factories, while the other constructor takes them
 * ready-made.
 */
namespace Gimli.Operation.Reading
{
    using System;

    using Gimli.Instrument;
    using GALRARIX.Nfc.Basic;
    using GALRARIX.Nfc.Common.StrTagManipulation;
    using GALRARIX.Nfc.Operation;
    using GALRARIX.Nfc.Operation.FilterPosMngmnt;
    using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;

    using GALRARIX.Nfc.Operation.NfcTerminal;


    public class GimliReader : IGimliReader
    {
        /// <summary>
        /// Public fields that can be replaced after construction, but Init subscribed only to the
        /// connector present at that time.
        /// </summary>
        public INfcTerminalMngr      NfcTerminalMngr;
        public IFilterPosMngr        FilterPosMngr;
        public IInstrumentConnector  InstrConnector;
        public IStrTagManipulator    StrTagManipulator;
        public IGimliAntennaSlideMapper GimliTagMapper;

        public event EventHandler<GimliFilterTagReadEventArgs> FilterPos;
        public event EventHandler<GimliSlideTagReadEventArgs>  SlidePos;

        public static IGimliReader Generate()
        {
            return new GimliReader();
        }
        
        
        public static IGimliReader Generate(INfcTerminalMngr nfcTerminalMngr, IFilterPosMngr filterPosMngr,
            IInstrumentConnector instrConnector, IStrTagManipulator strTagManipulator, IGimliAntennaSlideMapper tagMapper)
        {
            return new GimliReader(nfcTerminalMngr, filterPosMngr, instrConnector, strTagManipulator, tagMapper);
        }

        public GimliReader()
        {
            GimliTagMapper    = GimliAntennaSlideMapperFactory.GenerateGimliAntennaSlideMapper();
            // Uses the factory's default comm server, and the connector connects as soon as it is
            // built.
            InstrConnector    = InstrumentConnectorFactory.GenerateDefaultInstrumentConnector();
            // Built before the terminal manager and filter-position manager, since both take it.
            StrTagManipulator = StrTagManipulatorFactory.GenerateStrTagManip(null);
            NfcTerminalMngr   = NfcTerminalMngrFactory.GenerateNfcTerminalMngr(StrTagManipulator);
            // The terminal manager's Stop is passed as a delegate, so the terminal manager must
            // already exist.
            FilterPosMngr     = FilterPosMngrExEm.Generate(StrTagManipulator, GimliTagMapper, NfcTerminalMngr.Stop);

            // Subscribes last, once every collaborator exists.
            Init();
        }

        public GimliReader(INfcTerminalMngr nfcTerminalMngr, IFilterPosMngr filterPosMngr, IInstrumentConnector instrConnector, IStrTagManipulator strTagManipulator, IGimliAntennaSlideMapper tagMapper)
        {
            NfcTerminalMngr   = nfcTerminalMngr;
            FilterPosMngr     = filterPosMngr;
            InstrConnector    = instrConnector;
            StrTagManipulator = strTagManipulator;
            GimliTagMapper    = tagMapper;

            Init();
        }

        private void Init()
        {
            InstrConnector.FilterPos += FilterPosEventHandler;
            InstrConnector.SlidePos  += SlidePosEventHandler;
        }


        #region On filter/slide pose

        private void OnFilterPos(InstrumentRequestSlide slide, int filter, string strTag)
        {
            // Raised through BeginInvoke as in the connector, so handlers run on the thread pool.
            FilterPos?.BeginInvoke(this, new GimliFilterTagReadEventArgs(slide, filter, strTag),
                ar =>
                {
                    return;
                }, new Object());
        }

        private void OnSlidePos(InstrumentRequestSlide slide, string strTag)
        {
            SlidePos?.BeginInvoke(this, new GimliSlideTagReadEventArgs(slide, strTag),
                ar =>
                {
                    return;
                }, new Object());
        }

        public void FilterPosEventHandler(Object source, FilterTagEventArgs ev)
        {
            // The manager works with antennas, so the request slide is mapped first.
            SlideAntenna currSlide = GimliTagMapper.MapReqSlideToSlide(ev.Slide);

            if (FilterPosMngr.ReadFilterTag(currSlide, ev.Filter))
            {
                // The instrument is acknowledged only after a successful read, before the reader's
                // own event is raised.
                InstrConnector.Acknowledge();
                // Filter numbers start at 1 and the list at 0, so filter 3 reads element 2.
                OnFilterPos(ev.Slide, ev.Filter, FilterPosMngr.GetFilter()[ev.Filter-1].ToReadableString());
                System.Diagnostics.Trace.WriteLine($@"ReadFilterTag() successful!");
            }
            else
            {
                string errNotification = $@"ReadFilterTag() failed!";
                System.Diagnostics.Trace.WriteLine(errNotification);
                // No acknowledgement is sent on failure, and since the connector calls this
                // handler through BeginInvoke, the exception ends that asynchronous call.
                throw new Exception(errNotification);
            }

        }


        public void SlidePosEventHandler(Object source, SlideTagEventArgs ev)
        {
            SlideAntenna currSlide = GimliTagMapper.MapReqSlideToSlide(ev.Slide);

            // ReadSlideTag takes only the antenna; the slide result comes from GetSlide
            // afterwards.
            if (FilterPosMngr.ReadSlideTag(currSlide))
            {
                InstrConnector.Acknowledge();
                OnSlidePos(ev.Slide, FilterPosMngr.GetSlide().ToReadableString());
                System.Diagnostics.Trace.WriteLine($@"ReadSlideTag() successful!");
            }
            else
            {
                string errNotification = $@"ReadSlideTag() failed!";
                System.Diagnostics.Trace.WriteLine(errNotification);
                throw new Exception(errNotification);
            }
        }

        #endregion

    }
}
