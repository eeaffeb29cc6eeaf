/*
 * Extends AutomixSettings with a "shake between reads" option and its duration, which must lie in
 * 1..999 when the option is on. The copy constructor, CopyFrom and Clone all end in CopySettings
 * for the two new fields, after the base has copied its own. Equals and GetHashCode take both
 * inherited and new fields into account. When the option is on, ParameterSummary and XElement
 * build their own output; otherwise they return the base result. Serialize appends the two fields
 * after the base data, and Deserialize reads them back in that order.
 */
using System;
using System.Xml.Linq;

using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReadersCommon.Properties;
using System.Xml;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class KineticAutomixSettings : AutomixSettings
    {

        public const int DefaultBetweenReadsDuration = 3;
        public const int DefaultBetweenReadsMinimum = 1;
        public const int DefaultBetweenReadsMaximum = 999;

        public KineticAutomixSettings()
        {
            BetweenReadsSelected = false;
            BetweenReadsDuration = DefaultBetweenReadsDuration;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so with a null original
        /// CopySettings does nothing and the fields keep type defaults (false, 0), not 3.
        /// </summary>
        public KineticAutomixSettings( KineticAutomixSettings originalObject ) : base( originalObject )
		{
            CopySettings(originalObject);
        }

		#region MaxSettings overriden methods

        private void CopySettings( KineticAutomixSettings originalObject )
        {
            if ( originalObject != null )
            {
                this.BetweenReadsSelected = originalObject.BetweenReadsSelected;
                this.BetweenReadsDuration = originalObject.BetweenReadsDuration;
            }

        }


        public bool BetweenReadsSelected
        { get; set; }

        public int BetweenReadsDuration
        { get; set; }

        public static int BetweenReadsMinimum
        {
            get
            {
                return DefaultBetweenReadsMinimum;
            }
        }

        public static int BetweenReadsMaximum
        {
            get
            {
                return DefaultBetweenReadsMaximum;
            }
        }

        /// <summary>
        /// The duration is range-checked only when the option is selected: selected with 0 returns
        /// false, unselected with 0 goes on to the base check. Any other type returns false without
        /// calling the base.
        /// </summary>
        public override bool IsCompatibleWith(object inSettings)
        {
            if ( inSettings is KineticAutomixSettings kaSettings )
            {
                if ( kaSettings.BetweenReadsSelected )
                {
                    if ( kaSettings.BetweenReadsDuration < BetweenReadsMinimum ||
                          kaSettings.BetweenReadsDuration > BetweenReadsMaximum )
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }



            if (base.IsCompatibleWith(inSettings) == false)
            {
                return false;
            }

            return true;
        }

        public override void CopyFrom(object inSettings)
        {
            base.CopyFrom(inSettings);

            // Inputs of another type still get the base fields copied but leave the two
            // between-reads fields unchanged.
            if ( inSettings is KineticAutomixSettings kaSettings )
            {
                CopySettings( kaSettings );
            }

        }
		
		public override bool Equals (object obj)
		{
			if ( !base.Equals( obj ) )
			{
				return false;
            }

            var oSettings = obj as KineticAutomixSettings;

            // Besides the new fields, this compares the inherited before-first-read selection and
            // duration again after base.Equals.
            if (this.BeforeFirstReadSelected != oSettings.BeforeFirstReadSelected || this.BeforeFirstReadDuration != oSettings.BeforeFirstReadDuration ||
                this.BetweenReadsSelected != oSettings.BetweenReadsSelected || this.BetweenReadsDuration != oSettings.BetweenReadsDuration)
            {
                return false;
            }
			

            return true;
		}
		
		public override int GetHashCode()
		{
			// Addition binds tighter than XOR, so this is (selector + duration) ^ base; for
			// example selected with duration 3 gives 10003 ^ base.GetHashCode().
			return (1 * (BetweenReadsSelected ? 10000 : 1)) + BetweenReadsDuration ^ base.GetHashCode();
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // The summary is a standalone value parameter, with no suite, whose name and label
                // are the AutomixSettings resource and whose value is the On resource.
                if (BetweenReadsSelected == true)
                {
                    string sParameterName = Resources.AutomixSettings;
                    ParameterSuite oParameters = null;
					// BetweenReadsSelected, if True, it means Shake between Reads is selected.
					return new ValueParameter(oParameters, sParameterName, sParameterName, Resources.On, "");
				}
				else
				{
					return base.ParameterSummary;
				}
			}
		}

        #endregion

        public object Clone()
        {
            // Reflection calls the constructor of the runtime type that accepts this instance; a
            // subclass without such a constructor makes CreateInstance throw
            // MissingMethodException.
            return Activator.CreateInstance(this.GetType(), this);
        }

        #region Xml Serialization

        public override XElement XElement
        {
            get
            {

                // Example: selected with before-first-read on at 5 and between-reads 3 gives
                // Automix containing Shake "On", BeforeRead 5 and BetweenReads 3; BeforeRead is
                // omitted when that option is off.
                if (BetweenReadsSelected == true)
                {
                    XElement oAutomix = new XElement("Automix");

                    oAutomix.Add(new XElement("Shake", "On"));

                    if (BeforeFirstReadSelected)
                    {
                        oAutomix.Add(new XElement("BeforeRead", BeforeFirstReadDuration));
                    }

                    oAutomix.Add(new XElement("BetweenReads", BetweenReadsDuration));

                    return oAutomix;
                }
                return base.XElement;
            }
        }

        #endregion



        #region Serializing and Deserializing

        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The base writes first, so Deserialize must let the base read before reading these
            // two items in the same order.
            base.Serialize(sectionWriter);


            SerializableObjectUtilities.WriteItem(sectionWriter, this.BetweenReadsSelected, "BetweenReadsSelected");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.BetweenReadsDuration, "BetweenReadsDuration");

            return;
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement mielement;
            // When the base reports failure the cursor is taken from the first element; on success
            // reading continues with the next one. True is returned either way.
            if (!base.Deserialize(sectionReader))
            {
                mielement = sectionReader.GetFirst();
            }
            else
            {
                mielement = sectionReader.GetNext();
            }

            this.BetweenReadsSelected = SerializableObjectUtilities.ReadItem<bool>(mielement);
            this.BetweenReadsDuration = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());

            return true;

        }
        #endregion

    }
}
