using System;
using System.Collections.ObjectModel;
using System.Globalization;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
// using ReaderWriter; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;
using System.Xml.Linq;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Maxline Time Resovled Settings Class
    /// </summary>
    public class MaxlineTimeResolvedSettings : IDisplayableSetting, ISettingsCompatibility
    {
        #region Private Fields

        protected const int ConstDefaultStart = 50;
        protected const int ConstDefaultEnd = 850;

        /// <summary>
        /// Upper bound for the start. It is also the sixth entry of the end list, so the end can
        /// equal the latest start.
        /// </summary>
        private int mTimeStartTo = 1250;
        private int mTimeEndFrom = 250;

        private int mTimeEndTo = 1450;
        private ObservableCollection<int> mTimeStartList;
        private ObservableCollection<int> mTimeEndList;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets the Time Valid Value Integration Start From
        /// </summary>
        public int TimeStartFrom
        {
            get { return mTimeStartFrom; }
        }
        /// <summary>
        /// Never assigned, so the lowest allowed start is 0.
        /// </summary>
        private int mTimeStartFrom;

        /// <summary>
        /// Gets the Time Valid Value Integration Start To
        /// </summary>
        public int TimeStartTo
        {
            get { return mTimeStartTo; }
        }

        /// <summary>
        /// Gets the Time Valid Value Integration End From
        /// </summary>
        public int TimeEndFrom
        {
            get { return mTimeEndFrom; }
        }

        /// <summary>
        /// Gets the Time Valid Value Integration End To
        /// </summary>
        public int TimeEndTo
        {
            get { return mTimeEndTo; }
        }


        /// <summary>
        /// Gets or sets the Time Integration Start In micro seconds
        /// </summary>
        public int TimeStart
        {
            get { return mTimeStart; }
            set { mTimeStart = value; }
        }

        private int mTimeStart;

        /// <summary>
        /// Gets or sets the Time Integration End In micro seconds
        /// </summary>
        public int TimeEnd
        {
            get { return mTimeEnd; }
            set { mTimeEnd = value; }
        }

        public ObservableCollection<int> TimeStartList
        {
            get { return mTimeStartList; }
        }

        public ObservableCollection<int> TimeEndList
        {
            get { return mTimeEndList; }
        }

        private int mTimeEnd;

        #endregion Public Properties

        #region Constructors

        public MaxlineTimeResolvedSettings()
        {
            // Only the default constructor fills the preset lists and the 50 to 850 default
            // window.
            InitializeTimeRange();
        }

        public MaxlineTimeResolvedSettings(MaxlineTimeResolvedSettings originalObject)
        {
            // The copy constructor leaves the lists unset when the original is null.
            CopySettings(originalObject);
        }

        #endregion Constructors

        #region ISettingsCompatibility implementation

        /// <summary>
        /// Determines if the given settings are compatible with the instance.
        /// </summary>
        /// <param name="inSettings">Settings to test for compatibility</param>
        /// <returns>true if settings are compatible</returns>
        public virtual bool IsCompatibleWith(Object inSettings)
        {
            // inSettings should be of this type
            if (inSettings.GetType() != GetType())
            {
                return false;
            }

            MaxlineTimeResolvedSettings settings = inSettings as MaxlineTimeResolvedSettings;
            // Start must lie in 0 to 1250 and end in 250 to 1450, both inclusive. Start is not
            // required to be before end.
            if (settings.mTimeStart < mTimeStartFrom || settings.mTimeStart > mTimeStartTo)
            {
                return false;
            }
            if (settings.mTimeEnd < mTimeEndFrom || settings.mTimeEnd > mTimeEndTo)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the given settings to the instance.
        /// </summary>
        /// <param name="inSettings">settings to copy</param>
        public virtual void CopyFrom(object inSettings)
        {
            MaxlineTimeResolvedSettings newSettings = inSettings as MaxlineTimeResolvedSettings;
            if (newSettings == null) return;

            // Only the window is copied. The preset lists are kept as they are.
            mTimeStart = newSettings.mTimeStart;
            mTimeEnd= newSettings.mTimeEnd;
        }

        /// <summary>
        /// Only the window is compared. The lists and the exact type are ignored.
        /// </summary>
        public override bool Equals(Object obj)
        {
            MaxlineTimeResolvedSettings settings = obj as MaxlineTimeResolvedSettings;
            if (settings == null)
            {
                return false;
            }

            if (mTimeStart != settings.mTimeStart ||
                mTimeEnd != settings.mTimeEnd)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // XOR integers.
            return (mTimeStart ^ mTimeEnd);
        }
        #endregion ISettingsCompatibility implementation

        private void InitializeTimeRange()
        {
            mTimeStartList = new ObservableCollection<int> { 0, ConstDefaultStart, 250, 450, 650, ConstDefaultEnd, 1050, mTimeStartTo };
            mTimeEndList = new ObservableCollection<int> { 250, 450, 650, ConstDefaultEnd, 1050, mTimeStartTo, mTimeEndTo };

            mTimeStart = ConstDefaultStart;
            mTimeEnd = ConstDefaultEnd;
        }

        private void CopySettings(MaxlineTimeResolvedSettings originalObject)
        {
            if (originalObject != null)
            {
                this.mTimeStart = originalObject.mTimeStart;
                this.mTimeEnd = originalObject.mTimeEnd;
                // The list instances are shared with the original, not copied, so an edit to one
                // set of lists shows in both.
                this.mTimeStartList = originalObject.mTimeStartList;
                this.mTimeEndList = originalObject.mTimeEndList;
            }
        }

        #region IDisplayableSetting

        /// <summary>
        /// Gets the Time Resolved Settings
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.TRFSettings; }
        }

        /// <summary>
        /// Allows the settings to retrieve the type name of the UI class
        /// associated with this class
        /// </summary>
        /// <returns>The type name of the UI class</returns>
        public override System.Type GetUIClassType()
        {
            return typeof(MaxlineTimeResolvedSettingsUI);
        }

        /// <summary>
        /// Allows the settings to retrieve summary summary
        /// associated with this class
        /// </summary>
        /// <returns>IParameterBase</returns>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var timeResolvedParams = new ParameterSuite(Resources.TRFSettings);
                timeResolvedParams.DisplayName = ReadersCommonResourceHelper.GetString(ReadMode.TimeResolved.ToString());
                // End is added before start. Callers that place each entry first reverse this
                // order.
                timeResolvedParams.AddParameter(new ValueParameter(null, Resources.End, Resources.End, String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", mTimeEnd, Resources.MicroSecond), ""));
                timeResolvedParams.AddParameter(new ValueParameter(null, Resources.Start, Resources.Start, String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", mTimeStart, Resources.MicroSecond), ""));
                return timeResolvedParams;
            }
        }

        #endregion IDisplayableSetting
        public virtual object Clone()
        {
            // The runtime type must have a public constructor that takes this type, or creating
            // the copy throws.
            return Activator.CreateInstance(this.GetType(), new object[] {this});
        }

        public virtual XElement XElement
        {
            get
            {
                XElement elm = new XElement("TRF");
                elm.Add(new XElement("IntegrationStart", mTimeStart));
                elm.Add(new XElement("IntegrationEnd", mTimeEnd));
                return elm;
            }
        }

        /// <summary>
        /// Serialize as XML.  Overrides base class.
        /// </summary>
        /// <param name="sectionWriter">Provides settings values</param>
        public override void Serialize( ISectionWriter sectionWriter )
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem( sectionWriter, TimeStart, "TimeStart" );
            SerializableObjectUtilities.WriteItem( sectionWriter, TimeEnd, "TimeEnd" );
        }

        /// <summary>
        /// Deserialize from XML.  Overrides base class.
        /// </summary>
        /// <param name="sectionReader">Storage to get settings from.</param>
        /// <returns>True if found that section; false otherwise</returns>
        public override bool Deserialize( ISectionReader sectionReader )
        {
            // TimeStart and TimeEnd are read in the order Serialize writes them.
            IElement element = base.Deserialize( sectionReader ) ? sectionReader.GetNext() : sectionReader.GetFirst();
            TimeStart = SerializableObjectUtilities.ReadItem<Int32>( element );
            TimeEnd = SerializableObjectUtilities.ReadItem<Int32>( sectionReader.GetNext() );
            return true;
        }
    }
}
