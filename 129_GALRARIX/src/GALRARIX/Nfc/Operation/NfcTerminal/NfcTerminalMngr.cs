/*
 * Polls antenna A for NFC tags on a background worker and turns each newly seen tag into events. A
 * poll runs ReadTagAndNotifyOnSucces, then ReadTagData, then ActOnTagType, then one ActOn method
 * per tag kind, then a RespondOn method and finally an On…Read method. The On…Read method raises
 * the general TagRead event and then the kind-specific one. mOldTag is shared by these steps and
 * holds the last announced tag, so a tag left on the reader is reported once; it is cleared
 * whenever a poll returns no tag data.
 */
using System;
using System.Linq;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Nfc.Basic.StrTagConverting;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Common.TagConnecting;

namespace GALRARIX.Nfc.Operation.NfcTerminal
{
    public class NfcTerminalMngr : INfcTerminalMngr
    {
        public event EventHandler<TagReadEventArgs> TagRead;
        public event EventHandler<FilterTagReadEventArgs> FilterTagRead;
        public event EventHandler<SlideTagReadEventArgs> SlideTagRead;
        public event EventHandler<LinkTagReadEventArgs> LinkTagRead;
        public event EventHandler<PhoneTagReadEventArgs> PhoneTagRead;
        public event EventHandler<ProtocolTagReadEventArgs> ProtocolTagRead;
        public event EventHandler<CardTagReadEventArgs> CardTagRead;
        public event EventHandler<UnknownTagReadEventArgs> UnknownTagRead;

        private readonly ISoftwareLog mLogger;
        /// <summary>
        /// Worker that calls ReadTagAndNotifyOnSucces. Start, Stop and IsNfcPollingRunning all
        /// delegate to it.
        /// </summary>
        private readonly BackgroundWorker mWorker;
        /// <summary>
        /// Returned after a poll that found nothing new; the short Generate overload sets it to
        /// 1000.
        /// </summary>
        private readonly int mReadingTime;
        /// <summary>
        /// Returned after a poll that announced a new tag; the short Generate overload sets it to
        /// 3000.
        /// </summary>
        private readonly int mPausingTime;

        public IStrTagManipulator MStrTagManip;
        /// <summary>
        /// Last announced tag, compared by kind and key to suppress repeats.
        /// </summary>
        private TagData mOldTag;

        /// <summary>
        /// When isTouchNfcReadingToBeOn is true, polling is started inside the constructor, before
        /// the caller can have attached any handler.
        /// </summary>
        public NfcTerminalMngr(IStrTagManipulator strTagManipulator, bool isTouchNfcReadingToBeOn, int readingTime, int pausingTime)
        {
            mLogger = LoggerFactory.Logger;

            // The worker is created first because the fallback manipulator below needs
            // mWorker.Stop as its stop action.
            mWorker = new BackgroundWorker(ReadTagAndNotifyOnSucces, 1000, true, mLogger);

            MStrTagManip = strTagManipulator;
            mReadingTime = readingTime;
            mPausingTime = pausingTime;
            
            // When no manipulator is supplied, one is built whose stop action halts this
            // instance's own worker.
            if (MStrTagManip == null)
            {
                MStrTagManip = StrTagManipulatorFactory.GenerateStrTagManip(mWorker.Stop);
            }

            if (isTouchNfcReadingToBeOn)
            {
                Start();
            }
        }

        /// <summary>
        /// Reports the worker's running state, not whether a tag is present.
        /// </summary>
        public bool IsNfcPollingRunning => mWorker.WorkingRunning;

        public static INfcTerminalMngr Generate(IStrTagManipulator strTagManipulator, bool isTouchTagReadingTimerOn)
        {
            return new NfcTerminalMngr(strTagManipulator, isTouchTagReadingTimerOn, 1000, 3000);
        }

        public static INfcTerminalMngr Generate(IStrTagManipulator strTagManipulator, bool isTouchTagReadingTimerOn, int readingTime, int pausingTime)
        {
            return new NfcTerminalMngr(strTagManipulator, isTouchTagReadingTimerOn, readingTime, pausingTime);
        }

