/*
 * Holds iD5 tune-wavelength settings: a filter-or-monochromator choice for excitation and for
 * emission, plus FRET, TR-FRET and FP flags. With FRET or TR-FRET set, the wavelength list and the
 * XML output include a second emission wavelength that shares one excitation. Serialize writes the
 * extra values after the base values, and Deserialize reads them back in that order. The three
 * flags are looked up by name, so data without them still loads. Equality and hashing compare the
 * filter choices and the FRET flags on top of the base.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReadersiD5.Properties;
using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using Apex.Device.Methods;

namespace SoftMaxPro.ReadersiD5.Settings
{
    public class ReadersiD5WavelengthSettings : ParadigmTuneWavelengthSettings
    {
        public ReadersiD5WavelengthSettings()
            : base()
        {
            // Bandwidth settings start as a new default ParadigmBandwidthSettings object.
            BandwidthSettings = new ParadigmBandwidthSettings();
        }

        public ReadersiD5WavelengthSettings(ReadersiD5WavelengthSettings originalObject)
           : base(originalObject)
        {
            // After the base copy, the two filter choices and the three flags are copied from the
            // original.
            UseExcitationFilter = originalObject.UseExcitationFilter;
            UseEmissionFilter = originalObject.UseEmissionFilter;
            IsTrfFret = originalObject.IsTrfFret;
            IsFret = originalObject.IsFret;
            IsFP = originalObject.IsFP;
        }

        public bool IsFret { get; set; }

        public bool IsTrfFret { get; set; }

        public WavelengthSource UseEmissionFilter { get; set; }

        public WavelengthSource UseExcitationFilter { get; set; }

        /// <summary>
        /// Serialize all wavelength settings properties
        /// </summary>
        /// <param name="sectionWriter">The bag object that holds the data values</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // The two filter choices follow the base values directly, in the positional order
            // Deserialize reads them back; the flags follow under their own names.
            SerializableObjectUtilities.WriteItem(sectionWriter, UseEmissionFilter, "UseEmissionFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, UseExcitationFilter, "UseExcitationFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsTrfFret, "IsTrfFret");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsFret, "IsFret");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsFP, "IsFP");
        }

        /// <summary>
        /// Deserialize all wavelength settings properties
        /// </summary>
        /// <param name="sectionReader">The bag object that holds the data values</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base reports that it read its values, the next element is the first one
            // belonging to this class; otherwise reading starts from the first element of the
            // section.
            IElement tmp = (base.Deserialize(sectionReader)) ?
                sectionReader.GetNext() : sectionReader.GetFirst();

            UseEmissionFilter = SerializableObjectUtilities.ReadItem<WavelengthSource>(tmp);
            UseExcitationFilter = SerializableObjectUtilities.ReadItem<WavelengthSource>(sectionReader.GetNext());

            long position;
            // The flags are looked up by name, so a section lacking any of them leaves that flag
            // at its current value.
            IElement element = sectionReader.GetElement(nameof(IsTrfFret), 0, out position);
            if (element != null)
                IsTrfFret = SerializableObjectUtilities.ReadItem<bool>(element);

            element = sectionReader.GetElement(nameof(IsFret), 0, out position);
            if (element != null)
                IsFret= SerializableObjectUtilities.ReadItem<bool>(element);

            element = sectionReader.GetElement(nameof(IsFP), 0, out position);
            if (element != null)
                IsFP = SerializableObjectUtilities.ReadItem<bool>(element);

            return true;
        }

        public object Clone()
        {
            // Activator calls the runtime type's constructor that takes this object, so a TR-FRET
            // instance is copied through its own copy constructor.
            object clone = Activator.CreateInstance(GetType(), this);
            return clone;
        }

        /// <summary>
        /// Overridden to aloow HashMap to compare set of different instances of this object
        /// </summary>
        /// <returns>Hash code value</returns>
        public override int GetHashCode()
        {
            int hash = base.GetHashCode();
            // Each field adds one of two constants to the base hash. For example, Filter
            // excitation, non-Filter emission, FRET on and TR-FRET off add 90 + 198 + 101 + 7 =
            // 396. IsFP is not included, matching Equals.
            hash += UseExcitationFilter == WavelengthSource.Filter ? 90 : 98;
            hash += UseEmissionFilter == WavelengthSource.Filter ? 190 : 198;
            hash += IsFret ? 101 : 2;
            hash += IsTrfFret ? 109 : 7;
            return hash;
        }

        public override bool Equals(object obj)
        {
            // Objects must pass the same-type check and base equality, and then the filter choices
            // and the FRET and TR-FRET flags must match; IsFP is not compared.
            if (!BasicEquality.AreSameTypeCompare(this, obj))
                return false;

            if (!base.Equals(obj))
                return false;

            ReadersiD5WavelengthSettings objOther = obj as ReadersiD5WavelengthSettings;
            if (UseExcitationFilter != objOther?.UseExcitationFilter)
                return false;

            if (UseEmissionFilter != objOther?.UseEmissionFilter)
                return false;

            if (IsFret != objOther?.IsFret)
                return false;

            if (IsTrfFret != objOther?.IsTrfFret)
                return false;

            return true;
        }

        /// <summary>
        /// Gets a settings summary.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // With one wavelength pair, Excitation2 is overwritten with Excitation before the
                // summary is built, so reading this property changes the object.
                if (NrOfWavelengthPairs == 1)
                    Excitation2 = Excitation;
                string filterMono = Resources.Excitation + " ";
                IParameterBase parameters = base.ParameterSummary;
                filterMono += UseExcitationFilter == WavelengthSource.Filter ? Resources.Filter : Resources.Mono;
                filterMono += ", " + Resources.Emission + " "; 
                filterMono += UseEmissionFilter == WavelengthSource.Filter ? Resources.Filter : Resources.Mono;
                // The Type entry is added only when the built text contains the Filter resource
                // string, so a filter on either side adds it and an all-monochromator setup adds
                // nothing.
                if (filterMono.Contains(Resources.Filter))
                    (parameters as ParameterSuite).AddParameter(new ValueParameter(null, "FilterMonoID", "Type", filterMono, ""));

                return parameters;
            }
        }

        public override Collection<double> GetWavelengthValuesList()
        {
            Collection<double> wlValues = new Collection<double>();
            wlValues.Add(Emission);
            // Only emission wavelengths are listed: one normally, two for FRET or TR-FRET.
            if (IsFret || IsTrfFret)
                wlValues.Add(Emission2);

            return wlValues;
        }

        public override System.Collections.ObjectModel.Collection<XElement> XElements
        {
            get
            {
                // add a wavelength element for each wavelength
                XElement wlsNode = new XElement("WavelengthSettings");
                // For FRET or TR-FRET the result is one WavelengthSettings element with
                // NumberOfWavelengths 2 and Wavelength children at Index 1 and 2. Both children
                // carry the same Excitation, with Emission and Emission2 respectively; otherwise
                // only Index 1 is written.
                wlsNode.Add(new XAttribute("NumberOfWavelengths", (IsFret || IsTrfFret) ? 2 : 1));

                XElement wlNode = new XElement("Wavelength");
                wlNode.Add(new XAttribute("Index", 1));
                wlNode.Add(new XElement("Excitation", Excitation));
                wlNode.Add(new XElement("Emission", Emission));
                wlNode.Add(new XElement("EmissionCutoff", "None"));
                wlsNode.Add(wlNode);

                if (IsFret || IsTrfFret)
                {
                    // excitation wavelengths are the same
                    wlNode = new XElement("Wavelength");
                    wlNode.Add(new XAttribute("Index", 2));
                    wlNode.Add(new XElement("Excitation", Excitation));
                    wlNode.Add(new XElement("Emission", Emission2));
                    wlNode.Add(new XElement("EmissionCutoff", "None"));
                    wlsNode.Add(wlNode);
                }

                Collection<XElement> result = new Collection<XElement>();
                result.Add(wlsNode);
                return result;
            }
        }
    }
}
