/*
 * Operation outcome expressed as success, canceled and error flags; IOperationStateError adds the
 * IComponentError that describes the failure.
 */
#region Using Directives

using GALRARIX.CommonComponents.ErrorHandling;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IOperationState
    {
        bool IsSuccess { get; }

        bool IsCanceled { get; }

        bool IsError { get; }
    }

    internal interface IOperationStateError : IOperationState
    {
        IComponentError Error { get; }
    }
}
