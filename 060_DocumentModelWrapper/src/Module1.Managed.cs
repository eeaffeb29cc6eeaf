/// <summary>
/// The module's managed conversions of native vectors into managed arrays.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Copies each 40-byte parameter record into a managed ParameterData, in vector order.
    /// </summary>
    internal static unsafe DocumentModelWrapper.ParameterData[] CopyToParameterDataArray(std.ParameterDataVector* inVector)
    {
        DocumentModelWrapper.ParameterData[] result = new DocumentModelWrapper.ParameterData[(int)GetParameterDataCount(inVector)];
        std.ParameterDataIterator iterator;
        std.ParameterDataIterator end;
        GetParameterDataBegin(inVector, &iterator);
        GetParameterDataEnd(inVector, &end);
        for (int i = 0; IsNotEqualParameterIterator(&iterator, &end); i++)
        {
            result[i] = new DocumentModelWrapper.ParameterData(GetParameterDataPtr(&iterator));
            AdvanceParameterData(&iterator);
        }
        return result;
    }

    /// <summary>
    /// The graph's parameter results come in the same vector layout as a plot's.
    /// </summary>
    internal static unsafe DocumentModelWrapper.ParameterData[] dve(std.ParameterDataVector* inVector)
    {
        return CopyToParameterDataArray(inVector);
    }

    /// <summary>
    /// Copies each 24-byte weighted point into a managed WeightedDataPoint, in vector order.
    /// </summary>
    internal static unsafe DocumentModelWrapper.WeightedDataPoint[] CopyToWeightedDataPointArray(std.WeightedPointVector* inVector)
    {
        DocumentModelWrapper.WeightedDataPoint[] result = new DocumentModelWrapper.WeightedDataPoint[(int)GetWeightedPointCount(inVector)];
        std.WeightedPointIterator iterator;
        std.WeightedPointIterator end;
        GetWeightedPointBegin(inVector, &iterator);
        GetWeightedPointEnd(inVector, &end);
        for (int i = 0; IsNotEqualWeightedIterator(&iterator, &end); i++)
        {
            result[i] = new DocumentModelWrapper.WeightedDataPoint(GetWeightedPoint(&iterator));
            AdvanceWeightedPoint(&iterator);
        }
        return result;
    }

    internal static unsafe string[] ConvertToStringArray(std.StringVector* inVector)
    {
        string[] result = new string[(int)GetStringVectorCount(inVector)];
        for (uint i = 0; i < result.Length; i++)
        {
            result[i] = GetStringVectorItem(inVector, i);
        }
        return result;
    }

    internal static unsafe DocumentModelWrapper.WellLocation[] CopyBlankLocations(SampleModel.CSampleContainerSection* section)
    {
        DocumentModelWrapper.WellLocation[] result = new DocumentModelWrapper.WellLocation[(int)GetSampleContainerBlankCount(section)];
        for (uint i = 0; i < result.Length; i++)
        {
            result[i] = new DocumentModelWrapper.WellLocation(GetSampleContainerBlankAt(section, i));
        }
        return result;
    }
}
