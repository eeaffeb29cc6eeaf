using GALRARIX.CommonComponents.ReaderWriter;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace SoftMaxPro.DataPersistence
{
    /// <summary>
    /// Graph display settings for one graph section, written and read as a flat sequence of items
    /// whose order is the file format.
    /// </summary>
    public class SerializableGraphAppearanceData : SerializableObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or set whether or not to show symbols
        /// </summary>
        public bool ShowSymbols { get; set; }

        /// <summary>
        /// Gets or sets whether or not to show the Data Coordinates
        /// </summary>
        public bool ShowDataCoordinates { get; set; }

        /// <summary>
        /// Gets or sets whether or not to connect the points on the line graph
        /// </summary>
        public bool ConnectPoints { get; set; }

        /// <summary>
        /// Gets or sets whether or not to show major gridlines for the X-Axis
        /// </summary>
        public bool ShowXAxisMajorGridlines { get; set; }

        /// <summary>
        /// Gets or sets whether or not to show major gridlines for the Y-Axis
        /// </summary>
        public bool ShowYAxisMajorGridlines { get; set; }

        /// <summary>
        /// Gets or sets whether or not to show minor gridlines for the X-Axis
        /// </summary>
        public bool ShowXAxisMinorGridlines { get; set; }

        /// <summary>
        /// Gets or sets whether or not to show minor gridlines for the Y-Axis
        /// </summary>
        public bool ShowYAxisMinorGridlines { get; set; }

        /// <summary>
        /// Gets or sets the X-Axis label
        /// </summary>
        public string XAxisLabel { get; set; }

        /// <summary>
        /// Gets or sets the Y-Axis label
        /// </summary>
        public string YAxisLabel { get; set; }

        /// <summary>
        /// Gets or sets the minimum value allowed for the X-Axis
        /// </summary>
        public string MinimumXValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum value allowed for the X-Axis
        /// </summary>
        public string MaximumXValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value allowed for the Y-Axis
        /// </summary>
        public string MinimumYValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum value allowed for the Y-Axis
        /// </summary>
        public string MaximumYValue { get; set; }

        /// <summary>
        /// Gets or sets whether or not any of the data point's X-Value lies outside these limits, will automatically calculated 
        /// the appropriate minimum and maximum values
        /// </summary>
        public bool AutoscaleXAxis { get; set; }

        /// <summary>
        /// Gets or sets whether or not any of the data point's Y-Value lies outside these limits,
        /// will automatically calculated the appropriate minimum and maximum values
        /// </summary>
        public bool AutoscaleYAxis { get; set; }

        /// <summary>
        /// Gets or sets whether or not to set the numeric axis type to linear for X
        /// </summary>
        public bool XLinearNumericAxisType { get; set; }

        /// <summary>
        /// Gets or sets whether or not to set the numeric axis type to linear for Y
        /// </summary>
        public bool YLinearNumericAxisType { get; set; }

        /// <summary>
        /// Gets or sets whether or not to set the numeric axis type to Log for X
        /// </summary>
        public bool XLogNumericAxisType { get; set; }

        /// <summary>
        /// Gets or sets whether or not to set the numeric axis type to Log for Y
        /// </summary>
        public bool YLogNumericAxisType { get; set; }

		/// <summary>
		/// Gets or sets the title font name.
		/// </summary>
		/// <value>The title font name.</value>
		public string TitleFontName { get; set; }

		/// <summary>
		/// Gets or sets the title font size.
		/// </summary>
		/// <value>The title font size.</value>
		public int TitleFontSize { get; set; }

		/// <summary>
		/// Gets or sets the axis font.
		/// </summary>
		/// <value>The axis font.</value>
		public string AxisFontName { get; set; }

		/// <summary>
		/// Gets or sets the size of the axis font.
		/// </summary>
		/// <value>The size of the axis font.</value>
		public int AxisFontSize { get; set; }

		/// <summary>
		/// Gets or sets the title font weight.
		/// </summary>
		/// <value>The title font weight.</value>
		public bool TitleFontWeight { get; set; }

		/// <summary>
		/// Gets or sets the axis font weight.
		/// </summary>
		/// <value>The axis font weight.</value>
		public bool AxisFontWeight { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the font style is italic or not
		/// </summary>
		public bool TitleFontStyle { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the font style is italic or not
		/// </summary>
		public bool AxisFontStyle { get; set; }

        /// <summary>
        /// Gets or sets the axis type
        /// </summary>
        public SerializableAxisTypeData AxisTypeData { get; set; }

        /// <summary>
        /// Gets or sets the label style.
        /// </summary>
        public SerializableLabelStyleData LabelStyleData { get; set; }

        /// <summary>
        /// Gets or sets the Selected axis label style.
        /// </summary>
        public string SelectedAxisLabelStyle { get; set; }

        /// <summary>
        /// Gets or sets the inclination Angle.
        /// </summary>
        public int? InclinationAngle { get; set; }

        /// <summary>
        /// Gets or sets the Selected Axis type.
        /// </summary>
        public string SelectedAxisType { get; set; }

        /// <summary>
        /// Gets or sets the show all labels.
        /// </summary>
        public bool ShowAllIntervalLabels { get; set; }

        /// <summary>
        /// Gets or sets the x interval.
        /// </summary>
        public double? XInterval { get; set; }

        /// <summary>
        /// To use user Customized Axis labels
        /// </summary>
        public bool EnableCustomXAxisLabels { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show chart label or not
        /// </summary>
        public bool ShowChartLabel { get; set; }

        /// <summary>
        /// Gets or sets how many Digit should show on the curve fit label
        /// </summary>
        public int? SignificantDigit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show coordinate value on histogram graph or not
        /// </summary>
        public bool ShowVerticalBarValue { get; set; }

        /// <summary>
        /// Gets the custom X axis labels
        /// </summary>
        public Collection<SerializableCustomAxisLabelData> CustomXAxisLabels
        {
            // Read-only so the same collection instance is filled in place by ReadList during
            // loading.
            get { return mSerializableCustomXAxisLabels; }
        }

        private readonly Collection<SerializableCustomAxisLabelData> mSerializableCustomXAxisLabels = new Collection<SerializableCustomAxisLabelData>();

        #endregion

        #region Serialization/Deserialization

        /// <summary>
        /// Items are written in a fixed order that Deserialize reads back by position, so a new
        /// field must be appended at the end and guarded by a version check on read.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Removing or reordering any of these writes shifts every later item and breaks
            // reading of saved documents.
            sectionWriter.WriteItem(ShowSymbols);
            sectionWriter.WriteItem(ShowDataCoordinates);
            sectionWriter.WriteItem(ConnectPoints);

            sectionWriter.WriteItem(ShowXAxisMajorGridlines);
            sectionWriter.WriteItem(ShowYAxisMajorGridlines);

            sectionWriter.WriteItem(ShowXAxisMinorGridlines);
            sectionWriter.WriteItem(ShowYAxisMinorGridlines);

            sectionWriter.WriteItem(XAxisLabel);
            sectionWriter.WriteItem(YAxisLabel);

            sectionWriter.WriteItem(MinimumXValue);
            sectionWriter.WriteItem(MaximumXValue);

            sectionWriter.WriteItem(MinimumYValue);
            sectionWriter.WriteItem(MaximumYValue);

            sectionWriter.WriteItem(AutoscaleXAxis);
            sectionWriter.WriteItem(AutoscaleYAxis);

            sectionWriter.WriteItem(XLinearNumericAxisType);
            sectionWriter.WriteItem(YLinearNumericAxisType);
            sectionWriter.WriteItem(XLogNumericAxisType);
            sectionWriter.WriteItem(YLogNumericAxisType);

            sectionWriter.WriteItem(TitleFontName);
            sectionWriter.WriteItem(TitleFontSize);
            sectionWriter.WriteItem(AxisFontName);
            sectionWriter.WriteItem(AxisFontSize);
            sectionWriter.WriteItem(TitleFontWeight);
            sectionWriter.WriteItem(AxisFontWeight);
            sectionWriter.WriteItem(TitleFontStyle);
            sectionWriter.WriteItem(AxisFontStyle);

            // The label style and axis type are written as flat fields; LabelStyleData and
            // AxisTypeData are never written, only read from older files.
            sectionWriter.WriteItem(SelectedAxisLabelStyle);
            // InclinationAngle, XInterval and SignificantDigit are nullable here and are read back
            // as nullable values, so a null written here stays null on load.
            sectionWriter.WriteItem(InclinationAngle);
            sectionWriter.WriteItem(SelectedAxisType);
            sectionWriter.WriteItem(ShowAllIntervalLabels);
            sectionWriter.WriteItem(XInterval);
            sectionWriter.WriteItem(ShowChartLabel);
            sectionWriter.WriteItem(SignificantDigit);

            sectionWriter.WriteItem(ShowVerticalBarValue);
            sectionWriter.WriteItem(EnableCustomXAxisLabels);
            // The custom labels list is always the last item, so new fields go after it.
            sectionWriter.WriteList(CustomXAxisLabels);
        }

        /// <summary>
        /// Reads in the same order Serialize writes; fields introduced in later file versions are
        /// read only when the section version is high enough.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The version belongs to the section being read, not the running application, so older
            // documents take the older branches below.
            var sectionVersion = sectionReader.GetSectionObject().Version;

            // GetFirst positions the reader on the first item; every later read advances with
            // GetNext.
            ShowSymbols = sectionReader.GetFirst().ReadItem<bool>();
            ShowDataCoordinates = sectionReader.GetNext().ReadItem<bool>();
            ConnectPoints = sectionReader.GetNext().ReadItem<bool>();

            ShowXAxisMajorGridlines = sectionReader.GetNext().ReadItem<bool>();
            ShowYAxisMajorGridlines = sectionReader.GetNext().ReadItem<bool>();

            ShowXAxisMinorGridlines = sectionReader.GetNext().ReadItem<bool>();
            ShowYAxisMinorGridlines = sectionReader.GetNext().ReadItem<bool>();

            XAxisLabel = sectionReader.GetNext().ReadItem<string>();
            YAxisLabel = sectionReader.GetNext().ReadItem<string>();

            MinimumXValue = sectionReader.GetNext().ReadItem<string>();
            MaximumXValue = sectionReader.GetNext().ReadItem<string>();

            MinimumYValue = sectionReader.GetNext().ReadItem<string>();
            MaximumYValue = sectionReader.GetNext().ReadItem<string>();

            AutoscaleXAxis = sectionReader.GetNext().ReadItem<bool>();
            AutoscaleYAxis = sectionReader.GetNext().ReadItem<bool>();

            XLinearNumericAxisType = sectionReader.GetNext().ReadItem<bool>();
            YLinearNumericAxisType = sectionReader.GetNext().ReadItem<bool>();
            XLogNumericAxisType = sectionReader.GetNext().ReadItem<bool>();
            YLogNumericAxisType = sectionReader.GetNext().ReadItem<bool>();

            TitleFontName = sectionReader.GetNext().ReadItem<string>();
            TitleFontSize = sectionReader.GetNext().ReadItem<int>();
            AxisFontName = sectionReader.GetNext().ReadItem<string>();
            AxisFontSize = sectionReader.GetNext().ReadItem<int>();
            TitleFontWeight = sectionReader.GetNext().ReadItem<bool>();
            AxisFontWeight = sectionReader.GetNext().ReadItem<bool>();
            TitleFontStyle = sectionReader.GetNext().ReadItem<bool>();
            // Files older than 60500 stop after the font settings, so everything below keeps its
            // default values for them.
            AxisFontStyle = sectionReader.GetNext().ReadItem<bool>();

            // From 60500 the chart label, significant digit, bar value and custom label fields
            // follow the axis settings.
            if (sectionVersion >= Constants.SERIAL_VERSION_60500)
            {
                // From 60504 the label style and axis type fields are stored flat, in the same
                // order Serialize writes them.
                if(sectionVersion >= Constants.SERIAL_VERSION_60504)
                {
                    SelectedAxisLabelStyle = sectionReader.GetNext().ReadItem<string>();
                    InclinationAngle = ReadNullableItem<int>(sectionReader.GetNext());
                    SelectedAxisType = sectionReader.GetNext().ReadItem<string>();
                    ShowAllIntervalLabels = sectionReader.GetNext().ReadItem<bool>();
                    XInterval = ReadNullableItem<double>(sectionReader.GetNext());
                }
                else
                {
                    // Versions 60500 up to before 60504 stored label style and axis type as two
                    // nested objects, which are unpacked into the flat properties.
                    LabelStyleData = sectionReader.GetNext().ReadItem<SerializableLabelStyleData>();
                    AxisTypeData = sectionReader.GetNext().ReadItem<SerializableAxisTypeData>();

                    // Either nested object may be missing; then the flat properties stay at their
                    // defaults.
                    if (LabelStyleData != null)
                    {
                        SelectedAxisLabelStyle = LabelStyleData.Name;
                        InclinationAngle = LabelStyleData.InclinationAngle;
                    }

                    if (AxisTypeData != null)
                    {
                        SelectedAxisType = AxisTypeData.Name;
                        ShowAllIntervalLabels = AxisTypeData.ShowAllIntervalLabels;
                        XInterval = AxisTypeData.XInterval;
                    }
                }

                ShowChartLabel = sectionReader.GetNext().ReadItem<bool>();
                SignificantDigit = ReadNullableItem<int>(sectionReader.GetNext());

                ShowVerticalBarValue = sectionReader.GetNext().ReadItem<bool>();
                EnableCustomXAxisLabels = sectionReader.GetNext().ReadItem<bool>();  
                // Fills the existing collection, so any labels already present are not cleared
                // here.
                sectionReader.GetNext().ReadList(CustomXAxisLabels);
            }

            // Always reports success; an item missing from the file is not detected here.
            return true;
        }

        /// <summary>
        /// A null value is written as the null marker, which ReadItem of the plain value type reads
        /// as zero, so the marker is read back as null here.
        /// </summary>
        private static T? ReadNullableItem<T>(IElement element) where T : struct
        {
            if (element != null && element.Name.Equals(SerializableObjectUtilities.s_ValueNull))
            {
                return null;
            }

            return element.ReadItem<T>();
        }

        #endregion
    }
}
