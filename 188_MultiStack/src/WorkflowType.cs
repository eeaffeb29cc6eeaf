/*
 * Two workflow modes, sequence-driven or barcode-driven, read through
 * IConfigProvider.WorkflowType.
 */
namespace MultiStack
{
    public enum WorkflowType
    {
        SequenceDriven,
        BarcodeDriven
    }
}