        public void Start()
        {
            mWorker.Start();
        }

        public void Stop()
        {
            mWorker.Stop();
        }

        /// <summary>
        /// Gives the worker mReadingTime when the poll announced nothing and mPausingTime when it
        /// announced a new tag. With the short Generate overload these are 1000 and 3000.
        /// </summary>
        public int ReadTagAndNotifyOnSucces()
        {

            if(!ReadTagData())
            {
                return mReadingTime;
            }
            
            return mPausingTime;
        }

        private bool ReadTagData()
        {
            bool foundNewTag = false;
            
            // Only antenna A is read. The status and the full tag string come back as out values
            // alongside the uid.
            string uid =
                MStrTagManip.ReadTagData(NfcAntenna.A, out var status, out var fullStrTag);

            // An empty read forgets the last tag, so a tag that is removed and later put back is
            // reported again as new.
            if (string.IsNullOrWhiteSpace(fullStrTag))
            {
                mOldTag = null;

                return foundNewTag;
            }
            
            if ((string.IsNullOrWhiteSpace(uid) || uid.Contains("-")) && string.IsNullOrWhiteSpace(fullStrTag))
            {
                mOldTag = null;

                return foundNewTag;
            }

            // Only an Ok status is decoded. The other listed statuses keep mOldTag and report
            // nothing new, and an unlisted status throws.
            switch (status)
            {
                case NfcResponseStatus.Ok:
                    // The converter picks the concrete TagData subtype from the uid and the tag
                    // string, and ActOnTagType dispatches on that subtype.
                    TagData tag = StrTagDataConverterFactory.ConvertStrTagData(uid, fullStrTag);
                    
                    foundNewTag = ActOnTagType(tag, fullStrTag);
                    break;
                case NfcResponseStatus.Ip:

                    break;
                case NfcResponseStatus.Nt:

                    break;
                case NfcResponseStatus.Pe:

                    break;
                case NfcResponseStatus.Bu:

                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return foundNewTag;
        }

        /// <summary>
        /// TagRead is raised before FilterTagRead. A handler exception in either is not caught here
        /// and leaves ReadTagData.
        /// </summary>
        private void OnFilterTagRead(FilterTagData filterTag)
        {
            TagRead?.Invoke(this, new TagReadEventArgs(filterTag, TagType.Filter, filterTag.ToReadableString(), filterTag.Uid, false));
            FilterTagRead?.Invoke(this, new FilterTagReadEventArgs(filterTag));
        }

        private void OnSlideTagRead(SliderTagData slideTag)
        {
            TagRead?.Invoke(this, new TagReadEventArgs(slideTag, TagType.Slide, slideTag.ToReadableString(), slideTag.Uid, false));
            SlideTagRead?.Invoke(this, new SlideTagReadEventArgs(slideTag));
        }

        /// <summary>
        /// For link and phone tags the TagRead event carries no tag object, only the text and the
        /// uid.
        /// </summary>
        private void OnLinkTagRead(string link, string uid)
        {
            TagRead?.Invoke(this, new TagReadEventArgs(null, TagType.Link, link, uid, false));
            LinkTagRead?.Invoke(this, new LinkTagReadEventArgs(link, uid));
        }

        private void OnPhoneTagRead(string phone, string uid)
        {
            TagRead?.Invoke(this, new TagReadEventArgs(null, TagType.Phone, phone, uid, false));
            PhoneTagRead?.Invoke(this, new PhoneTagReadEventArgs(phone, uid));
        }

        private void OnCardTagRead(CardTagData card)
        {
            TagRead?.Invoke(this, new TagReadEventArgs(card, TagType.Card, card.ToReadableString(card), card.Uid, false));
            CardTagRead?.Invoke(this, new CardTagReadEventArgs(card));
        }

        /// <summary>
        /// Unlike the other On methods, this one catches and logs exceptions thrown by handlers.
        /// </summary>
        private void OnUnknownTagRead(UnknownTagData unknownTag)
        {
            mLogger.Info($"NFC - OnUnknownTagRead: Entering. Uid: {unknownTag.Uid}, StrTag: {unknownTag.StrTag}");
            try
            {
                // A blank Uid returns before either event is raised and also skips the closing log
                // line. mOldTag has already been set by RespondOnUnknownTag, so the poll still
                // counts as a new tag.
                if (string.IsNullOrWhiteSpace(unknownTag.Uid))
                {
                    return;
                }

                TagRead?.Invoke(this, new TagReadEventArgs(unknownTag, TagType.Unknown, unknownTag.ToReadableString(unknownTag), unknownTag.Uid, false));
                UnknownTagRead?.Invoke(this, new UnknownTagReadEventArgs(unknownTag.Uid, unknownTag.StrTag));
            }
            catch (Exception e)
            {
                mLogger.Error($"NFC - OnUnknownTagRead(): Exception ... {e.Message} - {e.InnerException?.Message}");
            }

            mLogger.Info($"NFC - OnUnknownTagRead: AnyTagRead?.Invoke done for Uid: {unknownTag.Uid}, StrTag: {unknownTag.StrTag}");
        }

        /// <summary>
        /// Dispatches on the runtime type of tag. Anything outside the five named kinds, including
        /// null, goes to ActOnUnknownTag, which returns false unless the tag is an UnknownTagData.
        /// </summary>
        public bool ActOnTagType(TagData tag, string strTag)
        {
            bool newTagFound;
            if (tag is LinkTagData)
            {
                newTagFound = ActOnLinkTag(tag);
            }
            else if (tag is CardTagData)
            {
                newTagFound = ActOnCardTag(tag);
            }
            else if (tag is PhoneTagData)
            {
                newTagFound = ActOnPhoneTag(tag);
            }
            else if (tag is SliderTagData)
            {
                newTagFound = ActOnSlideTag(tag);
            }
            else if (tag is FilterTagData)
            {
                newTagFound = ActOnFilterTag(tag);
            }
            else
            {
                newTagFound = ActOnUnknownTag(tag);
            }

            return newTagFound;
        }

        /// <summary>
        /// Announces the filter when the previous tag was not a filter or had a different FilterId.
        /// For example, FilterId 4 read twice gives one event and then false, while 4 followed by 7
        /// gives two events.
        /// </summary>
        private bool ActOnFilterTag(TagData tag)
        {
            bool newTagFound = false;
            FilterTagData filterTag = tag as FilterTagData;
            if (filterTag == null)
            {
                return false;
            }

            if (mOldTag is FilterTagData)
            {
                FilterTagData oldFilterTag = mOldTag as FilterTagData;
                if (filterTag != null && filterTag.FilterId != oldFilterTag.FilterId)
                {
                    RespondOnFilterTag(tag, filterTag);
                    newTagFound = true;
                }
            }
            else
            {
                RespondOnFilterTag(tag, filterTag);
                newTagFound = true;
            }

            return newTagFound;
        }

        /// <summary>
        /// Same rule as for filters, keyed on Id. A slide tag read after a filter tag is always
        /// announced because the kinds differ.
        /// </summary>
        private bool ActOnSlideTag(TagData tag)
        {
            bool newTagFound = false;
            SliderTagData slideTag = tag as SliderTagData;
            if (slideTag == null)
            {
                return false;
            }
            

            if (mOldTag is SliderTagData)
            {
                SliderTagData oldSlideTag = mOldTag as SliderTagData;
                if (slideTag != null && oldSlideTag.Id != slideTag.Id)
                {
                    RespondOnSlideTag(tag, slideTag);
                    newTagFound = true;
                }
            }
            else
            {
                RespondOnSlideTag(tag, slideTag);
                newTagFound = true;
            }

            return newTagFound;
        }

        /// <summary>
        /// Same rule, keyed on the Phone string, so two tags holding the same number count as one.
        /// </summary>
        private bool ActOnPhoneTag(TagData tag)
        {
            bool newTagFound = false;
            PhoneTagData phoneTag = tag as PhoneTagData;
            if (phoneTag == null)
            {
                return false;
            }

            if (mOldTag is PhoneTagData)
            {
                PhoneTagData oldPhoneTag = mOldTag as PhoneTagData;
                if (phoneTag != null && oldPhoneTag.Phone != phoneTag.Phone)
                {
                    RespondOnPhoneTag(tag, phoneTag);
                    newTagFound = true;
                }
            }
            else
            {
                RespondOnPhoneTag(tag, phoneTag);
                newTagFound = true;
            }

            return newTagFound;
        }

        /// <summary>
        /// Same rule, keyed on Name, so two cards sharing a name are treated as the same card.
        /// </summary>
        private bool ActOnCardTag(TagData tag)
        {
            bool newTagFound = false;
            CardTagData cardTag = tag as CardTagData;
            if (cardTag == null)
            {
                return false;
            }
            
            if (mOldTag is CardTagData)
            {
                CardTagData oldCardTag = mOldTag as CardTagData;
                if (cardTag != null && oldCardTag.Name != cardTag.Name)
                {
                    RespondOnCardTag(tag, cardTag);
                    newTagFound = true;
                }
            }
            else
            {
                RespondOnCardTag(tag, cardTag);
                newTagFound = true;
            }

            return newTagFound;
        }

        /// <summary>
        /// Same rule, keyed on the Link string.
        /// </summary>
        private bool ActOnLinkTag(TagData tag)
        {
            bool newTagFound = false;
            LinkTagData linkTag = tag as LinkTagData;
            if (linkTag == null)
            {
                return false;
            }

            if (mOldTag is LinkTagData)
            {
                LinkTagData oldLinkTag = mOldTag as LinkTagData;
                if (linkTag != null && oldLinkTag.Link != linkTag.Link)
                {
                    RespondOnLinkTag(tag, linkTag);
                    newTagFound = true;
                }
            }
            else
            {
                RespondOnLinkTag(tag, linkTag);
                newTagFound = true;
            }

            return newTagFound;
        }

        /// <summary>
        /// Same rule, keyed on Uid.
        /// </summary>
        private bool ActOnUnknownTag(TagData tag)
        {
            bool newTagFound = false;
            UnknownTagData unknownTag = tag as UnknownTagData;
            if (unknownTag == null)
            {
                return false;
            }

            if (mOldTag is UnknownTagData)
            {
                UnknownTagData oldUnknownTag = mOldTag as UnknownTagData;
                if (unknownTag != null && oldUnknownTag.Uid != unknownTag.Uid)
                {
                    RespondOnUnknownTag(tag, unknownTag);
                    newTagFound = true;
                }
            }
            else
            {
                RespondOnUnknownTag(tag, unknownTag);
                newTagFound = true;
            }

            return newTagFound;
        }

        /// <summary>
        /// mOldTag is set before any event is raised, so a repeat stays suppressed even if
        /// OnUnknownTagRead returns early or a handler throws.
        /// </summary>
        private void RespondOnUnknownTag(TagData tag, UnknownTagData unknownTag)
        {
            mLogger.Info($"RespondOnAnyTag(): Entering, anyTag.Uid: {unknownTag.Uid}");
            mOldTag = tag;
            OnUnknownTagRead(unknownTag);
        }

        /// <summary>
        /// Recording the tag before raising events means a handler exception cannot cause the same
        /// filter to be announced again on the next poll.
        /// </summary>
        private void RespondOnFilterTag(TagData tag, FilterTagData filterTag)
        {
            mOldTag = tag;
            OnFilterTagRead(filterTag);
        }

        private void RespondOnSlideTag(TagData tag, SliderTagData slideTag)
        {
            mOldTag = tag;
            OnSlideTagRead(slideTag);

        }

        private void RespondOnPhoneTag(TagData tag, PhoneTagData phoneTag)
        {
            mOldTag = tag;
            OnPhoneTagRead(phoneTag.Phone, phoneTag.Uid);
        }
        private void RespondOnCardTag(TagData tag, CardTagData cardTag)
        {
            mOldTag = tag;
            OnCardTagRead(cardTag);
        }
        private void RespondOnLinkTag(TagData tag, LinkTagData linkTag)
        {
            mOldTag = tag;
            OnLinkTagRead(linkTag.Link, linkTag.Uid);
        }
    }
}
