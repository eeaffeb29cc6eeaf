/*
 * Extends the kinetic automix settings with two shake configurations, one before the first read
 * and one between reads, plus an AutomixAvailable flag. The copy constructor, Clone, Equals and
 * GetHashCode all carry the five added values. Serialize writes them after the base section in a
 * fixed order that Deserialize reads back, and older sections omit the flag. ParameterSummary
 * builds two display rows, one for each shake phase, but only while automix is offered.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using System;
using System.Globalization;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ParadigmKineticAutomixSettings : KineticAutomixSettings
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
        public Intensity BetweenReadsShakeIntensity
        {
            get;
            set;
        }

        public Mode BetweenReadsShakeMode
        {
            get;
            set;
        }

        /// <summary>
        /// Both phases start at Medium intensity and Orbital mode, and AutomixAvailable stays
        /// false.
        /// </summary>
        public ParadigmKineticAutomixSettings()
        {
            ShakeIntensity = Intensity.Medium;
            ShakeMode = Mode.Orbital;
            BetweenReadsShakeIntensity = Intensity.Medium;
            BetweenReadsShakeMode = Mode.Orbital;
        }

        public ParadigmKineticAutomixSettings(ParadigmKineticAutomixSettings orginalObject) : base(orginalObject)
        {
            // When the original is null, the added properties keep their enum zero values and not
            // the defaults set by the parameterless constructor.
            if (orginalObject != null)
            {
                ShakeIntensity = orginalObject.ShakeIntensity;
                ShakeMode = orginalObject.ShakeMode;
                BetweenReadsShakeIntensity = orginalObject.BetweenReadsShakeIntensity;
                BetweenReadsShakeMode = orginalObject.BetweenReadsShakeMode;
                AutomixAvailable = orginalObject.AutomixAvailable;
            }
        }

        #region Override
        public override IParameterBase ParameterSummary
        {
            get
            {
                // Without automix the summary is null and neither row is shown.
                if (AutomixAvailable)
                {
                    ParameterSuite suite = new ParameterSuite(ReadersCommonResourceHelper.GetString("MoreSettings"));
                    suite.DisplayName = Resources.More_Settings;

                    // With a BeforeFirstReadDuration of 5 the text begins "5s " and then lists the
                    // mode and intensity abbreviations. The row shows the Off text instead unless
                    // BeforeFirstReadSelected.
                    string value = string.Format(CultureInfo.CurrentCulture, "{0}s {1}, {2}",
                        BeforeFirstReadDuration,
                        Abbreviation.ShakeMode(ShakeMode),
                        Abbreviation.ShakeIntensity(ShakeIntensity));
                    suite.AddParameter(new ValueParameter(null, "ShakeBefire", Resources.ShakeBefore,
                        (BeforeFirstReadSelected ? value : Resources.Off), string.Empty));

                    // The same variable is reused for the between-reads row, which uses
                    // BetweenReadsDuration and the between-reads shake values and is gated by
                    // BetweenReadsSelected.
                    value = string.Format(CultureInfo.CurrentCulture, "{0}s {1}, {2}",
                        BetweenReadsDuration,
                        Abbreviation.ShakeMode(BetweenReadsShakeMode),
                        Abbreviation.ShakeIntensity(BetweenReadsShakeIntensity));
                    suite.AddParameter(new ValueParameter(null, "ShakeBetween", Resources.ShakeBetween,
                        (BetweenReadsSelected ? value : Resources.Off), string.Empty));

                    return (suite);
                }
                return null;

            }
        }
        /// <summary>
        /// As in ParadigmAutomixSettings, AutomixAvailable is compared here as well, matching
        /// GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The base comparison runs first, and each of the five added values must then match.
            if (!base.Equals(obj))
                return false;
            ParadigmKineticAutomixSettings thatSetting = obj as ParadigmKineticAutomixSettings;
            if (thatSetting == null)
                return false;
            if (ShakeIntensity != thatSetting.ShakeIntensity)
                return false;
            if (ShakeMode != thatSetting.ShakeMode)
                return false;
            if (BetweenReadsShakeIntensity != thatSetting.BetweenReadsShakeIntensity)
                return false;
            if (BetweenReadsShakeMode != thatSetting.BetweenReadsShakeMode)
                return false;
            if (AutomixAvailable != thatSetting.AutomixAvailable)
                return false;

            return true;

        }
        /// <summary>
        /// Activator calls the copy constructor of the runtime type, so every subclass needs a
        /// constructor that takes this type, or the call throws.
        /// </summary>
        public object Clone()
        {
            object incrementedCopy = Activator.CreateInstance(GetType(), this);
            return (incrementedCopy);
        }
        public override Type GetUIClassType()
        {
            // The kinetic settings report the plain automix settings type as their UI class, not
            // their own type.
            return typeof(ParadigmAutomixSettings);
        }
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(ShakeIntensity, "ShakeIntensity");
            sectionWriter.WriteItem(ShakeMode, "ShakeMode");
            sectionWriter.WriteItem(BetweenReadsShakeIntensity, "BetweenReadsShakeIntensity");
            sectionWriter.WriteItem(BetweenReadsShakeMode, "BetweenReadsShakeMode");
            sectionWriter.WriteItem(AutomixAvailable, "AutomixAvailable");
        }
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Reading resumes after the base's elements, or at the first element if the base read
            // nothing. The four shake values follow in the order Serialize writes them.
            IElement localElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            ShakeIntensity = localElement.ReadItem<Intensity>();
            ShakeMode = sectionReader.GetNext().ReadItem<Mode>();
            BetweenReadsShakeIntensity = sectionReader.GetNext().ReadItem<Intensity>();
            BetweenReadsShakeMode = sectionReader.GetNext().ReadItem<Mode>();
            // Sections of version 60201 or below have no stored flag, so it defaults to true.
            // Later versions read it as the fifth element.
            AutomixAvailable = true;
            if (sectionReader.GetSectionObject().Version > 60201)
                AutomixAvailable = sectionReader.GetNext().ReadItem<bool>();
            return true;
        }

        public override int GetHashCode()
        {
            // Operator precedence makes the flag add only to the last operand: the result is a ^ b
            // ^ c ^ (d + flag).
            return (int)ShakeIntensity ^ (int)ShakeMode ^ (int)BetweenReadsShakeIntensity ^ (int)BetweenReadsShakeMode + (AutomixAvailable ? 1 : 0);
        }
        #endregion

    }
}
