/*
 * Four error categories; WorkflowException carries one of these as its ErrorType.
 */
namespace MultiStack
{
    public enum ErrorTypes
    {
        SystemFailure,
        NoBarcode,
        NoJobForPlate,
        StackFinished
    }
}
