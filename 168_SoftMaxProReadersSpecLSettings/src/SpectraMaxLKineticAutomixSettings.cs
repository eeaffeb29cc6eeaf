/*
 * Automix settings used for kinetic reads: the base automix options plus the "shake between
 * kinetic reads" choice. Both constructors switch IsShakeBeforeKineticAvailable on, and that
 * brings ShakeBeforeKineticReads into the base Equals, the base GetHashCode and the stored data.
 * The summary adds one extra row; serialization uses the base item layout unchanged.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.ReadersSpecLSettings.Properties;

namespace SoftMaxPro.ReadersSpecLSettings
{
    public class SpectraMaxLKineticAutomixSettings : SpectraMaxLAutomixSettings
    {
        # region Constructors

        public SpectraMaxLKineticAutomixSettings()
        {
            // This runs after the base constructor has applied defaults, so the option becomes
            // available on every new instance.
            IsShakeBeforeKineticAvailable = true;
        }

        public SpectraMaxLKineticAutomixSettings(SpectraMaxLAutomixSettings originalObject)
            : base(originalObject)
        {
            // Set after copying, because the base CopySettings does not transfer this flag.
            IsShakeBeforeKineticAvailable = true;
        }
        #endregion

        #region Overridden Functions

        public override bool Equals(object obj)
        {
            // Adds the BasicEquality.AreSameTypeCompare check on top of the base field comparison.
            // GetHashCode is inherited unchanged.
            return (BasicEquality.AreSameTypeCompare(this, obj) && base.Equals(obj));
        }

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
            return base.GetUIClassType();
        }

        /// <summary>
        /// Return group summary reflecting current settings.
        /// </summary>
        /// <returns></returns>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The base property builds a ParameterSuite, so the cast succeeds. The row is
                // appended after the base rows and shows "Yes" or "No" for
                // ShakeBeforeKineticReads.
                ParameterSuite parameterSummary = base.ParameterSummary as ParameterSuite;

                parameterSummary.AddParameter(
                                  new ValueParameter(null, "AutomixBetweenID", Resources.LabelAutomixBetween,
                                                     ShakeBeforeKineticReads ? "Yes" : "No", ""));

                return parameterSummary;
            }
        }

        /// <summary>
        /// Serialize itself and its template variables to the file specified.
        /// </summary>
        /// <param name="sectionWriter"></param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        /// <summary>
        /// Deserializes this class article
        /// </summary>
        /// <param name="sectionReader"></param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The availability flag is read back from the stored data, so a stored false replaces
            // the true set by the constructor.
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
