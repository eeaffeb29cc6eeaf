/*
 * Saves and loads a graph section's settings in a fixed item order through the section reader and
 * writer. Serialize writes the base section data, then plots, title, fit and confidence settings,
 * appearance data, global fit parameters, and finally the graph type and fields added later.
 * Deserialize reads the same items back in that order, checking the stored section version before
 * each later field so older files still load. Fields they lack keep their default values. The same
 * properties also carry XML serialization attributes.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System;

namespace SoftMaxPro.DataPersistence
{
    [XmlTypeAttribute("SerializableGraphSection")]    
    public class SerializableGraphSectionData : SerializableBaseSectionData
    {

        #region Public Properties

		#region For Export graph csv / txt file

		/// <summary>
		/// Gets or sets the Plots
		/// </summary>
		[XmlElement(typeof(SerializablePlotData), ElementName = "Plot")]
		public Collection<SerializablePlotData> Plots
		{
			get { return mPlots; }
		}
		/// <summary>
		/// Only ever filled, never replaced. The property exposes just a getter, and Deserialize
		/// appends to this same instance through ReadList.
		/// </summary>
		private Collection<SerializablePlotData> mPlots = new Collection<SerializablePlotData>();

        [XmlAttribute]
        public string GraphTitle { get; set; }

        [XmlAttribute]
        public DocumentModelWrapper.FitModel SelectedCurveFit
        {
            get;set;
        }

        /// <summary>
        /// This has no XmlAttribute, so XML serialization writes it as a child element rather than
        /// an attribute.
        /// </summary>
        public string SelectedCurveFitId { get; set; }

        [XmlAttribute]
        public DocumentModelWrapper.GraphType SelectedGraphType { get; set; }

        [XmlAttribute]
        public bool IsGlobalFit { get; set; }

        [XmlAttribute]
        public bool IsCalculateRelativePotencyConfidenceInterval{get; set;}

        [XmlAttribute]
        public DocumentModelWrapper.ConfidenceIntervalMethod SelectedConfidenceIntervalMethod{get; set;}

        [XmlAttribute]
        public double ConfidenceLevelSignificance { get; set; }
        
        [XmlAttribute]
        public bool IsCalculateParameterDependencies { get; set; }

        [XmlAttribute]
        public uint ReferencePlotIndex { get; set; }

		#endregion

		/// <summary>
		/// Gets or sets the GraphAppearanceData
		/// </summary>
		[XmlElement]
		public SerializableGraphAppearanceData GraphAppearanceData { get; set; }

		/// <summary>
		/// Gets the global fit parameters
		/// </summary>
		[XmlElement(typeof(SerializableCurveFitParameterInfo), ElementName = "CurveFitParameter")]
		public Collection<SerializableCurveFitParameterInfo> GlobalFitParameters
		{
			get { return mGlobalFitParameters; }
		}
		private Collection<SerializableCurveFitParameterInfo> mGlobalFitParameters = new Collection<SerializableCurveFitParameterInfo>();

        [XmlAttribute]
        public string CurveFitResultExpanded { get; set; }

        [XmlAttribute]
        public bool CalculateConfidenceBand { get; set; }

        [XmlAttribute]
        public bool CalculatePredictionBand { get; set; }

        #endregion

        #region Serialization/Deserialization

        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Base items go first because base.Deserialize consumes them before this class reads
            // Plots.
            base.Serialize(sectionWriter);

			#region For export graph versus plate

			// Each write has a matching read at the same position in Deserialize. Inserting an
			// item in the middle would shift every later read.
			sectionWriter.WriteList(Plots);

            sectionWriter.WriteItem(GraphTitle);

            sectionWriter.WriteItem(SelectedCurveFit);

            sectionWriter.WriteItem(IsGlobalFit);
            sectionWriter.WriteItem(IsCalculateRelativePotencyConfidenceInterval);
            sectionWriter.WriteItem(SelectedConfidenceIntervalMethod);
            sectionWriter.WriteItem(ConfidenceLevelSignificance);
            sectionWriter.WriteItem(IsCalculateParameterDependencies);
            sectionWriter.WriteItem(ReferencePlotIndex);

			#endregion

			// Written as one nested item whose own Serialize and Deserialize handle its fields and
			// version checks.
			sectionWriter.WriteItem(GraphAppearanceData);
			sectionWriter.WriteList(GlobalFitParameters);

            // Deserialize reads these trailing items only when the section version is new enough.
            // New fields belong after them, each gated by its own version check.
            sectionWriter.WriteItem(SelectedGraphType);
            sectionWriter.WriteItem(CurveFitResultExpanded);
            sectionWriter.WriteItem(SelectedCurveFitId);
            sectionWriter.WriteItem(CalculateConfidenceBand);
            sectionWriter.WriteItem(CalculatePredictionBand);
        }
        
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The returned flag tells whether base items were read. If true, the reader sits past
            // them and Plots is read with GetNext; if false, Plots is the first element.
            var deserializeBaseInfo = base.Deserialize(sectionReader);
            var sectionVersion = sectionReader.GetSectionObject().Version;

            (deserializeBaseInfo ? sectionReader.GetNext() : sectionReader.GetFirst()).ReadList(Plots);
            GraphTitle = sectionReader.GetNext().ReadItem<string>();

            SelectedCurveFit = sectionReader.GetNext().ReadItem<DocumentModelWrapper.FitModel>();

            IsGlobalFit = sectionReader.GetNext().ReadItem<bool>();
            IsCalculateRelativePotencyConfidenceInterval = sectionReader.GetNext().ReadItem<bool>();
            SelectedConfidenceIntervalMethod =
                sectionReader.GetNext().ReadItem<DocumentModelWrapper.ConfidenceIntervalMethod>();
            ConfidenceLevelSignificance = sectionReader.GetNext().ReadItem<double>();
            IsCalculateParameterDependencies = sectionReader.GetNext().ReadItem<bool>();
            ReferencePlotIndex = sectionReader.GetNext().ReadItem<uint>();

			GraphAppearanceData = sectionReader.GetNext().ReadItem<SerializableGraphAppearanceData>();
			sectionReader.GetNext().ReadList(GlobalFitParameters);

            if (sectionVersion >= Constants.SERIAL_VERSION_60500)
			{
                // Sections from SERIAL_VERSION_60503 onward store the graph type as an enum.
                // Sections from 60500 up to that version store it as a string.
                if (sectionVersion >= Constants.SERIAL_VERSION_60503)
                {
                    SelectedGraphType = sectionReader.GetNext().ReadItem<DocumentModelWrapper.GraphType>();
                }
                else
                {
                    DocumentModelWrapper.GraphType type;
                    // The TryParse result is ignored, so a null or unparsable string leaves type
                    // at default(GraphType).
                    Enum.TryParse(sectionReader.GetNext().ReadItem<string>(), out type);
                    SelectedGraphType = type;
                }

                CurveFitResultExpanded = sectionReader.GetNext().ReadItem<string>();
            }

            // This check uses strict greater-than, unlike the others. A section whose version
            // equals SERIAL_VERSION_60540 has no curve fit id and keeps it null.
            if (sectionVersion > Constants.SERIAL_VERSION_60540)
            {
                SelectedCurveFitId = sectionReader.GetNext().ReadItem<string>();
                // Between the two versions, only the id is read, so both band flags stay false.
                if (sectionVersion >= Constants.SERIAL_VERSION_60552)
                {
                    CalculateConfidenceBand = sectionReader.GetNext().ReadItem<bool>();
                    CalculatePredictionBand = sectionReader.GetNext().ReadItem<bool>();
                }
            }

            // Returns true whichever version branches ran.
            return true;
        }

        #endregion
    }
}
