/*
 * Copies a sample's name, descriptor values, step values, operators and series settings into a
 * SerializableSampleData. Operators and series direction are stored as ints, which
 * SerializableTemplatePlate casts back to MathOperator and AssignSeriesDirection when restoring
 * samples.
 */
using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    public static class SerializableSample
    {
        internal static void CopyToSerializableProperties(Sample sample, SerializableSampleData data)
        {
            data.Name = sample.Name;
            data.Description1Value = sample.Description1Value;
            data.Description2Value = sample.Description2Value;
            data.Description1StepByValue = sample.Description1StepByValue;
            data.Description2StepByValue = sample.Description2StepByValue;
            data.Description1Operator = (int)sample.Description1Operator;
            data.Description2Operator = (int)sample.Description2Operator;
            data.SeriesDirection = (int)sample.SeriesDirection;
            data.ReverseSeriesEnabled = sample.ReverseSeriesEnabled;
            data.InitialXDirection = sample.InitialXDirection;
            data.InitialYDirection = sample.InitialYDirection;
        }
    }
}
