/*
 * Holds one or two wavelength pairs, each an excitation and an emission, for a read mode, along
 * with a display title. Zero marks an unset excitation or a missing second emission. Several
 * members derive from these values: the display summary, the emission list, the XML wavelength
 * description and the single-step spectral range. Where a second wavelength omits a value, these
 * members reuse the first one. Serialize and Deserialize store the four wavelengths and the title
 * in a fixed order after the base section.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ParadigmWavelengthSettings : WavelengthSettings, ISettingsReadModeTitle
    {   
        public ParadigmWavelengthSettings()
        {

        }
        /// <summary>
        /// The original must not be null, because every property is read from it directly.
        /// </summary>
        public ParadigmWavelengthSettings(ParadigmWavelengthSettings originalObject) : base(originalObject)
        {
            Excitation  = originalObject.Excitation;
            Excitation2 = originalObject.Excitation2;
            Emission    = originalObject.Emission;
            ReadModeTitle = originalObject.ReadModeTitle;
            IsFP = originalObject.IsFP;
            Emission2   = originalObject.Emission2;
        }
        /// <summary>
        /// Only the object's type matters here; any ParadigmWavelengthSettings, whatever its
        /// wavelengths, counts as compatible, while null or another type does not.
        /// </summary>
        public override bool IsCompatibleWith(object inSettings)
        {
            ParadigmWavelengthSettings con = inSettings as ParadigmWavelengthSettings;
            if (con == null)
                return false;
            return true;
        }
        public override void CopyFrom(object inSettings)
        {
        }
        /// <summary>
        /// The range is a single point at the first emission, with one step of size zero.
        /// </summary>
        public override void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            spectralSteps = 1;
            spectralStep = 0;
            startWavelength = Emission;            
        }
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
        }
        public override int NumberOfSpectralSamples
        {
            get {
                // Only the second emission decides this. A nonzero Excitation2 alone still gives
                // one sample.
                if (Emission2 != 0 )
                    return 2;
                return 1;
            }
        }
        public override IParameterBase ParameterSummary
        {
            get
            {
                ParameterSuite suite = new ParameterSuite(ReadersCommonResourceHelper.GetString("ReadModeTitle"));
                suite.DisplayName = ReadModeTitle;

                string wavelength = ReadersCommonResourceHelper.GetString("WavelengthDisplayTitle");
                string wavelengthDesc = ReadersCommonResourceHelper.GetString("WavelengthDisplayDescription");
                string wavelength1 = wavelength + 1.ToString(CultureInfo.CurrentCulture);
                string wavelength1Desc = wavelengthDesc + 1.ToString(CultureInfo.CurrentCulture);
                // With Excitation 485 and Emission 520 the value is "485, 520". A zero excitation
                // is left out, and a zero emission shows the All text.
                string value = (Excitation != 0 ? Excitation.ToString("0") + mComma : "") + (Emission != 0 ? Emission.ToString("0"):Properties.Resources.All);
                suite.AddParameter(new ValueParameter(null,
                  wavelength1, wavelength1, value, wavelength1Desc));
                if (Emission2 != 0 && NumberOfSpectralSamples>1)
                {
                    // A zero Excitation2 falls back to the first excitation. If both are zero, the
                    // resulting "0" is dropped, leaving only the second emission.
                    var Exc2 = Excitation2 == 0 ? Excitation.ToString("0") : Excitation2.ToString("0");
                    wavelength1 = wavelength + 2.ToString(CultureInfo.CurrentCulture);
                    wavelength1Desc = wavelengthDesc + 2.ToString(CultureInfo.CurrentCulture);
                    value = string.Empty;
                    // With Excitation 485, Excitation2 0 and Emission2 590 the value is "485,
                    // 590".
                    value = ((string.IsNullOrEmpty(Exc2) || Exc2 == "0")?"":Exc2 + mComma) + Emission2.ToString("0");
                    suite.AddParameter(new ValueParameter(null,
                        wavelength1, wavelength1, value, wavelength1Desc));
                }
                return (suite);
            }
        }
        public bool IsFP { get; set; }
        public double Excitation { get; set; }
        public double Excitation2 { get; set; }
        public double Emission { get; set; }
        public double Emission2 { get; set; }
        public string ReadModeTitle { get; set; }
        public System.Windows.Visibility TechniqueVisibilitty { get; set; }
        public object Clone()
        {
            object incrementedCopy = Activator.CreateInstance(GetType(), this);
            return (incrementedCopy);
        }
        public override int GetHashCode()
        {
            // The wavelengths are weighted and the sum is cast to int, which drops fractions. For
            // Emission 520, Excitation 485 and zero second values, the code is 520 + 48500 =
            // 49020.
            int code = (int)(Emission + Emission2 * 10 + Excitation * 100 + Excitation2 * 1000);
            return (code);
        }
        public override bool Equals(object obj)
        {
            // Only the four wavelengths are compared after the base check; ReadModeTitle and IsFP
            // do not affect equality.
            if (!base.Equals(obj))
                return false;
            
            var that = obj as ParadigmWavelengthSettings;
            if (Emission != that.Emission)
                return false;
            if (Emission2 != that.Emission2)
                return false;
            if (Excitation != that.Excitation)
                return false;
            if (Excitation2 != that.Excitation2)
                return false;
            return true;
        }
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(Excitation, "Excitation");
            sectionWriter.WriteItem(Excitation2, "Excitation2");
            sectionWriter.WriteItem(Emission, "Emission");
            sectionWriter.WriteItem(Emission2, "Emission2");
            // The title is stored as the cartridge formatter returns it for the writer's
            // RemoveRuntimeInfo setting. Deserialize reads that stored string back unchanged.
            sectionWriter.WriteItem(CartridgeNameAndSerialFromatter.GetCartridgeName(ReadModeTitle,sectionWriter.RemoveRuntimeInfo), "ReadModeTitle");
        }
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Reading resumes after the base's elements, or at the section's first element if the
            // base read nothing. The order matches Serialize.
            IElement localElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            Excitation = localElement.ReadItem<double>();
            Excitation2 = sectionReader.GetNext().ReadItem<double>();
            Emission = sectionReader.GetNext().ReadItem<double>();
            Emission2 = sectionReader.GetNext().ReadItem<double>();
            ReadModeTitle = sectionReader.GetNext().ReadItem<string>();
            return true;
        }

        public override Type GetUIClassType()
        {
            return GetType();
        }
        public override Collection<double> GetWavelengthValuesList()
        {
            // A second entry appears if either second value is nonzero. For Excitation2 540 with
            // Emission2 0 the list is [Emission, Emission], because the missing emission falls
            // back to the first.
            int Wavelengehths = (Excitation2 == 0 && Emission2 == 0 ) ? 1 : 2;
            System.Collections.ObjectModel.Collection<double> emissionWavelength = new System.Collections.ObjectModel.Collection<double>();
            emissionWavelength.Add(Emission);
            if (Wavelengehths > 1)
                emissionWavelength.Add(Emission2==0 ? Emission : Emission2);
            return emissionWavelength;
        }
        public override Collection<XElement> XElements
        {
            get {
                // The count uses the same rule as GetWavelengthValuesList, so the
                // NumberOfWavelengths attribute matches the number of Wavelength children.
                int Wavelengehths = (Excitation2 == 0 && Emission2 == 0) ? 1 : 2;
                #region Wavelength 1
                XElement wavelengthSettings = new XElement("WavelengthSettings", new
                    XAttribute("NumberOfWavelengths", Wavelengehths));

                XElement wavelength = new XElement("Wavelength", new XAttribute("Index", 1));
                // A zero excitation is left out of the element entirely rather than written as 0.
                if (Excitation != 0)
                {
                    wavelength.Add(new
                      XElement("Excitation", Excitation));
                }
                wavelength.Add(new
                  XElement("Emission", Emission));
                wavelength.Add(new
                XElement("EmissionCutoff", "None"));

                wavelengthSettings.Add(wavelength);
                #endregion
                #region Wavelength 2

                if (Wavelengehths == 2)
                {
                    wavelength = new XElement("Wavelength", new XAttribute("Index", 2));
                    // The second wavelength uses Excitation2 if set, otherwise the first
                    // excitation. If both are zero, it gets no Excitation element.
                    if (Excitation2 != 0)
                    {
                        wavelength.Add(new
                          XElement("Excitation", Excitation2));
                    }
                    else if(Excitation!=0)
                    {
                        wavelength.Add(new
                          XElement("Excitation", Excitation));
                    }
                    // As in the list of values, a zero second emission repeats the first emission.
                    wavelength.Add(new
                        XElement("Emission", Emission2 == 0 ? Emission : Emission2));
                    wavelength.Add(new
                    XElement("EmissionCutoff", "None"));
                    wavelengthSettings.Add(wavelength);
                }
                #endregion
                Collection<XElement> elements = new System.Collections.ObjectModel.Collection<XElement>();
                elements.Add(wavelengthSettings);
                return (elements);
            }
        }
        /// <summary>
        /// This separator is shared by all instances and subclasses, and the summary places it
        /// between excitation and emission.
        /// </summary>
        protected static string mComma = ", ";
    }
}
