using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Represents curve fit parameter properties that can be serialized.
    /// </summary>
    public static class SerializableCurveFitParameterData
    {
        /// <summary>
        ///Copies model properties to serializable properties of the data that will be exported.
        /// </summary>
        /// <param name="curveFitParameterInfo">Property instance from the model.</param>
        /// <param name="serializedData">Serialized data to be exported.</param>
        internal static void CopyToSerializableProperties(CurveFitParameter curveFitParameterInfo, SerializableCurveFitParameterInfo serializedData)
        {
            // The formula is stored from ParameterInputFormula, the text the user typed, and
            // restored to the same property on import.
            serializedData.ParameterName = curveFitParameterInfo.ParameterName;
            serializedData.FormulaRole = curveFitParameterInfo.FormulaRole;
            serializedData.ParameterFormula = curveFitParameterInfo.ParameterInputFormula;
            serializedData.IsConfidenceInterval = curveFitParameterInfo.IsConfidenceInterval;
        }

        /// <summary>
        /// Copies the serialized properties of the data being imported to the curve fit parameter model.
        /// </summary>
        /// <param name="serializedData">Deserialized data to be used for copying.</param>
        /// <param name="curveFitParameterInfo">Curve fit parameter model to be changed.</param>
        internal static void CopyFromDeserializableProperties(SerializableCurveFitParameterInfo serializedData, CurveFitParameter curveFitParameterInfo)
        {
            // Each field maps one to one with the export method, so the two must change together
            // to keep round trips lossless.
            curveFitParameterInfo.ParameterName = serializedData.ParameterName;
            curveFitParameterInfo.FormulaRole = serializedData.FormulaRole;
            curveFitParameterInfo.ParameterInputFormula = serializedData.ParameterFormula;
            curveFitParameterInfo.IsConfidenceInterval = serializedData.IsConfidenceInterval;
        }
    }
}
