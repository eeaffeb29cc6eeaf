using System;
using System.Xml.Linq;
using SoftMaxPro.Constants;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.Logger;
using System.Collections.ObjectModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// ParadigmTuneWavelengthSettings class
    /// </summary>
    public class ParadigmTuneWavelengthSettings : ParadigmWavelengthSettings, ITuneWavelengthSettings
    {
        #region Members

        private ParadigmBandwidthSettings mBandwidthSettings;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ParadigmTuneWavelengthSettings"/> class.
        /// </summary>
        public ParadigmTuneWavelengthSettings() : base()
        {
            // Pair counts one to four are offered; the constructor starts with a single pair,
            // matching the property initializer.
            WavelengthPairsSupported = new int[] { 1, 2, 3, 4 };
            NrOfWavelengthPairs = 1;
            mBandwidthSettings = new ParadigmBandwidthSettings();
        }

        /// <summary>
        /// To create the deep copy of wavelength settings object to be used in meta data. ParadigmTuneWavelengthSettings.
        /// </summary>
        /// <param name="originalObject"></param>
        public ParadigmTuneWavelengthSettings(ParadigmTuneWavelengthSettings originalObject)
            : base(originalObject)
        {
            // The ranges and supported-pair arrays are assigned by reference, so the copy and the
            // original share them; only the bandwidth settings get a fresh instance.
            this.SupportedWavelengthRanges = originalObject.SupportedWavelengthRanges;
            UseSpectralOptimizer = originalObject.UseSpectralOptimizer;
            WavelengthPairsSupported = originalObject.WavelengthPairsSupported;
            NrOfWavelengthPairs = originalObject.NrOfWavelengthPairs;
            Excitation3 = originalObject.Excitation3;
            Excitation4 = originalObject.Excitation4;
            Emission3 = originalObject.Emission3;
            Emission4 = originalObject.Emission4;
            // Bandwidth settings are copied through their own copy constructor, so later edits to
            // the copy's bandwidths do not reach the source object.
            mBandwidthSettings = new ParadigmBandwidthSettings(originalObject.mBandwidthSettings);
        }
        #endregion


        #region ITuneWavelengthSettings Properties

        /// <summary>
        /// Gets or sets the number of wavelength pairs.
        /// </summary>
        /// <value>
        /// The number of wavelength pairs.
        /// </value>
        public int NrOfWavelengthPairs
        {
            get;
            set;
        } = 1;
        /// <summary>
        /// Gets or sets the wavelength pairs supported.
        /// </summary>
        /// <value>
        /// The wavelength pairs supported.
        /// </value>
        public int[] WavelengthPairsSupported
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating whether [use spectral optimizer].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use spectral optimizer]; otherwise, <c>false</c>.
        /// </value>
        public bool UseSpectralOptimizer
        {
            get;
            set;
        }
        #endregion

        #region Paradigm Tune Wavelength Properties

        /// <summary>
        /// Gets or sets the excitation3.
        /// </summary>
        /// <value>
        /// The excitation3.
        /// </value>
        public double Excitation3
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the excitation4.
        /// </summary>
        /// <value>
        /// The excitation4.
        /// </value>
        public double Excitation4
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the emission3.
        /// </summary>
        /// <value>
        /// The emission3.
        /// </value>
        public double Emission3
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the emission4.
        /// </summary>
        /// <value>
        /// The emission4.
        /// </value>
        public double Emission4
        {
            get;
            set;
        }
        #endregion


        #region ITuneWavelengthSettings Properties

        /// <summary>
        /// Gets or sets the bandwidth settings.
        /// </summary>
        /// <value>
        /// The bandwidth settings.
        /// </value>
        public ParadigmBandwidthSettings BandwidthSettings
        {
            get
            {
                return mBandwidthSettings;
            }
            set
            {
                mBandwidthSettings = value;
            }
        }


        #endregion
        #region Public Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Relies on every subclass having a constructor that takes its own type; Activator
            // throws MissingMethodException if one lacks it.
            object clone = Activator.CreateInstance(GetType(), this);
            return clone;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The hash only folds in pairs that are in use, mirroring Equals, so unused slots with
            // stale values never make equal objects hash differently.
            int hashCode = 10 ^ (UseSpectralOptimizer ? 1 : 0) ^ NrOfWavelengthPairs;

            //Only Emisson and Excitation1
            hashCode = hashCode ^ (int)Excitation ^ (int)Emission;

            //Wavelength 1 & 2
            if (NrOfWavelengthPairs > 1)
                hashCode = hashCode ^ (int)Excitation2 ^ (int)Emission2;

            //Wavelength 3
            if (NrOfWavelengthPairs > 2)
                hashCode = hashCode ^ (int)Excitation3 ^ (int)Emission3;

            //Wavelength 4 
            if (NrOfWavelengthPairs > 3)
                hashCode = hashCode ^ (int)Excitation4 ^ (int)Emission4;

            //Bandwidth emission and excitation
            hashCode = hashCode ^ BandwidthSettings.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            //return true if both type of objects are same else return false.
            if (!GALRARIX.Utilities.BasicEquality.AreSameTypeCompare(this, obj))
            {
                return false;
            }
            ParadigmTuneWavelengthSettings temp = obj as ParadigmTuneWavelengthSettings;
            // A null or foreign obj is already rejected above; the null-conditional only keeps the
            // cast from throwing if that check ever lets one through.
            if (NrOfWavelengthPairs != temp?.NrOfWavelengthPairs)
                return false;

            else if (Emission != temp.Emission || Excitation != temp.Excitation)
                return false;

            else if (NrOfWavelengthPairs > 1 && (Emission2 != temp.Emission2 || Excitation2 != temp.Excitation2))
                return false;

            else if (NrOfWavelengthPairs > 2 && (Emission3 != temp.Emission3 || Excitation3 != temp.Excitation3))
                return false;

            else if (NrOfWavelengthPairs > 3 && (Emission4 != temp.Emission4 || Excitation4 != temp.Excitation4))
                return false;

            else if (!UseSpectralOptimizer.Equals(temp.UseSpectralOptimizer) || !NrOfWavelengthPairs.Equals(temp.NrOfWavelengthPairs))
                return false;

            else if (!mBandwidthSettings.Equals(temp.mBandwidthSettings))
                return false;

            return true;
        }

        /// <summary>
        /// Serialize the current instance of the object.
        /// </summary>
        /// <param name="sectionWriter">Instance of ISectionWriter.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, UseSpectralOptimizer ,
                                                        "UseSpectralOptimizer");
            // Writing with the optimizer on also forces the live object to one pair, so
            // serializing changes the instance as well as the stored data.
            if (UseSpectralOptimizer)
            { NrOfWavelengthPairs = 1; }
            // The field order written here is the exact order Deserialize reads back; adding,
            // removing or reordering a field breaks loading of saved files.
            SerializableObjectUtilities.WriteItem(sectionWriter, NrOfWavelengthPairs ,
                                                        "NrOfWavelengthPairs");
            SerializableObjectUtilities.WriteItem( sectionWriter, Excitation3,
                                                        "Excitation3");

            SerializableObjectUtilities.WriteItem(sectionWriter, Emission3,
                                                        "Emission3");

            SerializableObjectUtilities.WriteItem(sectionWriter, Excitation4 ,
                                                        "Excitation4");

            SerializableObjectUtilities.WriteItem(sectionWriter, Emission4 ,
                                                        "Emission4");

            SerializableObjectUtilities.WriteItem(sectionWriter, BandwidthSettings ,
                                                        "BandwidthSettings");
        }

        /// <summary>
        /// Deserialize the current instance of the object.
        /// </summary>
        /// <param name="sectionReader">Instance of ISectionReader.</param>
        /// <returns></returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The first own field follows the base fields when the base read succeeded; otherwise
            // reading restarts at the section's first element.
            IElement element = base.Deserialize(sectionReader) ? sectionReader?.GetNext() : sectionReader?.GetFirst();
            UseSpectralOptimizer = SerializableObjectUtilities.ReadItem<bool>(element);

            NrOfWavelengthPairs = SerializableObjectUtilities.ReadItem<int>(sectionReader?.GetNext());

            // These reads dereference sectionReader directly, so a null reader throws here despite
            // the null-conditional calls above.
            Excitation3 = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            Emission3 = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            Excitation4 = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            Emission4 = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            // The existing instance's type selects the concrete bandwidth type to read, so
            // BandwidthSettings must be non-null before loading.
            BandwidthSettings = SerializableObjectUtilities.ReadItemOfParticularType<ParadigmBandwidthSettings>(sectionReader?.GetNext(), BandwidthSettings.GetType());
            
            return true;
        }

        /// <summary>
        /// Gets the user interface class type.
        /// </summary>
        /// <returns></returns>
        public override Type GetUIClassType()
        {
            return GetType();
        }

        /// <summary>
        /// Gets parameter summary for Paradigm Tune Wavelength settings.
        /// </summary>
        public override GALRARIX.Utilities.IParameterBase ParameterSummary
        {
            get
            {

                GALRARIX.Utilities.ParameterSuite paramSummary = base.ParameterSummary as GALRARIX.Utilities.ParameterSuite;
                // The base summary is assumed to be a ParameterSuite; any other type makes the
                // cast yield null and this line throw.
                paramSummary.DisplayName = ReadModeTitle;

                //PT500338 - MD529 (SP1) AlphaScreen Protocol Summary displays only one setting
                string mWavelengthDisplayTitle =
                        SoftMaxPro.Readers.ReadersCommonResourceHelper.GetString("WavelengthDisplayTitle");

                string mWavelengthDisplayDescription =
                            SoftMaxPro.Readers.ReadersCommonResourceHelper.
                                GetString("WavelengthDisplayDescription");

                // With one pair and the optimizer on, the summary drops one more parameter than
                // the three removed below; the counts depend on how the base summary lays out its
                // entries.
                if(NrOfWavelengthPairs == 1 && UseSpectralOptimizer)
                    paramSummary.RemoveParameters(1);

                if (UseSpectralOptimizer)
                {
                    paramSummary.RemoveParameters(3);
                    paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, "OptimizerID",
                        SoftMaxPro.ParadigmPlugIn.Properties.Resources.Optimization, "", ""));
                    // In optimizer mode the summary returns early, so per-pair entries 3 and 4 and
                    // the bandwidth entry are never added.
                    return paramSummary;
                }
                else
                {
                    if (NrOfWavelengthPairs > 2)
                    {
                        string mWavelengthKey3 = mWavelengthDisplayTitle + 3.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        string mWavelengthDescription3 = mWavelengthDisplayDescription + 3.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        string mWavelengthValue3 = string.Empty;
                        // A zero excitation for this pair falls back to pair 1's excitation for
                        // display.
                        string tempExcitation = Excitation3 == 0 ? Excitation.ToString("0") : Excitation3.ToString("0");
                        // When the shown excitation formats as "0" or empty, only the emission is
                        // shown; otherwise the text is excitation, separator, emission, e.g. 485
                        // and 535 give "485" + mComma + "535".
                        mWavelengthValue3 = ((!(!string.IsNullOrEmpty(tempExcitation) && (tempExcitation != "0"))) ? "" : tempExcitation + mComma) + Emission3.ToString("0");
                        paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, mWavelengthKey3,
                        mWavelengthKey3, mWavelengthValue3, mWavelengthDescription3));
                    }
                    if (NrOfWavelengthPairs > 3)
                    {
                        string mWavelengthKey4 = mWavelengthDisplayTitle + 4.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        string mWavelengthDescription4 = mWavelengthDisplayDescription + 4.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        string mWavelengthValue4 = string.Empty;
                        string tempExcitation = Excitation4 == 0 ? Excitation.ToString("0") : Excitation4.ToString("0");
                        mWavelengthValue4 = ((!(!string.IsNullOrEmpty(tempExcitation) && (tempExcitation != "0"))) ? "" : tempExcitation + mComma) + Emission4.ToString("0");
                        paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, mWavelengthKey4,
                        mWavelengthKey4, mWavelengthValue4, mWavelengthDescription4));
                    }

                    //PT187274, Added NULL Check for Bandwidth settings
                    if (BandwidthSettings != null && (BandwidthSettings.AllSupportedEmBandwidths.Count > 0 || BandwidthSettings.AllSupportedExBandwidths.Count > 0))
                    {
                        paramSummary.AddParameter(BandwidthSettings.ParameterSummary);
                    }

                    return paramSummary;
                }

            }
        }
        #endregion

        #region ITuneWavelengthSettings Methods

        /// <summary>
        /// Numbers the of spectral samples.
        /// </summary>
        /// <returns></returns>
        public override int NumberOfSpectralSamples
        {
            get
            {

                if (UseSpectralOptimizer)
                {
                    // The optimizer always yields one spectral sample whatever the stored pair
                    // count.
                    return 1;
                }
                return NrOfWavelengthPairs;
            }
        }

        /// <summary>
        /// Method to return emission values for number of wavelength pairs present
        /// </summary>
        /// <returns></returns>
        public override Collection<double> GetWavelengthValuesList()
        {
            // Only emissions are listed, one per pair in use in pair order; excitations are left
            // out.
            Collection<double> wavelengthsList = new Collection<double>();
            wavelengthsList.Add(Emission);
            if (NrOfWavelengthPairs > 1)
                wavelengthsList.Add(Emission2);
            if (NrOfWavelengthPairs > 2)
                wavelengthsList.Add(Emission3);
            if (NrOfWavelengthPairs > 3)
                wavelengthsList.Add(Emission4);

            return wavelengthsList;
        }
        #endregion
        #region IWithMetaDataSupport Members
        /// <summary>
        /// Gets or sets the XElements.
        /// </summary>
        /// <value>
        /// The XElements.
        /// </value>
        public override Collection<XElement> XElements
        {
            get
            {
                XElement wavelengthsElement = new XElement("WavelengthSettings");

                // NumberOfWavelengths is the raw pair count even with the optimizer on, unlike
                // NumberOfSpectralSamples.
                wavelengthsElement.Add(new XAttribute("NumberOfWavelengths",
                                       NrOfWavelengthPairs));

                XElement wavelength = new XElement("Wavelength");
                wavelength.Add(new XAttribute("Index", 1));
                wavelength.Add(new XElement("Excitation", Excitation));
                wavelength.Add(new XElement("Emission", Emission));
                // The emission cutoff is always exported as "None"; no cutoff value is held in
                // these settings.
                wavelength.Add(new XElement("EmissionCutoff", "None"));
                wavelengthsElement.Add(wavelength);

                if (NrOfWavelengthPairs > 1)
                {
                    XElement wavelength2 = new XElement("Wavelength");
                    wavelength2.Add(new XAttribute("Index", 2));
                    wavelength2.Add(new XElement("Excitation", Excitation2));
                    wavelength2.Add(new XElement("Emission", Emission2));
                    wavelength2.Add(new XElement("EmissionCutoff", "None"));
                    wavelengthsElement.Add(wavelength2);
                }

                if (NrOfWavelengthPairs > 2)
                {
                    XElement wavelength3 = new XElement("Wavelength");
                    wavelength3.Add(new XAttribute("Index", 3));
                    wavelength3.Add(new XElement("Excitation", Excitation3));
                    wavelength3.Add(new XElement("Emission", Emission3));
                    wavelength3.Add(new XElement("EmissionCutoff", "None"));
                    wavelengthsElement.Add(wavelength3);
                }

                if (NrOfWavelengthPairs > 3)
                {
                    XElement wavelength4 = new XElement("Wavelength");
                    wavelength4.Add(new XAttribute("Index", 4));
                    wavelength4.Add(new XElement("Excitation", Excitation4));
                    wavelength4.Add(new XElement("Emission", Emission4));
                    wavelength4.Add(new XElement("EmissionCutoff", "None"));
                    wavelengthsElement.Add(wavelength4);
                }

                // The container's Index is one past the last wavelength index, e.g. 3 when two
                // pairs are exported.
                wavelengthsElement.Add(new XAttribute("Index", NrOfWavelengthPairs + 1));
                // BandwidthSettings is used without a null check, so exporting with null
                // bandwidths throws.
                wavelengthsElement.Add(BandwidthSettings.XElement);
                Collection<XElement> list = new Collection<XElement>();
                list.Add(wavelengthsElement);

                return list;
            }
        }
        #endregion
    }
}
