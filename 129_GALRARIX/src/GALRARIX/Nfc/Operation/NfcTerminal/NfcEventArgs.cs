using System;
using System.Text;
using GALRARIX.Nfc.Basic.StrTagConverting;


namespace GALRARIX.Nfc.Operation.NfcTerminal
{
    public class NfcEventArgs : EventArgs
    {
        public NfcEventArgs(string uid, string strTag)
        {
            StrTag = strTag;
            Uid    = uid;
            ComposeGuid();
        }

        public string StrTag { get; }
        public string Uid    { get; }

        public Guid   ChipGuid { get; private set; }

        #region Private operations
        /// <summary>
        /// Left-pads the UID with zeros to 32 hex digits to build a Guid. For example,
        /// "04A1B2C3D4E5F6" (14 chars) becomes 18 zeros followed by the UID. A UID that is not hex,
        /// or longer than 32 characters, makes the Guid constructor throw.
        /// </summary>
        private void ComposeGuid()
        {
            StringBuilder numStr = new StringBuilder();
            int currNumStrLen = Uid == null ? 0 : Uid.Length;
            
            for (int i = 0; i < 32 - currNumStrLen; ++i)
            { 
                numStr.Append('0');
            }
            ChipGuid = new Guid(numStr + Uid);
        }

        #endregion
    }

    #region class NoTagDetectedEventArgs
    /// <summary>
    /// Class to be raised as event when no tag is found
    /// </summary>
    public  class NoTagDetectedEventArgs : EventArgs
    {
        public NoTagDetectedEventArgs() {}
    }
    #endregion
    
    #region All event args
    /// <summary>
    /// Class to be raised as event when a tag is read.
    /// </summary>
    public class TagReadEventArgs : NfcEventArgs
    {
        public TagType TagType;
        public TagData TagData;

        /// <summary>
        /// Raise a values in event class
        /// </summary>
        public TagReadEventArgs(TagData tagData, TagType tagType, string tag, string uid, bool isAfterWrite) : base(uid, tag)
        {
            TagData = tagData;
            TagType = tagType;
            IsAfterWrite = isAfterWrite;
        }

        public bool IsAfterWrite;
    }

    /// <summary>
    /// Class to be raised as event when a filter tag is read.
    /// </summary>
    public class FilterTagReadEventArgs : NfcEventArgs
    {
        /// <summary>
        /// Takes the UID from the tag data, so filter must not be null. StrTag is left empty.
        /// </summary>
        public FilterTagReadEventArgs(FilterTagData filter) : base(filter.Uid, string.Empty)
        {            
            FilterData     = filter;
        }

        public FilterTagData FilterData    { get; set; }
    }

    /// <summary>
    /// Class to be raised as event when a slide tag is read.
    /// </summary>
    public class SlideTagReadEventArgs : NfcEventArgs
    {
        public SlideTagReadEventArgs(SliderTagData slide) : base(slide.Uid, string.Empty)
        {            
            SlideData = slide;
        }        

        public SliderTagData SlideData    { get; set; }
    }

    /// <summary>
    /// Class to be raised as event when a link tag is read.
    /// </summary>
    public class LinkTagReadEventArgs : NfcEventArgs
    {
        public LinkTagReadEventArgs(string link, string uid) : base(uid, string.Empty)
        {            
            LinkData    = link;
        }

        public string LinkData    { get; set; }
    }

    /// <summary>
    /// Class to be raised as event when a phone tag is read.
    /// </summary>
    public class PhoneTagReadEventArgs : NfcEventArgs
    {
        public PhoneTagReadEventArgs(string phone, string uid) : base(uid, string.Empty)
        {            
            PhoneData   = phone;
        }

        public string PhoneData { get; set; }
    }

    /// <summary>
    /// Class to be raised as event when a protocol tag is read.
    /// </summary>
    public class ProtocolTagReadEventArgs : NfcEventArgs
    {
        /// <summary>
        /// An empty UID becomes an all-zero ChipGuid.
        /// </summary>
        public ProtocolTagReadEventArgs(Guid guid) : base(string.Empty, string.Empty)
        {
            GuidData = guid;
        }

        public ProtocolTagReadEventArgs(Guid guid, string uid, string strTag) : base(uid, strTag)
        {
            GuidData = guid;
        }

        public Guid GuidData    { get; set; }
    }


    /// <summary>
    /// Class to be raised as event when a card tag is read.
    /// </summary>
    public class CardTagReadEventArgs : NfcEventArgs
    {
        public CardTagReadEventArgs(CardTagData cardData) : base(cardData.Uid, string.Empty)
        {
            CardData = cardData;
        }

        public CardTagData CardData    { get; set; }
    }
    #endregion

    #region class UnknownTagReadEventArgs
    /// <summary>
    /// Class to be raised as event when a tag is read.
    /// </summary>
    public class UnknownTagReadEventArgs : NfcEventArgs
    {
        public UnknownTagReadEventArgs(string uid, string strTag) : base(uid, strTag)
        {
            
        }
    }
    #endregion
}
