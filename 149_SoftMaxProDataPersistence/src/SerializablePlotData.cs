/*
 * Stores one plot's styling and curve fit setup and writes and reads it as a positional sequence.
 * ParameterSettings groups a role, a formula and a confidence-interval flag, kept in a two-level
 * dictionary keyed by curve fit and then by a string key. Each dictionary level is written as a
 * count followed by key and value items. A count of 0 stands for both null and empty and reads
 * back as null. Deserialize follows Serialize's order but stops early for older versions:
 * WeightsAreInverseVariances is read above 60501, CurveFitId above 60540, and the parameter
 * dictionary from 60552.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System.Drawing.Drawing2D;

namespace SoftMaxPro.DataPersistence
{
    using Wrapper = DocumentModelWrapper;

    /// <summary>
    /// One entry of ParameterSettingsDictionary; it is written and read whole as a single item
    /// inside the dictionary layout.
    /// </summary>
    public class ParameterSettings
    {
        public Wrapper.ParameterFormulaRole Role { get; set; }

        public string Formula { get; set; }

        public bool CalculateConfidenceInterval { get; set; }
    }

    [XmlType("SerializablePlot")]
    public class SerializablePlotData : SerializableObject
    {
        [XmlAttribute]
        public string Name { get; set; }
        
        [XmlAttribute]
        public bool IsWeightingFormula { get; set; }
        [XmlAttribute]
        public bool WeightsAreInverseVariances { get; set; }
        [XmlAttribute]
        public string WeightingFormula { get; set; }

        [XmlElement]
        public Color Color { get; set; }

        [XmlElement]
        public SerializableAxisData XAxis { get; set; }

        [XmlElement]
        public SerializableAxisData YAxis { get; set; }

        [XmlElement]
        public Wrapper.FitModel IndependentCurveFit { get; set; }

        /// <summary>
        /// Has no XML attribute but is part of the positional stream, written after
        /// WeightsAreInverseVariances.
        /// </summary>
        public string CurveFitId { get; set; }

        [XmlElement]
        public SerializableCurveFitParameterInfo[] CurveFitParameters { get; set; }
        
        [XmlElement]
        public ChartSymbol SymbolStyle { get; set; }
       
        [XmlElement]
        public int SymbolSize { get; set; }

        [XmlElement]
        public System.Drawing.Drawing2D.DashStyle LineStyle { get; set; }
        
        [XmlElement]
        public float LineSize { get; set; }

        [XmlElement]
        public Dictionary<string, Dictionary<string, ParameterSettings>> ParameterSettingsDictionary { get; set; }

        /// <summary>
        /// Writes the count, then each key followed by its value; for example {"A": s1, "B": s2}
        /// becomes 2, "A", s1, "B", s2, and null writes just 0.
        /// </summary>
        private void SerializeDictionary<T>(ISectionWriter sectionWriter, Dictionary<string, T> dictionary)
        {
            if (dictionary == null)
            {
                sectionWriter.WriteItem(0);
                return;
            }
            sectionWriter.WriteItem(dictionary.Count);

            foreach (KeyValuePair<string, T> kvp in dictionary)
            {
                sectionWriter.WriteItem(kvp.Key);
                sectionWriter.WriteItem(kvp.Value);
            }
        }

        /// <summary>
        /// Reads the layout SerializeDictionary writes; a count of 0 or less returns null, so an
        /// empty saved dictionary comes back null, and a repeated key makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, T> DeserializeDictionary<T>(ISectionReader sectionReader)
        {
            Dictionary <string, T> dictionary = null;
            int count = sectionReader.GetNext().ReadItem<int>();
            if (count > 0)
            {
                dictionary = new Dictionary<string, T>();
                for (int counter = 1; counter <= count; ++counter)
                {
                    string key = sectionReader.GetNext().ReadItem<string>();
                    T value = sectionReader.GetNext().ReadItem<T>();
                    dictionary.Add(key, value);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Nests the inner layout after each outer key; for example {"fit1": {"A": s}} becomes 1,
        /// "fit1", 1, "A", s.
        /// </summary>
        private void SerializeParameterSettingsDictionary(ISectionWriter sectionWriter)
        {
            if (ParameterSettingsDictionary == null)
            {
                sectionWriter.WriteItem(0);
                return;
            }
            sectionWriter.WriteItem(ParameterSettingsDictionary.Count);//number of curve fit dictionaries, one for each curve fit.
            foreach (KeyValuePair<string, Dictionary<string, ParameterSettings>> kvp in ParameterSettingsDictionary)
            {
                sectionWriter.WriteItem(kvp.Key);
                SerializeDictionary(sectionWriter, kvp.Value);
            }
        }

        /// <summary>
        /// A count of 0 restores null; an inner dictionary saved empty comes back as a null value
        /// under its key.
        /// </summary>
        private void DeserializeParameterSettingsDictionary(ISectionReader sectionReader)
        {
            int count = sectionReader.GetNext().ReadItem<int>();
            if(count == 0)
            {
                ParameterSettingsDictionary = null;
                return;
            }
            ParameterSettingsDictionary = new Dictionary<string, Dictionary<string, ParameterSettings>>();
            for (int counter = 1; counter <= count; ++counter)
            {
                string key = sectionReader.GetNext().ReadItem<string>();
                ParameterSettingsDictionary.Add(key, DeserializeDictionary<ParameterSettings>(sectionReader));
            }
        }

        /// <summary>
        /// Items after LineSize were appended in this order and Deserialize reads them only when
        /// the version allows, so new items belong at the end.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            sectionWriter.WriteItem(Name);
            sectionWriter.WriteItem(IsWeightingFormula);
            sectionWriter.WriteItem(WeightingFormula);
            sectionWriter.WriteItem(Color);
            sectionWriter.WriteItem(XAxis);
            sectionWriter.WriteItem(YAxis);
            sectionWriter.WriteItem(IndependentCurveFit);
            sectionWriter.WriteList(CurveFitParameters);
            sectionWriter.WriteItem(SymbolStyle);
            sectionWriter.WriteItem(SymbolSize);
            sectionWriter.WriteItem(LineStyle);
            sectionWriter.WriteItem(LineSize);
            sectionWriter.WriteItem(WeightsAreInverseVariances);
            sectionWriter.WriteItem(CurveFitId);
            SerializeParameterSettingsDictionary(sectionWriter);
  
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // This class writes no base fields first, so reading starts at the first element.
            Name = sectionReader.GetFirst().ReadItem<string>();
            IsWeightingFormula = sectionReader.GetNext().ReadItem<bool>();
            WeightingFormula = sectionReader.GetNext().ReadItem<string>();
            Color = sectionReader.GetNext().ReadItem<Color>();
            XAxis = sectionReader.GetNext().ReadItem<SerializableAxisData>();
            YAxis = sectionReader.GetNext().ReadItem<SerializableAxisData>();
            IndependentCurveFit = sectionReader.GetNext().ReadItem<Wrapper.FitModel>();
            CurveFitParameters = sectionReader.GetNext().ReadList<SerializableCurveFitParameterInfo[], SerializableCurveFitParameterInfo>() as SerializableCurveFitParameterInfo[];
            SymbolStyle = sectionReader.GetNext().ReadItem<ChartSymbol>();
            SymbolSize = sectionReader.GetNext().ReadItem<int>();
            LineStyle = sectionReader.GetNext().ReadItem<System.Drawing.Drawing2D.DashStyle>();
            LineSize = sectionReader.GetNext().ReadItem<float>();

            // The items read above are read for every version; only the trailing items depend on
            // the version.
            int version = sectionReader.GetSectionObject().Version;

            if (version > 60501)  // Version that we added this field.
            {
                WeightsAreInverseVariances = sectionReader.GetNext().ReadItem<bool>();
                if (version > 60540 )
                {
                    CurveFitId = sectionReader.GetNext().ReadItem<string>();
                    if (version >= 60552)
                    {
                        DeserializeParameterSettingsDictionary(sectionReader);
                    }
                }
            }
            return true;
        }
    }
}
