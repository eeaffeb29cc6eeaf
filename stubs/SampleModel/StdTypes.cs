// Stand-in for the C++ standard library and boost objects as the native sample model lays them
// out (32-bit): a vector is three pointers (first, last, end of capacity), an iterator one
// pointer, an allocator or tag an empty byte.
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// These structs carry only a size and no fields, unlike the C++ vectors, strings and iterators
    /// they imitate, which hold pointers and data; nothing can be read out of one here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct VectorTriple { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct VectorTripleB { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct SizedVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct DoubleVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct DoubleStorage { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct MeasurementVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct MeasurementStorage { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct TimePointVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ParameterDataVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ParameterDataVectorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ParameterDataVectorAlt { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ParameterSettingsVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ParameterSettingsVectorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct WeightedPointVector { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct WeightedPointsVectorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct IntVectorWithAlloc { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct StringVector { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct MapStorage { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct DataNode { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct IntBase { }
    /// <summary>A std::string (basic_string, 28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)] public struct DataHandle { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct locale { }

    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ParameterDataIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ParameterDataIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ParameterSettingsIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct WeightedPointIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct WeightedPointIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct WeightedPointIteratorAlt { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct TimePointIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct MeasurementIteratorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct GyIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct GyBase { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct GyBaseAlt { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct PointerWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct UintWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ParamSource { }

    public struct RawAllocator { }
    public struct TypedAllocator { }
    public struct UintAllocator { }
    public struct AllocatorArg { }
    public struct AllocatorRef { }
    public struct AllocatorBase { }
    public struct AllocationTag { }
    public struct TimePointAllocator { }
    public struct TimePointAllocatorAlt { }
    public struct TimePointAllocatorBase { }
    public struct MeasurementAllocator { }
    public struct MeasurementAllocatorAlt { }
    public struct MeasurementAllocatorBase { }
    public struct _Container_base0 { }
    public struct _Nonscalar_ptr_iterator_tag { }
    public struct _Scalar_ptr_iterator_tag { }
}

namespace boost
{
    /// <summary>boost::optional storage: an initialized flag, then the value at offset 4.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct OptionalStorage { }

    namespace optional_detail
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)] public struct OptionalValue { }
    }

    namespace io.detail
    {
        /// <summary>boost::io::detail stream state: fields up to 32, then an optional locale.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 44)] public struct StreamState { }
        /// <summary>A 120-byte format item.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 120)] public struct RawPointer { }
    }
}
