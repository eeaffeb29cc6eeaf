/*
 * Lets callers set a sample's numerical descriptor value by index.
 */
using System;

namespace DocumentModelInterface
{
    public interface ISample
    {
        void SetNumericalDescriptorValue(UInt32 descriptorIndex, Double value);
    }
}
