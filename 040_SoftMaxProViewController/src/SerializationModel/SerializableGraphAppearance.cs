/*
 * Saves and restores a graph's appearance options. These cover symbol, gridline and label flags,
 * axis scales and ranges, title and axis fonts, the axis label style and axis type, and the list
 * of custom X-axis labels. Saving reads the options as they are. Loading rebuilds the derived
 * objects: it creates the label style and axis type by name through factories, then builds the
 * label and axis detail objects from them. When stored data lacks a value, it falls back to
 * defaults. Each custom label is handled by SerializableCustomAxisLabel.
 */
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableGraphAppearance
    {
        internal static void CopyToSerializableProperties(GraphOptions graphOptions,
            SerializableGraphAppearanceData serializableGraphAppearanceData)
        {
            serializableGraphAppearanceData.ShowSymbols = graphOptions.ShowSymbols;
            serializableGraphAppearanceData.ShowDataCoordinates = graphOptions.ShowDataCoordinates;
            serializableGraphAppearanceData.ConnectPoints = graphOptions.ConnectPoints;
            serializableGraphAppearanceData.ShowXAxisMajorGridlines = graphOptions.ShowXAxisMajorGridlines;
            serializableGraphAppearanceData.ShowYAxisMajorGridlines = graphOptions.ShowYAxisMajorGridlines;
            serializableGraphAppearanceData.ShowXAxisMinorGridlines = graphOptions.ShowXAxisMinorGridlines;
            serializableGraphAppearanceData.ShowYAxisMinorGridlines = graphOptions.ShowYAxisMinorGridlines;
            serializableGraphAppearanceData.XAxisLabel = graphOptions.XAxisLabel;
            serializableGraphAppearanceData.YAxisLabel = graphOptions.YAxisLabel;
            // Each axis scale is stored as two flags. A Linear axis gives Linear true and Log
            // false, a Log axis gives the reverse, and a scale that is neither gives false for
            // both.
            serializableGraphAppearanceData.XLinearNumericAxisType = graphOptions.XAxisScaleProperty== AxisScale.Linear;
            serializableGraphAppearanceData.YLinearNumericAxisType = graphOptions.YAxisScaleProperty== AxisScale.Linear;
            serializableGraphAppearanceData.XLogNumericAxisType = graphOptions.XAxisScaleProperty== AxisScale.Log;
            serializableGraphAppearanceData.YLogNumericAxisType = graphOptions.YAxisScaleProperty== AxisScale.Log;
            serializableGraphAppearanceData.MinimumXValue = graphOptions.MinimumXValue;
            serializableGraphAppearanceData.MaximumXValue = graphOptions.MaximumXValue;
            serializableGraphAppearanceData.MinimumYValue = graphOptions.MinimumYValue;
            serializableGraphAppearanceData.MaximumYValue = graphOptions.MaximumYValue;
            serializableGraphAppearanceData.AutoscaleXAxis = graphOptions.AutoscaleXAxis;
            serializableGraphAppearanceData.AutoscaleYAxis = graphOptions.AutoscaleYAxis;
            // Each font is flattened into four separate values (name, size, weight, style), so the
            // serializable form holds no font objects.
            serializableGraphAppearanceData.TitleFontName = graphOptions.GraphTitleFontType.FontName;
            serializableGraphAppearanceData.TitleFontSize = graphOptions.GraphTitleFontType.FontSize;
            serializableGraphAppearanceData.TitleFontWeight = graphOptions.GraphTitleFontType.FontWeight;
            serializableGraphAppearanceData.TitleFontStyle = graphOptions.GraphTitleFontType.FontStyle;
            serializableGraphAppearanceData.AxisFontName = graphOptions.GraphAxisFontType.FontName;
            serializableGraphAppearanceData.AxisFontSize = graphOptions.GraphAxisFontType.FontSize;
            serializableGraphAppearanceData.AxisFontWeight = graphOptions.GraphAxisFontType.FontWeight;
            serializableGraphAppearanceData.AxisFontStyle = graphOptions.GraphAxisFontType.FontStyle;
            // The label style and the axis type are stored by name only; loading recreates them
            // from that name through factories.
            serializableGraphAppearanceData.SelectedAxisLabelStyle = graphOptions.SelectedAxisLabelStyle.Name;
            // The inclination angle and the X interval are read from the detail objects that hang
            // off the options, not from the options directly.
            serializableGraphAppearanceData.InclinationAngle = graphOptions.AxisLabelDetails.InclinationAngle;
            serializableGraphAppearanceData.SelectedAxisType = graphOptions.SelectedAxisType.Name;
            serializableGraphAppearanceData.ShowAllIntervalLabels = graphOptions.GraphAxisDetails.ShowAllIntervalLabels;
            serializableGraphAppearanceData.XInterval = graphOptions.GraphAxisDetails.XInterval;
            serializableGraphAppearanceData.ShowChartLabel = graphOptions.ShowChartLabel;
            serializableGraphAppearanceData.SignificantDigit = graphOptions.SignificantDigit;
            serializableGraphAppearanceData.ShowVerticalBarValue = graphOptions.ShowVerticalBarValue;
            serializableGraphAppearanceData.EnableCustomXAxisLabels = graphOptions.EnableCustomXAxisLabels;

            // Labels are appended to the data's existing CustomXAxisLabels collection, which must
            // already exist. Calling this twice on one data object adds each label twice.
            foreach (CustomAxisLabel customAxisLabel in graphOptions.CustomXAxisLabels)
            {
                SerializableCustomAxisLabelData serializableCustomXAxisLabel = new SerializableCustomAxisLabelData();
                SerializableCustomAxisLabel.CopyToSerializableProperties(customAxisLabel, serializableCustomXAxisLabel);
                serializableGraphAppearanceData.CustomXAxisLabels.Add(serializableCustomXAxisLabel);
            }
        }

        internal static void CopyFromDeserializedProperties(SerializableGraphAppearanceData serializableGraphAppearanceData,
            GraphOptions graphOptions)
        {
            graphOptions.ShowSymbols = serializableGraphAppearanceData.ShowSymbols;
            graphOptions.ShowDataCoordinates = serializableGraphAppearanceData.ShowDataCoordinates;
            graphOptions.ConnectPoints = serializableGraphAppearanceData.ConnectPoints;
            graphOptions.ShowXAxisMajorGridlines = serializableGraphAppearanceData.ShowXAxisMajorGridlines;
            graphOptions.ShowYAxisMajorGridlines = serializableGraphAppearanceData.ShowYAxisMajorGridlines;
            graphOptions.ShowXAxisMinorGridlines = serializableGraphAppearanceData.ShowXAxisMinorGridlines;
            graphOptions.ShowYAxisMinorGridlines = serializableGraphAppearanceData.ShowYAxisMinorGridlines;
            graphOptions.XAxisLabel = serializableGraphAppearanceData.XAxisLabel;
            graphOptions.YAxisLabel = serializableGraphAppearanceData.YAxisLabel;
            // Only the Linear flag is read: true gives Linear and false gives Log. Data where both
            // flags are false therefore loads as Log.
            graphOptions.XAxisScaleProperty = serializableGraphAppearanceData.XLinearNumericAxisType ?
                AxisScale.Linear : AxisScale.Log;
            graphOptions.YAxisScaleProperty = serializableGraphAppearanceData.YLinearNumericAxisType ?
                AxisScale.Linear : AxisScale.Log;
            graphOptions.MinimumXValue = serializableGraphAppearanceData.MinimumXValue;
            graphOptions.MaximumXValue = serializableGraphAppearanceData.MaximumXValue;
            graphOptions.MinimumYValue = serializableGraphAppearanceData.MinimumYValue;
            graphOptions.MaximumYValue = serializableGraphAppearanceData.MaximumYValue;
            graphOptions.AutoscaleXAxis = serializableGraphAppearanceData.AutoscaleXAxis;
            graphOptions.AutoscaleYAxis = serializableGraphAppearanceData.AutoscaleYAxis;
            // The font objects on the options are updated in place, so GraphTitleFontType and
            // GraphAxisFontType must already be non-null.
            graphOptions.GraphTitleFontType.FontName = serializableGraphAppearanceData.TitleFontName;
            graphOptions.GraphTitleFontType.FontSize = serializableGraphAppearanceData.TitleFontSize;
            graphOptions.GraphTitleFontType.FontWeight = serializableGraphAppearanceData.TitleFontWeight;
            graphOptions.GraphTitleFontType.FontStyle = serializableGraphAppearanceData.TitleFontStyle;
            graphOptions.GraphAxisFontType.FontName = serializableGraphAppearanceData.AxisFontName;
            graphOptions.GraphAxisFontType.FontSize = serializableGraphAppearanceData.AxisFontSize;
            graphOptions.GraphAxisFontType.FontWeight = serializableGraphAppearanceData.AxisFontWeight;
            graphOptions.GraphAxisFontType.FontStyle = serializableGraphAppearanceData.AxisFontStyle;

            // A null style name selects the factory's default style; any other name is looked up
            // through GetLabelStyle.
            LabelStyleFactory labelStyleFactory = new LabelStyleFactory();
            graphOptions.SelectedAxisLabelStyle = serializableGraphAppearanceData.SelectedAxisLabelStyle != null
                ? labelStyleFactory.GetLabelStyle(serializableGraphAppearanceData.SelectedAxisLabelStyle)
                : labelStyleFactory.GetDefaultLabelStyle();
            // This must come after SelectedAxisLabelStyle is set, because the details object is
            // built from that style. A null angle uses the constructor without an angle.
            graphOptions.AxisLabelDetails = serializableGraphAppearanceData.InclinationAngle == null ? new AxisLabelDetails(graphOptions.SelectedAxisLabelStyle) : new AxisLabelDetails(graphOptions.SelectedAxisLabelStyle,serializableGraphAppearanceData.InclinationAngle.Value);
            // Same fallback as the label style: a null name gives the factory's default axis type.
            graphOptions.SelectedAxisType = serializableGraphAppearanceData.SelectedAxisType != null
                ? new AxisTypeFactory().GetAxisType(serializableGraphAppearanceData.SelectedAxisType)
                : new AxisTypeFactory().GetDefaultAxisType();
            // The axis details are built from the axis type just chosen. When XInterval is null,
            // the type-only constructor is used and the stored ShowAllIntervalLabels flag is not
            // passed on.
            graphOptions.GraphAxisDetails = serializableGraphAppearanceData.XInterval !=null ? new AxisTypeDetails(graphOptions.SelectedAxisType, serializableGraphAppearanceData.XInterval.Value, serializableGraphAppearanceData.ShowAllIntervalLabels) : new AxisTypeDetails(graphOptions.SelectedAxisType);
            graphOptions.ShowChartLabel = serializableGraphAppearanceData.ShowChartLabel;
            // Data without a significant digit count loads as 2.
            graphOptions.SignificantDigit = serializableGraphAppearanceData.SignificantDigit ?? 2;
            graphOptions.ShowVerticalBarValue = serializableGraphAppearanceData.ShowVerticalBarValue;
            graphOptions.EnableCustomXAxisLabels = serializableGraphAppearanceData.EnableCustomXAxisLabels;

            // The custom label collection may be null in loaded data; in that case no labels are
            // added.
            if (serializableGraphAppearanceData.CustomXAxisLabels != null)
            {
                foreach (SerializableCustomAxisLabelData serializableCustomXAxisLabel in
                    serializableGraphAppearanceData.CustomXAxisLabels)
                {
                    // These are placeholder values. The copy below overwrites them with the stored
                    // name, alias, data value and axis type.
                    CustomAxisLabel customAxisLabel = new CustomAxisLabel(0.0,string.Empty,string.Empty,"");
                    SerializableCustomAxisLabel.CopyFromDeserializedProperties(serializableCustomXAxisLabel, customAxisLabel);
                    // Labels are added to the existing list without clearing it first. If the
                    // options already hold labels, those stay in front of the loaded ones.
                    graphOptions.CustomXAxisLabels.Add(customAxisLabel);
                }
            }
        }
    }
}
