/*
 * Stores a parameter string per operation id through a getter and setter pair, and is cloneable.
 */
using System;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public interface IExternalDataOperationSettings : ICloneable
    {
        string GetParametersForExternalOperation(string operationId);
        void SetParametersForExternalOperation(string operationId, string operationParameters);
    }
}
