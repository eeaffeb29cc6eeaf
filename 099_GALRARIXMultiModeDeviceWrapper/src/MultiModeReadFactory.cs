/*
 * Wraps a method controller in a read object and refuses a null controller with
 * ArgumentNullException, whose parameter name comes from resources.
 */
using System;
using Apex.Extensibility.Interfaces;

namespace GALRARIX.MultiModeDeviceWrapper
{
    internal static class MultiModeReadFactory
    {
        internal static IMultiModeRead Generate(IMethodController methodController)
        {
            if (methodController == null)
            {
                throw new ArgumentNullException(Properties.Resources.MethodController); 
            }
            return  new MultiModeRead(methodController);
        }
    }
}
