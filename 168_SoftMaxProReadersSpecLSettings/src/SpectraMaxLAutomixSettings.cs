/*
 * Holds the plate-shaking (automix) options of a read: whether to shake before the read, and the
 * mix type, duration, speed and diameter. It supplies defaults, a copy path, value equality, a
 * summary for display and sectioned serialization. The copy constructor, CopyFrom and Clone all
 * funnel into CopySettings. Equals and GetHashCode treat ShakeBeforeKineticReads as significant
 * only when IsShakeBeforeKineticAvailable is set. Serialize and Deserialize must handle the same
 * seven items in the same order.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReadersSpecLSettings.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents;
using GALRARIX.Utilities;
using System.ComponentModel;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using System.Xml.Serialization;
using SoftMaxPro.ReadersSpecLSettings;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// Holds Common Microtiterplate Template variables.
    /// </summary>
    [Serializable()]
    public class SpectraMaxLAutomixSettings : IDisplayableSetting, ICloneable, ISettingsCompatibility, IAutomixSettings
    {
        #region Constants
        /// <summary>
        /// Allowed ranges: speed 1–1000, diameter 1–30, duration 0.1–600. This class only exposes
        /// them; none of its setters checks values against them.
        /// </summary>
        public int MinimumMixSpeed
        {
            get { return 1; }
        }
        public int MaximumMixSpeed
        {
            get { return 1000; }
        }

        public int MinimumMixDiameter
        {
            get { return 1; }
        }
        public int MaximumMixDiameter
        {
            get { return 30; }
        }

        public double MinimumMixDuration
        {
            get { return 0.1; }
        }
        public double MaximumMixDuration
        {
            get { return 600.0; }
        }

        #endregion

        #region Constructors
        /// <summary> 
        /// Initializes a new instance of the <see cref="SpectraMaxLAutomixSettings" /> class. 
        /// </summary> 
        public SpectraMaxLAutomixSettings()
        {
            // IsShakeBeforeKineticAvailable is not set here, so it keeps its default of false
            // until a subclass sets it.
            InitializeDefaultValues();
        }

     
        public SpectraMaxLAutomixSettings(SpectraMaxLAutomixSettings originalObject)
        {
            // Defaults are applied first, so a null original still yields a fully initialised
            // object, and any field that CopySettings skips keeps a known value.
            InitializeDefaultValues();
            CopySettings(originalObject);
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        /// <summary>Indicates whether the 'Shake Before Each Kinetic Read' option is available with current settings.</summary>
        public bool IsShakeBeforeKineticAvailable { get; set; }

        /// <inheritdoc /> 
        public bool ShakeBeforeKineticReads { get; set; }
        ///<inheritdoc />
        public bool ShakeBeforeRead { get; set; }

        ///<inheritdoc />
        public AutomixType MixType { get; set; }

        ///<inheritdoc />
        public double MixDuration { get; set; }

        ///<inheritdoc />
        public int MixSpeed { get; set; }

        ///<inheritdoc />
        public int MixDiameter { get; set; }

        /// <summary>
        /// Maps MixType to a short label, for example DualLinear gives "Dual"; any enum value not
        /// listed gives "Unknown".
        /// </summary>
        public string GetShakeName()
        {
            switch (MixType)
            {
                case AutomixType.Normal:
                    return "Classic";
                case AutomixType.SingleLinear:
                    return "Single";
                case AutomixType.DualLinear:
                    return "Dual";
                case AutomixType.Orbital:
                    return "Orbital";
                default:
                    return "Unknown";
            }
        }
        
        #endregion

        #region private Methods

        private void InitializeDefaultValues()
        {
            MixType = AutomixType.Normal; //normal type
            MixDuration = 5.0; // duration: 5 sec
            MixSpeed = 10;
            MixDiameter = 5;
            ShakeBeforeRead = false;
            ShakeBeforeKineticReads = false;
        }

        #endregion

        #region public Methods

        public override bool Equals(object obj)
        {
            SpectraMaxLAutomixSettings settings = obj as SpectraMaxLAutomixSettings;
            if (settings == null)
            {
                return false;
            }

            // ShakeBeforeKineticReads counts only when this instance has the option available. For
            // example, two objects that both have availability false and differ only in that flag
            // compare equal.
            if (IsShakeBeforeKineticAvailable && ShakeBeforeKineticReads != settings.ShakeBeforeKineticReads)
            {
                return false;
            }

            // Availability is compared as well, so two equal objects always agree on it, and that
            // matches the conditional term in GetHashCode.
            return IsShakeBeforeKineticAvailable == settings.IsShakeBeforeKineticAvailable &&
                    ShakeBeforeRead == settings.ShakeBeforeRead &&
                    MixType == settings.MixType &&
                    MixDuration.Equals(settings.MixDuration) &&
                    MixSpeed == settings.MixSpeed &&
                    MixDiameter == settings.MixDiameter;
        }

        /// <summary>
        /// Combines the same fields that Equals compares, using multiply-by-397 and XOR steps, so
        /// equal objects get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var result = IsShakeBeforeKineticAvailable.GetHashCode();
            result = (result * 397) ^ ShakeBeforeRead.GetHashCode();
            result = (result * 397) ^ MixType.GetHashCode();

            result = (result * 397) ^ MixDuration.GetHashCode();
            result = (result * 397) ^ MixSpeed.GetHashCode();
            result = (result * 397) ^ MixDiameter.GetHashCode();

            // Mirrors Equals: the kinetic flag affects the hash only when it also affects
            // equality.
            if (IsShakeBeforeKineticAvailable)
            {
                result = (result * 397) ^ ShakeBeforeKineticReads.GetHashCode();
            }
            return result;
        }

        #endregion

        #region ISettingsCompatibility Members

        /// <summary>
        /// Indicates whether this object is compatible with another object.
        /// </summary>
        /// <param name="inSettings"></param>
        /// <returns></returns>
        public virtual bool IsCompatibleWith(object inSettings)
        {
            // Also true for instances of derived types, such as the kinetic subclass, because the
            // "is" test accepts subclasses.
            return inSettings is SpectraMaxLAutomixSettings;
            
        }

        /// <summary>
        /// Implementation of copying another settings object.
        /// </summary>
        /// <param name="inSettings"></param>
        public virtual void CopyFrom(object inSettings)
        {
            // An argument of another type, or null, is ignored and leaves this object unchanged.
            SpectraMaxLAutomixSettings settings = inSettings as SpectraMaxLAutomixSettings;
            if (settings == null)
                return;

            CopySettings(settings);
        }

        private void CopySettings(SpectraMaxLAutomixSettings originalObject)
        {
            if (originalObject == null)
            {
                return;
            }

            // IsShakeBeforeKineticAvailable is not copied; the target keeps its own value, which
            // is how the kinetic subclass keeps true after copying.
            MixType = originalObject.MixType;
            MixDuration = originalObject.MixDuration;
            MixSpeed = originalObject.MixSpeed;
            MixDiameter = originalObject.MixDiameter;
            ShakeBeforeRead = originalObject.ShakeBeforeRead;
            ShakeBeforeKineticReads = originalObject.ShakeBeforeKineticReads;

        }
        #endregion

        #region IDisplayableSetting Members

        public override string DisplayName
        {
            get { return Resources.AutomixSettings; }
        }

        /// <summary>
        /// Returns the class that handles the UI for this settings class.
        /// </summary>
        /// <returns></returns>
        public override Type GetUIClassType()
        {
            return typeof(AutomixSettingsUI);
        }

        /// <summary>
        /// Return group summary reflecting current settings.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // With shaking on and MixDuration 5, the name is the Automix resource, ": ", "5 "
                // and then the Sec resource. With shaking off, it is just the Automix resource.
                string displayName = ShakeBeforeRead 
                                       ? string.Format("{0}: ", Resources.Automix) + 
                                         string.Format("{0} ", MixDuration) + Resources.Sec
                                       : Resources.Automix;

                var parameterSummary = new ParameterSuite("AutomixSettingsID") { DisplayName = displayName };

                if (ShakeBeforeRead)
                {
                    string automixType = MixType.ToString();

                    string speedDiameter = string.Format("{0} ", MixSpeed) + Resources.MilliMeterPerSec;
                    // Only non-Normal mix types add the diameter. For example, Orbital at speed 10
                    // and diameter 5 gives "10 " plus the mm/s resource, then ", 5 " plus the mm
                    // resource.
                    if (MixType != AutomixType.Normal)
                    {
                        speedDiameter += string.Format(", {0} ", MixDiameter) + Resources.Millimeter;
                    }
                    parameterSummary.AddParameter(
                        new ValueParameter(null, "AutomixTypeID", automixType, speedDiameter, ""));
                }
                else
                {
                    // When shaking is off, a single Off row is added under a different ID, and the
                    // mix values are not shown.
                    parameterSummary.AddParameter(
                        new ValueParameter(null, "AutomixDurationID", Resources.Automix, Resources.Off, ""));
                }

                return parameterSummary;
            }
        }

        #endregion

        #region ICloneable Members
        /// <summary><inheritdoc /></summary>
        public object Clone()
        {
            // Calls the constructor of the runtime type that takes this object. Any subclass
            // therefore needs a constructor that accepts a SpectraMaxLAutomixSettings, or
            // Activator throws MissingMethodException.
            return Activator.CreateInstance(GetType(), this);
        }
        #endregion
       
        #region ISerializableObject

        /// <summary>
        /// Serialize itself and its contained objects.
        /// </summary>
        /// <param name="sectionWriter"></param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            
            // The write order here is the read order in Deserialize. Adding, removing or
            // reordering an item must be done in both methods.
            SerializableObjectUtilities.WriteItem(sectionWriter, IsShakeBeforeKineticAvailable, "IsShakeBeforeKineticAvailable");
            SerializableObjectUtilities.WriteItem(sectionWriter, ShakeBeforeKineticReads, "ShakeBeforeKineticReads");
            SerializableObjectUtilities.WriteItem(sectionWriter, ShakeBeforeRead, "ShakeBeforeRead");
            SerializableObjectUtilities.WriteItem(sectionWriter, MixType, "MixType");
            SerializableObjectUtilities.WriteItem(sectionWriter, MixDuration, "MixDuration");
            SerializableObjectUtilities.WriteItem(sectionWriter, MixSpeed, "MixSpeed");
            SerializableObjectUtilities.WriteItem(sectionWriter, MixDiameter, "MixDiameter");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If base.Deserialize reports it consumed elements, reading continues with the next
            // one; otherwise it starts from the section's first element.
            IElement curentFirstElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            IsShakeBeforeKineticAvailable = SerializableObjectUtilities.ReadItem<bool>(curentFirstElement);
            ShakeBeforeKineticReads = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            ShakeBeforeRead = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            MixType = SerializableObjectUtilities.ReadItem<AutomixType>(sectionReader.GetNext());
            MixDuration = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            MixSpeed = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            MixDiameter = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());

            // Returns true regardless of what was read, which tells a subclass calling it to
            // continue with GetNext.
            return true;
        }

        #endregion
    }

}
