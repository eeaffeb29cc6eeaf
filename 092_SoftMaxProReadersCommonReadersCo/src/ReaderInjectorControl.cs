/*
 * Declares injector operation kinds, a completion callback delegate and an interface that starts
 * or stops injector operations.
 */
using SoftMaxPro.ReaderInterface;
using System;

namespace SoftMaxPro.Readers.CommonReadersControls.Interface
{
    public enum InjectorOperations
    {
        Wash,
        Prime,
        Reverse,
    };

    /// <summary>
    /// The single argument is untyped, so a callback must know which object type the operation
    /// passes in.
    /// </summary>
    public delegate void OperationCallback(Object obj);

    public interface IReaderInjectorControl
    {
        /// <summary>
        /// Injectors are picked through two bool arrays, one for P and one for M injectors.
        /// </summary>
        CommandResponse PerformInjectorOperation(InjectorOperations operation, 
                                                 bool[] pInjectors, 
                                                 bool[] mInjectors, 
                                                 int numberOfInjections,
                                                 int injSpeed,
                                                 bool useWash,
                                                 bool emptyLines,
                                                 OperationCallback doneCallback);
        void StopInjectorOperations();
    }
}
