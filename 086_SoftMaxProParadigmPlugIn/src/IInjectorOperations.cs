/*
 * Reports injectors and tubing in warning or error states as sequences of integers, and lets
 * callers set a time stamp on chosen injectors.
 */
using System.Collections.Generic;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IInjectorOperations
    {
        IEnumerable<int> InjectorsInWarningState { get; }
        IEnumerable<int> InjectorsInErrorState { get; }
        void SetTimeStampForInjectors(IEnumerable<int> injectors);
        IEnumerable<int> TubingInWarningState { get; }
        IEnumerable<int> TubingInErrorState { get; }

        /// <summary>
        /// Read-only flag; it exposes no setter here.
        /// </summary>
        bool InjectorWashModeActive { get; }
    }
}
