/*
 * Keeps the delay time and integration time for a time-resolved fluorescence read, along with
 * fixed lists of preset values for the settings UI and inclusive bounds for checking them. The
 * default constructor builds both lists and sets the defaults of 200 and 1000. The copy
 * constructor and Clone share those list instances rather than building new ones. Equality,
 * hashing, copying, the summary shown to the user, the XML form and section serialization each use
 * only the two times. Deserialize must read items in the same order that Serialize writes them:
 * base items, then DelayTime, then IntegrationTime.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersM5.Properties;
using SoftMaxPro.Readers;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Settings for Maxline M5 Time Resolved Fluorescence (TRF) options
    /// </summary>
    public class MaxlineM5TimeResolvedSettings : MaxlineTimeResolvedSettings
    {
        #region Constants(Const*)
        /// <summary>
        /// The default delay is also an entry in both preset lists, so it can always be picked from
        /// either one.
        /// </summary>
        protected const int ConstDefaultDelay = 200;
        protected const int ConstDefaultTime = 1000;
        #endregion


        #region Fields(m*)

        /// <summary>
        /// Preset choices exposed through DelayTimeList; a copied instance refers to the same
        /// collection object.
        /// </summary>
        private ObservableCollection<int> mDelayTimeList;
        private ObservableCollection<int> mIntegrationTimeList;
        
        /// <summary>
        /// DelayFrom returns a literal 0 rather than this constant, so changing this value alone
        /// does not move the lower bound that IsCompatibleWith enforces.
        /// </summary>
        private const int ConstDelayTimeFrom = 0;
        private const int ConstDelayTimeTo = 600;

        /// <summary>
        /// Inclusive bounds of 50 and 1500, enforced through TimeFrom and TimeTo.
        /// </summary>
        private const int ConstIntegrationTimeFrom = 50;
        private const int ConstIntegrationTimeTo = 1500;

        private int mDelayTime;
        private int mIntegrationTime;

        #endregion

        #region Ctor(s)
        public MaxlineM5TimeResolvedSettings()
        {
            // There are 13 values from 0 to 600 in steps of 50. The second entry reuses
            // ConstIntegrationTimeFrom (50), so changing that constant also changes this list.
            mDelayTimeList =
                new ObservableCollection<int>(new List<int>
                                                  {
                                                      0,
                                                      ConstIntegrationTimeFrom,
                                                      100,
                                                      150,
                                                      ConstDefaultDelay,
                                                      250,      
                                                      300,
                                                      350,
                                                      400,
                                                      450,
                                                      500,
                                                      550,
                                                      ConstDelayTimeTo
                                                  });
            // There are 14 values: 50 to 500 in steps of 50, then 750, 1000, 1250 and 1500. The
            // fourth entry reuses ConstDefaultDelay (200).
            mIntegrationTimeList =
                new ObservableCollection<int>(new List<int>
                                                  {
                                                      ConstIntegrationTimeFrom,
                                                      100,
                                                      150,
                                                      ConstDefaultDelay,
                                                      250,
                                                      300,
                                                      350,
                                                      400,
                                                      450,
                                                      500,
                                                      750,
                                                      ConstDefaultTime,
                                                      1250,
                                                      ConstIntegrationTimeTo
                                                  });

            // Both defaults lie inside their ranges, so a new instance passes IsCompatibleWith.
            mDelayTime = ConstDefaultDelay;
            mIntegrationTime = ConstDefaultTime;
        }

        /// <summary>
        /// Only the fields set in CopySettings come from originalObject, and the base part runs its
        /// parameterless constructor. With a null argument, both lists stay null and both times
        /// stay 0.
        /// </summary>
        public MaxlineM5TimeResolvedSettings(MaxlineM5TimeResolvedSettings originalObject)
        {
            CopySettings(originalObject);
        }
        #endregion

        #region Properties(public)

        /// <summary>
        /// The setter does no range check; out-of-range values are caught only when
        /// IsCompatibleWith is called.
        /// </summary>
        public int DelayTime
        {
            get { return mDelayTime; }
            set { mDelayTime = value; }
        }

        public int IntegrationTime
        {
            get { return mIntegrationTime; }
            set { mIntegrationTime = value; }
        }

        public static int DelayFrom { get { return 0; } }
        public static int DelayTo { get { return ConstDelayTimeTo; } }
        public static int TimeFrom { get { return ConstIntegrationTimeFrom; } }
        public static int TimeTo { get { return ConstIntegrationTimeTo; } }

        public ObservableCollection<int> DelayTimeList
        {
            get { return mDelayTimeList; }
        }

        public ObservableCollection<int> IntegrationTimeList
        {
            get { return mIntegrationTimeList; }
        }

        #endregion

        #region Methods(public)

        /// <summary>
        /// The runtime types must match exactly, so a derived instance returns false, and a null
        /// argument throws on GetType. The argument's values are checked against inclusive bounds,
        /// not this instance's values. For example, a delay of 650 exceeds 600 and returns false,
        /// while an integration time of exactly 50 passes.
        /// </summary>
        public override bool IsCompatibleWith(object inSettings)
        {
            if (inSettings.GetType() != this.GetType())
            {
                return false;
            }
            var compSettings = inSettings as MaxlineM5TimeResolvedSettings;

            if ((compSettings.mDelayTime < DelayFrom) 
                || (compSettings.mIntegrationTime < TimeFrom) 
                || (compSettings.mDelayTime > DelayTo) 
                || (compSettings.mIntegrationTime > TimeTo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An argument of another type returns without calling base.CopyFrom, so nothing changes.
        /// The preset lists are never copied here.
        /// </summary>
        public override void CopyFrom(object inSettings)
        {
            var originalObject = inSettings as MaxlineM5TimeResolvedSettings;
            if (originalObject == null)
            {
                return;
            }

            base.CopyFrom(inSettings);

            this.mDelayTime = originalObject.mDelayTime;
            this.mIntegrationTime = originalObject.mIntegrationTime;
        }

        /// <summary>
        /// Only the two times are compared; base state and the lists are ignored, and a derived
        /// instance can compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var compSettings = obj as MaxlineM5TimeResolvedSettings;
            if (compSettings == null)
            {
                return false;
            }

            if ((mDelayTime != compSettings.mDelayTime)
                || (mIntegrationTime != compSettings.mIntegrationTime))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This uses the same two fields as Equals, so equal objects hash alike. For example, 200
        /// XOR 1000 gives 800, and swapped values give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return mDelayTime ^ mIntegrationTime;
        }

        #endregion

        #region Methods(private)

        private void CopySettings(MaxlineM5TimeResolvedSettings originalObject)
        {
            if (originalObject != null)
            {
                this.mDelayTime = originalObject.mDelayTime;
                this.mIntegrationTime = originalObject.mIntegrationTime;
                // No code in this class changes the lists after construction, so sharing them
                // between copies has no effect here.
                this.mDelayTimeList = originalObject.mDelayTimeList; // no need to deep-copy read only collection
                this.mIntegrationTimeList = originalObject.mIntegrationTimeList;  // no need to deep-copy read only collection 
            }
        }
        #endregion

        #region ISettings Overrides

        public override string DisplayName
        {
            get
            {
                return Resources.TRFSettings;
            }
        }

        public override Type GetUIClassType()
        {
            return typeof(MaxlineM5TimeResolvedSettingsUI);
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // The DisplayName comes from the TimeResolved read mode's name through the common
                // resource helper, not from the suite title.
                var parameterSuite = new ParameterSuite(Resources.TRFSettings)
                                    { DisplayName = ReadersCommonResourceHelper.GetString(ReadMode.TimeResolved.ToString()) };

                // Integration time is listed before delay, and each value is formatted with the
                // current culture as the number, a space, then the MicroSecond resource text.
                parameterSuite.AddParameter(new ValueParameter(null,
                                                         Resources.IntegrationLabel,
                                                         Resources.IntegrationLabel,
                                                         string.Format(CultureInfo.CurrentCulture, "{0} {1}", mIntegrationTime, Resources.MicroSecond), ""));

                parameterSuite.AddParameter(new ValueParameter(null,
                                                         Resources.DelayLabel,
                                                         Resources.DelayLabel,
                                                         string.Format(CultureInfo.CurrentCulture, "{0} {1}", mDelayTime, Resources.MicroSecond), ""));

                return parameterSuite;
            }
        }

        /// <summary>
        /// This needs the runtime type to have a public constructor that accepts this instance. A
        /// derived class without one makes CreateInstance throw.
        /// </summary>
        public override object Clone()
        {
            return Activator.CreateInstance(GetType(), this);
        }

        public override XElement XElement
        {
            get
            {
                var xElement = new XElement("TRF");

                // The delay is written under the element name IntegrationDelay, which differs from
                // the property name.
                xElement.Add(new XElement("IntegrationDelay", mDelayTime));
                xElement.Add(new XElement("IntegrationTime", mIntegrationTime));

                return xElement;
            }
        }
        #endregion


        #region GALRARIX.CommonComponents.ReaderWriter.ISerializable Members

        /// <summary>
        /// Serialize the current object to the given writer
        /// </summary>
        /// <param name="sectionWriter">The writer to use for serialization</param>
        public override void Serialize (ISectionWriter sectionWriter)
        {
            // Call the base class Serialize()
            base.Serialize(sectionWriter);

            // Write order is significant: Deserialize reads delay first and integration time
            // second by position, not by name.
            SerializableObjectUtilities.WriteItem(sectionWriter, this.DelayTime, "DelayTime");

            SerializableObjectUtilities.WriteItem(sectionWriter, this.IntegrationTime, "IntegrationTime");
        }

        /// <summary>
        /// Deserialize from the given reader and update the current object
        /// </summary>
        /// <param name="sectionReader">The reader to use for deserialization</param>
        /// <returns>True if deserialization is successful.</returns>
        /// <remarks>The derived class can also customize deserialization version. For example, the older version may not be able to 
        /// recognize new items in it. As a result, the derived class can employ a different algorithm for deserializing the older version
        /// or skip those newly added items (i.e. do not DE-serialize these items to the current object).</remarks>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Call the parent Deserialize()
            IElement baseElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            // If base Deserialize succeeded, the delay is the element after the base items.
            // Otherwise reading restarts at the section's first element.
            DelayTime = SerializableObjectUtilities.ReadItem<int>(baseElement);

            IntegrationTime = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());

            // This reports success whatever the base call returned.
            return true;
        }
        #endregion
    }
}
