/*
 * Groups extra read options (calibration, pre-read, carriage speed, read order and settling time)
 * with the flags and limits that decide which of them are shown and allowed. The values fall into
 * two groups: enables and limits, which only the copy constructor copies, and user settings, which
 * CopyFrom also transfers, so a CopyFrom target keeps its own limits. IsCompatibleWith checks
 * another object's settling time against this object's limits before such a copy. The display
 * summary, XML output and fixed-order section serialization expose the same values, each under its
 * own visibility conditions.
 */
using System;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class MoreSettings : IDisplayableSetting, ICloneable, ISettingsCompatibility
    {
		/// <summary>
		/// Raised on every assignment to Calibrate, even when the value does not change, with null
		/// event data.
		/// </summary>
		public event EventHandler CalibrationChanged;

        #region Constants
        /// <summary>
        /// Per-instance defaults for the settling time limits and value, applied only by
        /// InitializeSettings.
        /// </summary>
        private int ConstDefaultMinimumSettlingTime = 100;
        private int ConstDefaultMaximumSettlingTime = 1000;
        private int ConstDefaultSettlingTime = 100;
        #endregion
        #region Property backing fields
        private bool mCalibrate;
        /// <summary>
        /// Text shown for calibration in summaries and XML. Serialize does not write it and the
        /// property is marked XmlIgnore, so after Deserialize it keeps its earlier value.
        /// </summary>
        private String mCalibrationIntervalParameterSummaryString;
        #endregion

        #region Constructors
        /// <summary>
        /// New instances start from the InitializeSettings defaults.
        /// </summary>
        public MoreSettings()
        {
            InitializeSettings();
        }

        /// <summary>
        /// Skips InitializeSettings. Between them, CopyEnablesAndLimits and CopySettings copy every
        /// property from obj.
        /// </summary>
        public MoreSettings(MoreSettings obj)
        {
            CopyEnablesAndLimits(obj);
            CopySettings(obj);
        }
        #endregion

        #region Properties with backing fields
		public bool Calibrate
		{
			get
			{
                return mCalibrate;
			}
			set
			{
                mCalibrate = value;
                // The null check skips raising the event when nothing is subscribed. Handlers run
                // after the field is set, so they see the new value.
                if (CalibrationChanged != null)
                {
                    CalibrationChanged(this, null);
                }
			}
		}

        public Boolean PreRead { get; set; }
        public CarriageSpeed CarriageSpeed { get; set; }
        
        public ReadOrder ReadOrder { get; set; }

        /// <summary>
        /// Together with the other display flags and limits below, this decides whether a setting
        /// appears in summaries or XML. These values are copied only by the copy constructor.
        /// </summary>
        public bool IsReadOrderDisplayed { get; set; }

        /// <summary>
        /// When this and Calibrate are both true, the calibration entry is left out of the summary
        /// and the XML.
        /// </summary>
        public bool IsSpeedReadEnabled { get; set; }

        public bool IsCarriageSpeedDisplayed { get; set; }

        public Boolean IsSettlingTimeDisplayed { get; set; }
        public Boolean IsSettlingTimeOn { get; set; }
        
        /// <summary>
        /// Bounds IsCompatibleWith uses to accept another object's SettlingTime. SettlingTime
        /// itself is not clamped to them.
        /// </summary>
        public Int32 MinimumSettlingTime { get; set; }
        public Int32 MaximumSettlingTime { get; set; }
        public Int32 SettlingTime { get; set; }

        public Boolean CanPreRead { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string CalibrationIntervalParameterSummaryString
        {
            get
            {
                return mCalibrationIntervalParameterSummaryString;
            }
            set
            {
                mCalibrationIntervalParameterSummaryString = value;
            }
        }
        #endregion

        public bool IsCompatibleWith(Object inSettings)
        {
            // Only another MoreSettings can pass. Its SettlingTime is checked, inclusively against
            // this object's bounds, only when settling time is both displayed and on. With bounds
            // 100 to 1000, 50 or 1200 fails and 1000 passes; with settling time off, any value
            // passes.
            MoreSettings ms = inSettings as MoreSettings;

            if (ms == null)
            {
                return false;
            }

            if (ms.IsSettlingTimeDisplayed && ms.IsSettlingTimeOn)
            {
                if (ms.SettlingTime < MinimumSettlingTime || ms.SettlingTime > MaximumSettlingTime)
                {
                    return false;
                }
            }

            return true;
        }

        public void CopyFrom(Object inSettings)
        {
            // Copies only user settings. This object's enables, display flags and settling time
            // limits stay as they are, and input that is not MoreSettings is ignored.
            MoreSettings ms = inSettings as MoreSettings;

            if (ms == null)
            {
                return;
            }

            CopySettings(ms);
        }

        public override bool Equals(object obj)
        {
            MoreSettings ms = obj as MoreSettings;

            if (ms == null)
            {
                return false;
            }

            // Every setting and limit takes part except IsReadOrderDisplayed and
            // IsSpeedReadEnabled.
            if (

                (Calibrate.Equals(ms.Calibrate) == false) ||
                (CarriageSpeed.Equals(ms.CarriageSpeed) == false) ||
                (PreRead.Equals(ms.PreRead) == false) ||
                (CanPreRead.Equals(ms.CanPreRead) == false) ||
                (ReadOrder.Equals(ms.ReadOrder) == false) ||
                (IsSettlingTimeDisplayed.Equals(ms.IsSettlingTimeDisplayed) == false) ||
                (IsCarriageSpeedDisplayed.Equals(ms.IsCarriageSpeedDisplayed) == false) ||
                (IsSettlingTimeOn.Equals(ms.IsSettlingTimeOn) == false) ||
                (MinimumSettlingTime.Equals(ms.MinimumSettlingTime) == false) ||
                (MaximumSettlingTime.Equals(ms.MaximumSettlingTime) == false) ||
                (SettlingTime.Equals(ms.SettlingTime) == false) ||
                (CalibrationIntervalParameterSummaryString.Equals(ms.CalibrationIntervalParameterSummaryString) == false)
                )
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Uses only fields that Equals also compares, so equal objects hash alike. Bools count
            // as 0 or 1 and enums by their integer values.
            return ((Calibrate ? 1 : 0) ^ ((int)CarriageSpeed) ^ (PreRead ? 1 : 0) ^ (CanPreRead ? 1 : 0) ^ ((int)ReadOrder));
        }

        private void InitializeSettings()
        {
            // Defaults: normal speed, column order, pre-read off and not allowed, settling time
            // hidden and off with limits 100 to 1000, and calibration on with the On text.
            CarriageSpeed = CarriageSpeed.Normal;
            PreRead = false;
            CanPreRead = false;

            ReadOrder = ReadOrder.Column;

            IsSettlingTimeDisplayed = false;
            IsSettlingTimeOn = false;
            MinimumSettlingTime = ConstDefaultMinimumSettlingTime;
            MaximumSettlingTime = ConstDefaultMaximumSettlingTime;
            SettlingTime = ConstDefaultSettlingTime;

            // Assigned through the property, so CalibrationChanged is raised, though no handler
            // can be attached yet during construction.
            Calibrate = true; // Fix SPIRIT-15
            mCalibrationIntervalParameterSummaryString = (Resources.On);
        }

        #region Copy utilities
        /// <summary>
        /// Capabilities and bounds that CopyFrom leaves alone.
        /// </summary>
        private void CopyEnablesAndLimits(MoreSettings obj)
        {
            CanPreRead = obj.CanPreRead;

            IsReadOrderDisplayed = obj.IsReadOrderDisplayed;

            IsSpeedReadEnabled = obj.IsSpeedReadEnabled;

            IsSettlingTimeDisplayed = obj.IsSettlingTimeDisplayed;
            IsCarriageSpeedDisplayed = obj.IsCarriageSpeedDisplayed;
            
            MinimumSettlingTime = obj.MinimumSettlingTime;
            MaximumSettlingTime = obj.MaximumSettlingTime;

        }

        private void CopySettings(MoreSettings obj)
        {
            // User-chosen values. Calibrate is set through the property, so CalibrationChanged
            // fires on the target.
            CarriageSpeed = obj.CarriageSpeed;
            PreRead = obj.PreRead;

            ReadOrder = obj.ReadOrder;

            IsSettlingTimeOn = obj.IsSettlingTimeOn;
            SettlingTime = obj.SettlingTime;
            
            Calibrate = obj.Calibrate;
            mCalibrationIntervalParameterSummaryString = obj.mCalibrationIntervalParameterSummaryString;
        }
        #endregion

        #region IDisplayableSettings Members

        public override string DisplayName
        {
            get
            {
                return Resources.MoreSettings;
            }
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                ParameterSuite moreparameter = new ParameterSuite(Resources.MoreSettingsParameterID);
                
                // Add Calibration setting if it isn't supported by speed read.
                if (Calibrate == false || IsSpeedReadEnabled == false)
                {
                    // Reached unless Calibrate and IsSpeedReadEnabled are both true. The value
                    // shown is the summary string, not the bool.
                    ValueParameter calibrateParameter = new ValueParameter(null, Resources.CalibrateID, Resources.CalibrateDisplayName, CalibrationIntervalParameterSummaryString, "");
                    moreparameter.AddParameter(calibrateParameter);
                }

                // Add PreRead setting.                
                if (CanPreRead == true && PreRead == true)
                {
                    // Inside this branch PreRead is true, so the entry always shows the PreReadOn
                    // text.
                    ValueParameter preReadParameter = new ValueParameter(null, Resources.PreReadID, Resources.PreReadDisplayName, PreRead ? Resources.PreReadOn : Resources.PreReadOff, "");
                    moreparameter.AddParameter(preReadParameter);
                }

                // Add carriage speed setting.
                if (IsCarriageSpeedDisplayed)
                {
                    string preReadString = GetStringValue(CarriageSpeed);
                    ValueParameter carriageSpeedParameter = new ValueParameter(null, Resources.CarriageSpeedID, Resources.CarriageSpeedDisplayName, preReadString, "");
                    moreparameter.AddParameter(carriageSpeedParameter);
                }

				// Add read order if it is supported.
				if (IsReadOrderDisplayed)
				{
                    // The read order is carried in the display name, such as the column text
                    // followed by the priority text, and the value is left empty.
                    string readOrderString = String.Format("{0} {1}", GetStringValue(ReadOrder), Resources.Priority);
                    ValueParameter readOrderParameter = new ValueParameter(null, Resources.ReadOrderID, readOrderString, "", "");
					moreparameter.AddParameter(readOrderParameter);
				}

                // Add the settling time settings if it is enabled.
                if ((IsSettlingTimeDisplayed) && (IsSettlingTimeOn))
                {
                    // Settling time is shown as its plain number, with no unit added.
                    string settlingTimeString = String.Format("{0}", SettlingTime);
                    ValueParameter settingTimeParameter = new ValueParameter(null, Resources.SettlingTimeID, Resources.SettlingTimeDisplayName, settlingTimeString, "");
                    moreparameter.AddParameter(settingTimeParameter);
                }

                return moreparameter;
            }
        }

        public static String GetStringValue(CarriageSpeed type)
        {
            // Any speed other than Normal maps to the slow text.
            return type == CarriageSpeed.Normal ? Resources.CarriageSpeedNormal : Resources.CarriageSpeedSlow;
        }

        public static String GetStringValue(ReadOrder type)
        {
            // Any order other than Column maps to the wavelength text.
            return type == ReadOrder.Column ? Resources.ReadOrderColumn : Resources.ReadOrderWavelength;
        }

        public Object Clone()
        {
            // Creates the runtime type through a constructor that takes this object, which here is
            // the copy constructor. A derived type without such a constructor makes CreateInstance
            // throw MissingMethodException.
            return Activator.CreateInstance(GetType(), this);
        }
        #endregion

        #region IWriteXML Members

        public XElement XElement
        {
            get
            {
                // Calibration is written under the same condition as in the summary, carriage
                // speed always, and read order only when displayed. Pre-read and settling time are
                // not written.
                XElement xelem = new XElement("MoreSettings");

                // Add Calibration Setting
                if (Calibrate == false || IsSpeedReadEnabled == false)
                {
                    xelem.Add(new XElement("Calibrate", CalibrationIntervalParameterSummaryString));
                }
                xelem.Add(new XElement("CarriageSpeed", CarriageSpeed));

                // Add Read Order Setting
                if (IsReadOrderDisplayed)
                {
                    xelem.Add(new XElement("ReadOrder", ReadOrder));
                }

                return xelem;
            }
        }
        #endregion

        #region ISerializable Members

        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Twelve items follow the base data in a fixed order that Deserialize reads back by
            // position. Adding or moving one changes the stored layout for both methods.
            base.Serialize(sectionWriter);

            SerializableObjectUtilities.WriteItem(sectionWriter, Calibrate, "Calibrate");

            SerializableObjectUtilities.WriteItem(sectionWriter, PreRead, "PreRead");
            SerializableObjectUtilities.WriteItem(sectionWriter, CarriageSpeed, "CarriageSpeed");

            SerializableObjectUtilities.WriteItem(sectionWriter, ReadOrder, "ReadOrder");

            SerializableObjectUtilities.WriteItem(sectionWriter, IsReadOrderDisplayed, "IsReadOrderDisplayed");

            SerializableObjectUtilities.WriteItem(sectionWriter, IsSpeedReadEnabled, "IsSpeedReadEnabled");

            // Settling Time Settings
            SerializableObjectUtilities.WriteItem(sectionWriter, IsSettlingTimeDisplayed, "IsSettlingTimeDisplayed");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsSettlingTimeOn, "IsSettlingTimeOn");
            SerializableObjectUtilities.WriteItem(sectionWriter, MinimumSettlingTime, "MinimumSettlingTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, MaximumSettlingTime, "MaximumSettlingTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, SettlingTime, "SettlingTime");

            SerializableObjectUtilities.WriteItem(sectionWriter, CanPreRead, "CanPreRead");

        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            bool success = true;
            IElement element;
            // This class's first element comes from GetNext when the base read succeeded and from
            // GetFirst otherwise.
            if (base.Deserialize(sectionReader))
            {
                element = sectionReader.GetNext();
            }
            else
            {
                element = sectionReader.GetFirst();
            }
            // Set through the property, so subscribers receive CalibrationChanged during
            // deserialization.
            Calibrate = SerializableObjectUtilities.ReadItem<Boolean>(element);

            PreRead = SerializableObjectUtilities.ReadItem<Boolean>(sectionReader.GetNext());
            CarriageSpeed = SerializableObjectUtilities.ReadItem<CarriageSpeed>(sectionReader.GetNext());

            ReadOrder = SerializableObjectUtilities.ReadItem<ReadOrder>(sectionReader.GetNext());

            IsReadOrderDisplayed = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());

            IsSpeedReadEnabled = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());

            // Settling Time Settings
            IsSettlingTimeDisplayed = SerializableObjectUtilities.ReadItem<Boolean>(sectionReader.GetNext());
            IsSettlingTimeOn = SerializableObjectUtilities.ReadItem<Boolean>(sectionReader.GetNext());
            // The limits are read as stored, with no check that SettlingTime lies between them.
            MinimumSettlingTime = SerializableObjectUtilities.ReadItem<Int32>(sectionReader.GetNext());
            MaximumSettlingTime = SerializableObjectUtilities.ReadItem<Int32>(sectionReader.GetNext());
            SettlingTime = SerializableObjectUtilities.ReadItem<Int32>(sectionReader.GetNext());

            CanPreRead = SerializableObjectUtilities.ReadItem<Boolean>(sectionReader.GetNext());
            
            return success;
        }
        #endregion
    }
}
