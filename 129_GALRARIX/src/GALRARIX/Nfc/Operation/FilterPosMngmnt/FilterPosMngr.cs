using Apex.Remoting;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Nfc.Basic;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Operation.GimliAntennaSlideMapper;
using GALRARIX.Nfc.Common.TagConnecting;
using GALRARIX.Nfc.Basic.StrTagConverting;
using System;
using System.Diagnostics;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{

    /// <summary>
    /// basic class to manage with FR4 filters
    /// </summary>
    public abstract class FilterPosMngr : IFilterPosMngr
    {
        /// <summary>
        /// interface to read or write a filter tag
        /// via CommServer
        /// </summary>
        public IStrTagManipulator MStrTagManip;

        /// <summary>
        /// instance to check if last read filter
        /// value belongs to current slide
        /// </summary>
        public ISliderIntegChecker MIntegChecker;

        public IGimliAntennaSlideMapper MTagMapper;
        public IStrTagDataConverter<FilterTagData> MFilterStrTagConverter;
        public IStrTagDataConverter<SliderTagData> MSliderStrTagConverter;

        /// <summary>
        /// Six positions, indexed 0..5 here but addressed as filter numbers 1..6 by the copy
        /// helpers; every entry is created in the constructor so the copy helpers can write into it
        /// without null checks.
        /// </summary>
        public FilterTagData[] Filter = new FilterTagData[6];

        /// <summary>
        /// Filled field by field from the last successful slide read, so the instance handed out by
        /// GetSlide stays the same object.
        /// </summary>
        public SliderTagData Slide = new SliderTagData();

        public SliderTagData TouchSlide = new SliderTagData();

        protected const string RecognitionString = "Sangoma NFC";

        public bool IsSlideCheckActive { get; set; }

        public bool IsTouchSlideActive { get; set; }


// ReSharper disable once VirtualMemberCallInConstructor
        protected FilterPosMngr(IStrTagManipulator strTagManipulator, System.Action stopNfcTerminal)
        {
            // Must run before anything else so that MStrTagManip is never null for the later reads
            // and writes.
            InitStrTagManip(strTagManipulator, stopNfcTerminal);
            MIntegChecker = SliderIntegrityCheckerFactory.GenerateSliderIntegrityChecker();
            MTagMapper = GimliAntennaSlideMapperFactory.GenerateGimliAntennaSlideMapper();
            MFilterStrTagConverter = FilterStrTagConverterFactory.GenerateFilterStrTagConverter();
            MSliderStrTagConverter = SliderStrTagConverterFactory.GenerateSliderStrTagConverter();

            InitFilterTagDataAndEvents();
        }

        /// <summary>
        /// Only the mapper is injected here; the filter and slide converters come from their
        /// factories.
        /// </summary>
        protected FilterPosMngr(IStrTagManipulator strTagManipulator, IGimliAntennaSlideMapper tagMapper, System.Action stopNfcTerminal)
        {
            InitStrTagManip(strTagManipulator, stopNfcTerminal);
            MIntegChecker = SliderIntegrityCheckerFactory.GenerateSliderIntegrityChecker();
            MTagMapper = tagMapper;
            MFilterStrTagConverter = FilterStrTagConverterFactory.GenerateFilterStrTagConverter();
            MSliderStrTagConverter = SliderStrTagConverterFactory.GenerateSliderStrTagConverter();

            InitFilterTagDataAndEvents();
        }

        /// <summary>
        /// Like the constructor above, the converters come from their factories on this path.
        /// </summary>
        protected FilterPosMngr(IStrTagManipulator strTagManipulator, ISliderIntegChecker integChecker, IGimliAntennaSlideMapper tagMapper, System.Action stopNfcTerminal)
        {
            InitStrTagManip(strTagManipulator, stopNfcTerminal);
            MIntegChecker = integChecker;
            MTagMapper = tagMapper;
            MFilterStrTagConverter = FilterStrTagConverterFactory.GenerateFilterStrTagConverter();
            MSliderStrTagConverter = SliderStrTagConverterFactory.GenerateSliderStrTagConverter();

            InitFilterTagDataAndEvents();
        }

        protected FilterPosMngr(IStrTagManipulator strTagManipulator, 
                                ISliderIntegChecker integChecker, 
                                IGimliAntennaSlideMapper tagMapper, 
                                IStrTagDataConverter<FilterTagData> filterStrTagConverter,
                                IStrTagDataConverter<SliderTagData> sliderStrTagConverter, System.Action stopNfcTerminal)
        {
            InitStrTagManip(strTagManipulator, stopNfcTerminal);
            MIntegChecker = integChecker;
            MTagMapper = tagMapper;
            MFilterStrTagConverter = filterStrTagConverter;
            MSliderStrTagConverter = sliderStrTagConverter;

            InitFilterTagDataAndEvents();
        }

        private void InitStrTagManip(IStrTagManipulator strTagManipulator, System.Action stopNfcTerminal)
        {
            MStrTagManip = strTagManipulator;
            // A null manipulator is replaced by the factory default, so callers may pass null.
            if (MStrTagManip == null)
                MStrTagManip = StrTagManipulatorFactory.GenerateStrTagManip(null);
            // A null stop action leaves whatever stop action the manipulator already has.
            if (stopNfcTerminal != null)
                MStrTagManip.StopNfcTerminal = stopNfcTerminal;
        }

        /// <summary>
        /// Both handlers are subscribed here, so a slide read always runs the integrity check and a
        /// failed check rewrites the slide tag, unless a caller unsubscribes them.
        /// </summary>
        private void InitFilterTagDataAndEvents()
        {
            for (int n = 0; n < 6; n++)
                Filter[n] = new FilterTagData();

            SlideTagCheck += SlideTagCheckEventHandler;
            FiltersChanged += FiltersChangedEventHandler;
        }

        // uses for remoting the gimli instrument and the nfc terminal
        public static ICommServer DefaultCommServerConnection
        {
            get
            {
                bool created;
                var path = GetMultimodePath();
                // GetMultimodePath returns an empty string, so the config file is looked up
                // relative to the current directory.
                return ServerConfig.ConfigureAndConnectToServer(path + "templates\\Client.exe.config", out created);
            }
        }

        /// <summary>
        /// event for triggering when slide tag is read
        /// </summary>
        public event EventHandler<SlideTagCheckEventArgs> SlideTagCheck;
        /// <summary>
        ///  event for triggering when filter data have changed
        /// </summary>
        public event EventHandler<FiltersTagChangedEventArgs> FiltersChanged;
        /// <summary>
        /// event for triggering when filter data are read
        /// </summary>
        public event EventHandler<FilterTagsReadArgs> FilterTagsAreRead;

        /// <summary>
        /// retrieve filter tag data from association
        /// </summary>
        /// <returns></returns>
        public FilterTagData[] GetFilter()
        {
            return Filter;
        }
        
        /// <summary>
        /// retrieve slide tag data from association
        /// </summary>
        /// <returns></returns>
        public SliderTagData GetSlide()
        {
            return Slide;
        }

        /// <summary>
        /// trigger slide tag check by event SlideTagCheck
        /// </summary>
        public void OnSlideTagCheck(SlideAntenna slideAntenna)
        {
            // The event args carry references to the live Filter array and Slide, not copies.
            var e = new SlideTagCheckEventArgs(slideAntenna, Filter, Slide);
            SlideTagCheck?.Invoke(this, e);
        }

        /// <summary>
        /// trigger filter tags changed by event FiltersChanged
        /// </summary>
        /// <param name="slideAntenna"> (slide) info of changed filters </param>
        public void OnFiltersChanged(SlideAntenna slideAntenna, string slideStrTag)
        {
            FiltersChanged?.Invoke(this, new FiltersTagChangedEventArgs(slideAntenna, slideStrTag));
        }

        /// <summary>
        /// trigger read filter tags by event FilterTagsAreRead
        /// </summary>
        public void OnFilterTagsAreRead()
        {
            FilterTagsAreRead?.Invoke(this, new FilterTagsReadArgs(Filter));
        }

        private static string GetMultimodePath()
        {
            var applTemplates = "";
            return applTemplates;
        }


        /// <summary>
        /// event handler for 'SlideTagCheck'.
        /// correct filter's tag when gimli position isn't tag
        /// </summary>
        /// <param name="source"> publisher object</param>
        /// <param name="ev">    event data of publisher object</param>
        public void SlideTagCheckEventHandler(object source, SlideTagCheckEventArgs ev)
        {
            // Compares the slide tag's stored filter list against the filters read one by one
            // since the last slide read.
            MIntegChecker.Set(ev.Slide, ev.SlideTag, ev.FilterTag);
            if (!MIntegChecker.CheckIntegrity())
                OnFiltersChanged(ev.Slide, GetSliderTagData().ToEncodedString());
        }

        /// <summary>
        /// event handler for 'FiltersChanged'.
        /// correct filter's tag when gimli position isn't tag
        /// </summary>
        /// <param name="source"> publisher object</param>
        /// <param name="ev">    event data of publisher object</param>
        private void FiltersChangedEventHandler(object source, FiltersTagChangedEventArgs ev)
        {
            CorrectSlideTag(ev.Slide, ev.StrTag);
        }

        /// <summary>
        /// read one tag and check if it is filter tag. if this true
        /// the filter position will be set
        /// </summary>
        public bool ReadFilterTag(SlideAntenna slide, int filter)
        {
            LoggerFactory.Logger.Debug($"======= Reading slide {slide} filter {filter} ... =======");

            // An invalid slide clears that filter position so that stale data from an earlier
            // slide does not survive.
            if (slide == SlideAntenna.Touch)
            {
                CopyFilterTagData(new FilterTagData(), Filter, filter);
                return false;
            }

            // With a limit of 1 the loop body runs exactly once, so no retry happens.
            const int MAX_NFC_RETRY = 1;
            bool success;
            int retryCount = 0;

            // Filter 1 starts a slide check sequence; it is refused while the touch slide is
            // active, and then the position is not cleared.
            if (filter == 1)
            {
                if (IsTouchSlideActive) return false;
                IsSlideCheckActive = true;
            }

            FilterTagData readTag;
            do
            {
                success = TryReadFilterTag(MTagMapper.MapSlideToAntenna(slide), out readTag);
                retryCount++;
            } while ((readTag == null) && (success == false) && (retryCount < MAX_NFC_RETRY));

            if (readTag != null && success)
            {
                CopyFilterTagData(readTag, Filter, filter);
                return true;
            }

            // A failed read blanks the position; CopyFilterTagData still sets IsValid to true on
            // it.
            CopyFilterTagData(new FilterTagData(), Filter, filter);
            return false;
        }

        /// <summary>
        /// reads the slider tag and triggered an event if the slider tag is correct
        /// </summary>
        /// <param name="antenna">slide (1,2) or touch antenna(0)</param>
        /// <returns></returns>
        public bool ReadSlideTag(SlideAntenna antenna)
        {
            bool retValue;
            int retryCount = 0;

            // Subscribers see the filter positions as read before the slide tag is fetched.
            OnFilterTagsAreRead();
            SliderTagData tagData;
            do
            {
                retValue = TryReadSlideTag(MTagMapper.MapSlideToAntenna(antenna), out tagData);
                retryCount++;
            } while ((retryCount < 1) && (tagData != null));

            if (tagData != null && retValue)
            {
                // Slide is updated in place rather than replaced, so references handed out earlier
                // see the new values.
                CopySlideFiltersTagData(tagData);
                Slide.IsValid = true;

                if (antenna != SlideAntenna.Touch)
                    OnSlideTagCheck(antenna);
            }
            else
                Slide.IsValid = false;
            // Ends the check sequence started by reading filter 1, whether or not the slide read
            // succeeded.
            if (antenna != SlideAntenna.Touch)
                IsSlideCheckActive = false;

            return Slide.IsValid;
        }

        /// <summary>
        /// sets the filter tags to corect data if slide integrity check fails
        /// </summary>
        /// <param name="antenna"></param>
        /// <param name="strTag"></param>
        /// <returns> success of correction</returns>
        public bool CorrectSlideTag(SlideAntenna antenna, string strTag)
        {
            if (antenna == SlideAntenna.Touch)
                return false;
            // Erases the tag before writing; a failed write can leave the slide tag empty.
            bool retValue = TryWriteSlideTag(MTagMapper.MapSlideToAntenna(antenna), strTag);
            return retValue;
        }

        /// <summary>
        /// copy filter data to specified filter
        /// </summary>
        /// <param name="filterTagData"> other</param>
        /// <param name="targetFilter"> target filter tag</param>
        public static void CopyAllFilterTagData(FilterTagData[] filterTagData, FilterTagData[] targetFilter)
        {
            // filterTagData and targetFilter must each have at least 6 entries; the target number
            // is n + 1 because CopyFilterTagData takes a 1-based filter number.
            for (int n = 0; n < 6; n++)
                CopyFilterTagData(filterTagData[n], targetFilter, n + 1);
        }

        /// <summary>
        /// copy filter data to specified filter
        /// </summary>
        /// <param name="filterTagData"> other</param>
        /// <param name="targetFilter"> target filter tags</param>
        /// <param name="filterNo"> target filter number</param>
        private static void CopyFilterTagData(FilterTagData filterTagData, FilterTagData[] targetFilter, int filterNo)
        {
            // filterNo is 1-based (1..6); 0 or 7 throws IndexOutOfRangeException.
            targetFilter[filterNo - 1].FilterId = filterTagData.FilterId;
            targetFilter[filterNo - 1].Name = filterTagData.Name;
            targetFilter[filterNo - 1].Type = filterTagData.Type;
            targetFilter[filterNo - 1].MeasureType = filterTagData.MeasureType;
            for (int n = 0; n < 3; n++)
            {
                targetFilter[filterNo - 1].Band[n].CentralWavelengthOrTransition = filterTagData.Band[n].CentralWavelengthOrTransition;
                targetFilter[filterNo - 1].Band[n].Transmission = filterTagData.Band[n].Transmission;
                targetFilter[filterNo - 1].Band[n].Bandwidth = filterTagData.Band[n].Bandwidth;
            }
            targetFilter[filterNo - 1].Polarization = filterTagData.Polarization;
            // The target is marked valid unconditionally, including when the source is a blank
            // FilterTagData.
            targetFilter[filterNo - 1].IsValid = true;
        }

        /// <summary>
        /// copy slider data to this association
        /// </summary>
        /// <param name="slideTagData"> other</param>
        void CopySlideFiltersTagData(SliderTagData slideTagData)
        {
            Slide.Id = slideTagData.Id;
            Slide.No = slideTagData.No;
            Slide.Name = slideTagData.Name;
            Slide.Protection = slideTagData.Protection;
            Slide.Type = slideTagData.Type;
            Slide.IsStandard = slideTagData.IsStandard;
            for (int n = 0; n < 6; n++)
                CopyFilterTagData(slideTagData.Filter[n], Slide.Filter, n + 1);
        }

        /// <summary>
        /// tries to read a filter tag via CommServer.
        /// </summary>
        /// <param name="tagData">the filter tag data</param>
        /// <returns>true if reading was successfull, otherwise false</returns>
        public bool TryReadFilterTag(NfcAntenna antenna, out FilterTagData tagData)
        {
            bool returnValue = false;
            tagData = null;

            NfcResponseStatus status;
            string errorInfo;

            string strTag = MStrTagManip.ReadTagData(antenna, out status, out errorInfo);
            switch (status)
            {
                case NfcResponseStatus.Ok:
                    tagData = MFilterStrTagConverter.FromString(strTag);
                    returnValue = true;
                    break;
                // A cleared tag counts as a successful read of an empty filter, so that position
                // is overwritten with defaults rather than left unchanged.
                case NfcResponseStatus.Pe:
                    tagData = new FilterTagData();
                    returnValue = true;
                    break;
            }
            // Any status other than OK or cleared yields false and a null tag; unlike the other
            // read methods, no status throws here.
            Trace.WriteLine($"======= >>>  TryReadFilterTag() success: {returnValue} tag string: {strTag} status: {status} <<< =======");
            LoggerFactory.Logger.Debug($"======= >>>  TryReadFilterTag() success: {returnValue} tag string: {strTag} status: {status} <<< =======");
            return returnValue;
        }

        /// <summary>
        /// tries to read a string tag via CommServer.
        /// </summary>
        /// <param name="strTag">the string tag</param>
        /// <returns>true if reading was successfull, otherwise false</returns>
        public bool TryReadTag(NfcAntenna antenna, out string strTag)
        {
            NfcResponseStatus status;
            string errorInfo;

            bool ret = false;
            strTag = MStrTagManip.ReadTagData(antenna, out status, out errorInfo);
            switch (status)
            {
                case NfcResponseStatus.Ok:
                    ret = true;
                    break;
                case NfcResponseStatus.Ip:
                case NfcResponseStatus.Nt:
                case NfcResponseStatus.Bu:
                case NfcResponseStatus.Pe:
                    break;
                // A status outside the known set throws instead of being treated as a failed read.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return ret;
        }

        /// <summary>
        /// tries to read a slide tag via CommServer.
        /// </summary>
        /// <param name="tagData">the slide tag data</param>
        /// <returns>true if reading was successfull, otherwise false</returns>
        public bool TryReadSlideTag(NfcAntenna antenna, out SliderTagData tagData)
        {
            NfcResponseStatus status;
            string errorInfo;

            bool ret = false;
            tagData = null;
            string strTag = MStrTagManip.ReadTagData(antenna, out status, out errorInfo);
            switch (status)
            {
                case NfcResponseStatus.Ok:
                    tagData = MSliderStrTagConverter.FromString(strTag);
                    ret = true;
                    break;
                // A cleared slide tag reads as an empty slide and still counts as success, so the
                // integrity check then runs against an empty filter list.
                case NfcResponseStatus.Pe:
                    tagData = new SliderTagData();
                    ret = true;
                    break;
                case NfcResponseStatus.Ip:
                case NfcResponseStatus.Nt:
                case NfcResponseStatus.Bu:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return ret;
        }

        /// <summary>
        /// get association containing the data of all filter of a slider
        /// </summary>
        /// <returns></returns>
        SliderTagData GetSliderTagData()
        {
            SliderTagData value = new SliderTagData();
            for (int n = 0; n < 6; n++)
                CopyFilterTagData(Filter[n], value.Filter, n + 1);
            value.IsValid = true;
            // A blank slide name keeps the default name of the new SliderTagData.
            if (!string.IsNullOrWhiteSpace(Slide.Name))
                value.Name = Slide.Name;
            return value;
        }

        /// <summary>
        /// erases the tag at the given antenna and
        /// tries to write a string tag to it
        /// </summary>
        /// <param name="antenna">the destination antenna</param>
        /// <param name="strTag">the tag to be written</param>
        /// <returns></returns>
        public bool TryWriteSlideTag(NfcAntenna antenna, string strTag)
        {
            bool retValue = true;
            NfcResponseStatus status;
            // Writing is attempted only after a successful erase; either step failing returns
            // false.
            MStrTagManip.EraseTagData(antenna, out status);
            if (NfcResponseStatus.Ok == status)
            {
                MStrTagManip.WriteTagData(antenna, strTag, out status);
                if (NfcResponseStatus.Ok != status)
                    retValue = false;
            }
            else
                retValue = false;
            if (!retValue)
                Trace.WriteLine($"WriteSlideTag() for antenna {Enum.GetName(typeof(NfcAntenna), antenna)} failed");
            return retValue;
        }

        /// <summary>
        /// Not called by the base class; reads and writes go through MTagMapper instead.
        /// </summary>
        protected abstract NfcAntenna MapAntennaFromNfcSlide(SlideAntenna slide);
    }
}
