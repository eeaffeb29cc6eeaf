/*
 * Adds a shake intensity, a shake mode and an AutomixAvailable flag to the base automix settings
 * for the shake before the first read. Copying, equality and hashing cover these three values
 * beside the base ones. Serialize and Deserialize handle them in one fixed order after the base
 * section. ParameterSummary turns them into a single display row, but only while AutomixAvailable
 * is set.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using System;
using System.Globalization;
using System.Windows;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ParadigmAutomixSettings : AutomixSettings
    {
        public Intensity ShakeIntensity
        {
            get;
            set;
        }
        public Mode ShakeMode
        {
            get;
            set;
        }
        public bool AutomixAvailable
        {
            get;
            set;
        }
        /// <summary>
        /// The flag is not set here and stays false, so a new object gives no summary until the
        /// flag is assigned or read back.
        /// </summary>
        public ParadigmAutomixSettings()
        {
            ShakeIntensity   = Intensity.Medium;
            ShakeMode        = Mode.Orbital;
        }
        public ParadigmAutomixSettings(ParadigmAutomixSettings originalObject) : base(originalObject)
        {
            // With a null original only the base constructor runs, and the shake properties keep
            // their enum zero values instead of Medium and Orbital.
            if (originalObject != null)
            {
                ShakeIntensity = originalObject.ShakeIntensity;
                ShakeMode = originalObject.ShakeMode;
                AutomixAvailable = originalObject.AutomixAvailable;
            }
        }
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            ParadigmAutomixSettings thatSettings = obj as ParadigmAutomixSettings;
            if (thatSettings == null)
                return false;
            if (ShakeIntensity != thatSettings.ShakeIntensity)
                return false;
            if (ShakeMode != thatSettings.ShakeMode)
                return false;
            if (AutomixAvailable != thatSettings.AutomixAvailable)
                return false;

            return true;

        }
        
        #region Override
        public override Type GetUIClassType()
        {
            return GetType();
        }
        public override IParameterBase ParameterSummary
        {
            get
            {
                // When automix is not offered the summary is null, so no settings row appears.
                if (AutomixAvailable)
                {
                    ParameterSuite suite = new ParameterSuite(ReadersCommonResourceHelper.GetString("MoreSettings"));
                    suite.DisplayName = Resources.More_Settings;
                    string title, value;
                    title = ReadersCommonResourceHelper.GetString("AutomixSettings");
                    // For a BeforeFirstReadDuration of 10 the text starts "10s ", followed by the
                    // mode and intensity abbreviations. It is shown only when
                    // BeforeFirstReadSelected; otherwise the Off text is shown.
                    value = string.Format(CultureInfo.CurrentCulture, "{0}s {1}, {2}", BeforeFirstReadDuration,
                        Abbreviation.ShakeMode(ShakeMode), Abbreviation.ShakeIntensity(ShakeIntensity));
                    suite.AddParameter(new ValueParameter(null, title, title, (BeforeFirstReadSelected ? value : Resources.Off), ""));
                    return (suite);
                }
                return null;

            }
        }
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(ShakeIntensity, "ShakeIntensity");
            sectionWriter.WriteItem(ShakeMode, "ShakeMode");
            sectionWriter.WriteItem(AutomixAvailable, "AutomixAvailable");
        }
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base reader consumed elements, reading resumes at the next one; otherwise it
            // starts at the section's first element. The reads must follow the order Serialize
            // writes.
            IElement localElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            ShakeIntensity = localElement.ReadItem<Intensity>();
            ShakeMode = sectionReader.GetNext().ReadItem<Mode>();
            // Sections of version 60201 or lower hold no stored flag, so automix counts as
            // available. Newer sections hold the flag as the next element.
            AutomixAvailable = true;
            if (sectionReader.GetSectionObject().Version > 60201)
                AutomixAvailable = sectionReader.GetNext().ReadItem<bool>();
            return true;
        }

        public override int GetHashCode()
        {
            // Since + binds tighter than ^, this is intensity XOR (mode + flag). For a mode value
            // of 2 with the flag set, the right operand is 3.
            return (int)ShakeIntensity ^ (int)ShakeMode + (AutomixAvailable ?  1   : 0);
        }
        #endregion
    }
}
