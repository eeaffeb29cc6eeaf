internal partial class Module1
{
    internal static unsafe uint* AllocateAlignedBuffer(uint _Count, uint* unused, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Try_aligned_allocation)
    {
        if (_Count == 0u)
            return null;
        if (_Count > 1073741823u)
            ThrowNativeError();

        uint byteCount = _Count << 2;
        if (!_Try_aligned_allocation || byteCount < 4096u)
        {
            void* plain = AllocateNative(byteCount);
            if (plain == null)
                _invalid_parameter_noinfo_noreturn();
            return (uint*)plain;
        }

        uint paddedCount = byteCount + 35u;
        if (paddedCount <= byteCount)
            ThrowNativeError();
        uint raw = (uint)AllocateNative(paddedCount);
        if (raw == 0u)
            _invalid_parameter_noinfo_noreturn();
        void* aligned = (void*)((raw + 35u) & 4294967264u);
        *(int*)((byte*)aligned - 4) = (int)raw;
        return (uint*)aligned;
    }

    /// <summary>
    /// Resets the optional value stored at byte offset 32 of the stream state, the same region that
    /// CopyFrom rebuilds; the fields before offset 32 are left untouched.
    /// </summary>
    internal static unsafe void ReleaseOptionalState(boost.io.detail.StreamState* state)
    {
        boost.OptionalStorage* storage = (boost.OptionalStorage*)((byte*)state + 32);
        ResetOptional((boost.optional_detail.OptionalValue*)storage);
    }

    /// <summary>
    /// Zeroes the three 32-bit words at offsets 0, 4 and 8 and returns the same pointer so the call
    /// can be chained.
    /// </summary>
    internal static unsafe std.VectorTriple* InitializeEmptyVector(std.VectorTriple* vector)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        return vector;
    }

    /// <summary>
    /// Same zeroing of the three words at offsets 0, 4 and 8 as InitializeEmptyVector, for the B
    /// layout.
    /// </summary>
    internal static unsafe std.VectorTripleB* InitializeEmptyVectorB(std.VectorTripleB* vector)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        return vector;
    }

    internal static unsafe boost.io.detail.RawPointer* PassThroughPointer(boost.io.detail.RawPointer* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Only DestroyRawPointer is called on _Ptr; the allocator argument plays no part.
    /// </summary>
    internal static unsafe void ReleasePointer(std.RawAllocator* allocator, boost.io.detail.RawPointer* _Ptr)
    {
        DestroyRawPointer(_Ptr);
    }

    internal static unsafe std.TypedAllocator* ReturnAllocatorArg(std.TypedAllocator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.AllocatorArg* ReturnAllocatorTag(std.AllocatorArg* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.UintAllocator* ForwardAllocatorArg(std.UintAllocator* allocator, std.AllocatorArg* _Right)
    {
        return allocator;
    }

    /// <summary>
    /// Copy-assigns one stream state into another: the first 32 bytes are copied field by field,
    /// then the optional locale at offset 32 is rebuilt through ConstructOptionalLocale instead of
    /// being copied as bytes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe boost.io.detail.StreamState* CopyFrom(boost.io.detail.StreamState* target, boost.io.detail.StreamState* source)
    {
        *(long*)target = *(long*)source;
        *(long*)((byte*)target + 8) = *(long*)((byte*)source + 8);
        *((byte*)target + 16) = *((byte*)source + 16);
        *(int*)((byte*)target + 20) = *(int*)((byte*)source + 20);
        *(int*)((byte*)target + 24) = *(int*)((byte*)source + 24);
        *(int*)((byte*)target + 28) = *(int*)((byte*)source + 28);

        // The optional at offset 32 keeps its engaged flag in its first byte and the locale 4
        // bytes further in.
        boost.OptionalStorage* sourceStorage = (boost.OptionalStorage*)((byte*)source + 32);
        boost.OptionalStorage* targetStorage = (boost.OptionalStorage*)((byte*)target + 32);
        *(byte*)targetStorage = 0;
        // The target's flag was cleared just above, so an empty source leaves the target empty;
        // only an engaged source causes a locale to be constructed in the target's storage.
        if (*(byte*)sourceStorage != 0)
            ConstructOptionalLocale((boost.optional_detail.OptionalValue*)targetStorage, (std.locale*)((byte*)sourceStorage + 4));
        return target;
    }

    internal static unsafe std.AllocatorRef* ReturnAllocatorRef(std.AllocatorRef* allocator, std.AllocatorArg* source)
    {
        return allocator;
    }

    internal static unsafe boost.io.detail.RawPointer* PassThroughWithTag(boost.io.detail.RawPointer* _Val, std.AllocationTag tag)
    {
        return _Val;
    }

    internal static unsafe void ReleaseWithAllocator(std.TypedAllocator* _Al, boost.io.detail.RawPointer* _Ptr)
    {
        DestroyRawPointer(_Ptr);
    }

    internal static unsafe boost.io.detail.RawPointer* PassThroughSource(boost.io.detail.RawPointer* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Forwards to CopyRawPointerRange with a nonscalar tag, unlike CopyScalarRange, which copies
    /// uint values as raw bytes.
    /// </summary>
    internal static unsafe boost.io.detail.RawPointer* CopyRangeWithTag(boost.io.detail.RawPointer* _First, boost.io.detail.RawPointer* _Last, boost.io.detail.RawPointer* _Dest, std.RawAllocator* _Al)
    {
        return CopyRawPointerRange(_First, _Last, _Dest, _Al, new std._Nonscalar_ptr_iterator_tag());
    }

    /// <summary>
    /// Writes _Src into the slot and returns the slot itself, so calls can be chained.
    /// </summary>
    internal static unsafe boost.io.detail.RawPointer** StorePointer(boost.io.detail.RawPointer** _Dest, boost.io.detail.RawPointer* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe uint* PassThroughUint(uint* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Copies the range from _First up to _Last as raw bytes and returns one past the last value
    /// written; e.g. 3 values give 12 bytes and a result of _Dest + 3. Because memmove is used, the
    /// source and destination may overlap.
    /// </summary>
    internal static unsafe uint* CopyUintRange(uint* _First, uint* _Last, uint* _Dest, std.UintAllocator* _Al)
    {
        uint byteCount = (uint)((_Last - _First) * 4);
        return (uint*)((byte*)memmove(_Dest, _First, byteCount) + byteCount);
    }

    internal static unsafe uint** StoreUintPointer(uint** _Dest, uint* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe boost.io.detail.RawPointer* GetPointerFromWrapper(std.PointerWrapper* wrapper)
    {
        // Reads the pointer held in the wrapper's first word.
        return *(boost.io.detail.RawPointer**)wrapper;
    }

    internal static unsafe uint* GetUintFromWrapper(std.UintWrapper* wrapper)
    {
        return *(uint**)wrapper;
    }

    /// <summary>
    /// The tag carries no data; only its type selects an overload, as with MakeScalarTag and the
    /// time point and measurement tag makers.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag MakeNonscalarTag(boost.io.detail.RawPointer* first, boost.io.detail.RawPointer* last)
    {
        return new std._Nonscalar_ptr_iterator_tag();
    }

    internal static unsafe std._Scalar_ptr_iterator_tag MakeScalarTag(uint* first, uint* last)
    {
        return new std._Scalar_ptr_iterator_tag();
    }

    internal static unsafe void ReleaseAllocatedPointer(std.TypedAllocator* allocator, boost.io.detail.RawPointer* _Ptr)
    {
        DestroyRawPointer(_Ptr);
    }

    /// <summary>
    /// Same byte copy and return value as CopyUintRange; the tag only selects this overload.
    /// </summary>
    internal static unsafe uint* CopyScalarRange(uint* _First, uint* _Last, uint* _Dest, std.UintAllocator* allocator, std._Scalar_ptr_iterator_tag tag)
    {
        uint byteCount = (uint)((_Last - _First) * 4);
        return (uint*)((byte*)memmove(_Dest, _First, byteCount) + byteCount);
    }

    /// <summary>
    /// Copy-constructs the object at _Ptr from source. A null _Ptr skips construction but still
    /// counts as success, so nothing is deleted in that case.
    /// </summary>
    internal static unsafe void ConstructWithCleanup(std.RawAllocator* allocator, boost.io.detail.RawPointer* _Ptr, boost.io.detail.RawPointer* source)
    {
        boost.io.detail.RawPointer* target = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
                CopyConstructRawPointer(_Ptr, source);
            constructed = true;
        }
        finally
        {
            // constructed is still false only when CopyConstructRawPointer threw before the
            // assignment after it ran; the memory at _Ptr is then deleted so a failed construction
            // does not leave it behind.
            if (!constructed)
                delete(target, _Ptr);
        }
    }

    /// <summary>
    /// Destroys the object, then frees its 120-byte block only when bit 0 of flags is set. With
    /// flags 0 the memory stays allocated, and in both cases the same pointer is returned.
    /// </summary>
    internal static unsafe void* DeleteWithFlag(boost.io.detail.RawPointer* pointer, uint flags)
    {
        DestroyRawPointer(pointer);
        if ((flags & 1u) != 0u)
            delete(pointer, 120u);
        return pointer;
    }

    internal static unsafe boost.io.detail.RawPointer* PassThroughArg(boost.io.detail.RawPointer* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded construction as ConstructWithCleanup: delete runs only if the copy throws, and
    /// _Al is not used.
    /// </summary>
    internal static unsafe void ConstructGuardedPointer(std.TypedAllocator* _Al, boost.io.detail.RawPointer* _Ptr, boost.io.detail.RawPointer* source)
    {
        boost.io.detail.RawPointer* target = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
                CopyConstructRawPointer(_Ptr, source);
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete(target, _Ptr);
        }
    }

    /// <summary>
    /// Identical guarded construction to ConstructGuardedPointer; the allocator argument is not
    /// used.
    /// </summary>
    internal static unsafe void ConstructGuardedPointerAlt(std.TypedAllocator* allocator, boost.io.detail.RawPointer* _Ptr, boost.io.detail.RawPointer* source)
    {
        boost.io.detail.RawPointer* target = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
                CopyConstructRawPointer(_Ptr, source);
            constructed = true;
        }
        finally
        {
            if (!constructed)
                delete(target, _Ptr);
        }
    }

    internal static unsafe CurveFitModel.FitModel GetFitModel(SampleModel.FitSettings* settings)
    {
        // The first 32-bit word of the settings is read as the fit model value.
        return (CurveFitModel.FitModel)(*(int*)settings);
    }

    internal static unsafe uint GetFitSettingsCount(SampleModel.FitSettings* settings)
    {
        // The element count comes from the pointers at offsets 4 and 8. The byte distance shifted
        // right by 5 divides by 32, so a 96-byte span gives 3.
        return (uint)((*(int*)((byte*)settings + 8) - *(int*)((byte*)settings + 4)) >> 5);
    }

    /// <summary>
    /// Orders doubles so that every NaN sorts before every number and NaNs compare equal to each
    /// other. This keeps the ordering strict and consistent, where a plain &lt; returns false for
    /// any NaN. Traced: (NaN, 1.0) is true, (1.0, NaN) is false, (NaN, NaN) is false, and (1.0,
    /// 2.0) is true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLessThanNaNSafe(double d1, double d2)
    {
        // d1 == d1 is false only when d1 is NaN.
        if (d1 == d1)
            return d2 == d2 && d1 < d2;
        // A NaN d1 is less than d2 exactly when d2 is a number.
        return d2 == d2;
    }

    /// <summary>
    /// CompareKeys, CompareKeysAlt, CompareKeysB, CompareKeysC, CompareKeysD and IsKeyLess each
    /// forward to IsStringLess, so they order keys identically.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CompareKeys(std.DataHandle* s1, std.DataHandle* s2)
    {
        return IsStringLess(s1, s2);
    }

    internal static unsafe uint GetSizedVectorCount(std.SizedVector* vector)
    {
        // Counts 32-byte elements between the pointers at offsets 0 and 4; e.g. 64 bytes give 2.
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) >> 5);
    }

    internal static unsafe SampleModel.ParameterSettings** ParameterSettingsLast(std.ParameterSettingsVector* vector)
    {
        // Returns the address of the pointer field at offset 4, not its value, so the caller can
        // read or overwrite it. ParameterSettingsFirst does the same for offset 0.
        return (SampleModel.ParameterSettings**)((byte*)vector + 4);
    }

    internal static unsafe SampleModel.ParameterSettings** ParameterSettingsFirst(std.ParameterSettingsVector* vector)
    {
        return (SampleModel.ParameterSettings**)vector;
    }

    internal static unsafe std.ParameterSettingsIterator* CastToParameterSettingsIterator(std.ParameterSettingsVector* vector)
    {
        return (std.ParameterSettingsIterator*)vector;
    }

    internal static unsafe std.ParameterSettingsIterator* CastToParameterSettingsIteratorB(std.ParameterSettingsVectorBase* vector)
    {
        return (std.ParameterSettingsIterator*)vector;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualParameterIterator(std.ParameterDataIterator* iterator, std.ParameterDataIterator* _Right)
    {
        // Two iterators are equal when they hold the same element address; only that single word
        // is compared.
        return *(int*)iterator != *(int*)_Right;
    }

    internal static unsafe std.ParameterDataIterator* AdvanceParameterData(std.ParameterDataIterator* iterator)
    {
        *(int*)iterator = *(int*)iterator + 40;
        return iterator;
    }

    internal static unsafe SampleModel.ParameterData* GetParameterDataPtr(std.ParameterDataIterator* iterator)
    {
        return *(SampleModel.ParameterData**)iterator;
    }

    internal static unsafe uint GetParameterDataCount(std.ParameterDataVector* vector)
    {
        // The byte span between the pointers at offsets 0 and 4 is divided by the 40-byte element
        // size; e.g. 120 bytes give 3.
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 40);
    }

    internal static unsafe std.ParameterDataIterator* GetParameterDataEnd(std.ParameterDataVector* vector, std.ParameterDataIterator* result)
    {
        *(int*)result = *(int*)((byte*)vector + 4);
        return result;
    }

    internal static unsafe std.ParameterDataIterator* GetParameterDataBegin(std.ParameterDataVector* vector, std.ParameterDataIterator* result)
    {
        *(int*)result = *(int*)vector;
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsEqualParameterIterator(std.ParameterDataIterator* iterator, std.ParameterDataIterator* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal static unsafe std.ParameterDataIterator* MakeParameterDataIterator(std.ParameterDataIterator* iterator, SampleModel.ParameterData* _Parg, std._Container_base0* _Pvector)
    {
        *(SampleModel.ParameterData**)iterator = _Parg;
        return iterator;
    }

    internal static unsafe SampleModel.ParameterData** ParameterDataLast(std.ParameterDataVectorBase* vector)
    {
        return (SampleModel.ParameterData**)((byte*)vector + 4);
    }

    internal static unsafe SampleModel.ParameterData** ParameterDataFirst(std.ParameterDataVectorBase* vector)
    {
        return (SampleModel.ParameterData**)vector;
    }

    internal static unsafe std.ParameterDataIteratorBase* CastToParameterDataBase(std.ParameterDataVectorBase* vector)
    {
        return (std.ParameterDataIteratorBase*)vector;
    }

    internal static unsafe std.ParameterDataIteratorBase* CastToParameterDataBaseAlt(std.ParameterDataVectorAlt* vector)
    {
        return (std.ParameterDataIteratorBase*)vector;
    }

    internal static unsafe void NoOpParameterIteratorAssign(std.ParameterDataIterator* iterator, std.ParameterDataIterator* other)
    {
    }

    /// <summary>
    /// Same ordering as IsLessThanNaNSafe: NaN sorts first, and two NaNs are not less than each
    /// other.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLessThanOrdered(double d1, double d2)
    {
        if (d1 == d1)
            return d2 == d2 && d1 < d2;
        return d2 == d2;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CompareKeysAlt(std.DataHandle* s1, std.DataHandle* s2)
    {
        return IsStringLess(s1, s2);
    }

    internal static unsafe std.DataHandle* GetSampleUnits(SampleModel.CSampleDescriptor* descriptor)
    {
        // Returns a pointer into the descriptor at offset 32 rather than a copy, so it is valid
        // only as long as the descriptor. SetSampleUnits writes this same field.
        return (std.DataHandle*)((byte*)descriptor + 32);
    }

    internal static unsafe void SetSampleUnits(SampleModel.CSampleDescriptor* descriptor, std.DataHandle* inUnits)
    {
        // AssignString replaces the contents of the field at offset 32 with inUnits.
        AssignString((std.DataHandle*)((byte*)descriptor + 32), inUnits);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFormulaFlagSet(SampleModel.CFormula* formula)
    {
        // Any nonzero byte at offset 84 counts as set.
        return *((byte*)formula + 84) != 0;
    }

    /// <summary>
    /// Writes four single-byte fields in order: the scientific-notation flag, the
    /// significant-figures flag, the decimal places and the significant figures. The format pointer
    /// is returned for chaining.
    /// </summary>
    internal static unsafe SampleModel.NumberFormat* SetNumberFormat(SampleModel.NumberFormat* format, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool useScientificNotation, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool useSignificantFigures, byte numDecimalPlaces, byte numSignificantFigures)
    {
        *(bool*)format = useScientificNotation;
        *(bool*)((byte*)format + 1) = useSignificantFigures;
        *((byte*)format + 2) = numDecimalPlaces;
        *((byte*)format + 3) = numSignificantFigures;
        return format;
    }

    /// <summary>
    /// Same NaN-first ordering as IsLessThanNaNSafe, despite the name.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLessThanFinite(double d1, double d2)
    {
        if (d1 == d1)
            return d2 == d2 && d1 < d2;
        return d2 == d2;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CompareKeysB(std.DataHandle* s1, std.DataHandle* s2)
    {
        return IsStringLess(s1, s2);
    }

    /// <summary>
    /// Copies the native double vector into a new managed array. The span from the begin pointer at
    /// offset 0 to the end pointer at offset 4 is shifted right by 3 to divide by 8, the size of a
    /// double; e.g. 40 bytes give 5 values.
    /// </summary>
    internal static unsafe double[] CopyToDoubleArray(std.DoubleVector* inVector)
    {
        int first = *(int*)inVector;
        uint count = (uint)((*(int*)((byte*)inVector + 4) - first) >> 3);
        double[] values = new double[(int)count];
        // An empty vector yields a zero-length array and skips Marshal.Copy, so its begin pointer
        // is not read from.
        if (count > 0u)
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(first), values, 0, (int)count);
        return values;
    }

    internal static unsafe void ClearDoubleStorage(std.DoubleStorage* storage)
    {
        ReleaseDoubleBuffer(storage);
    }

    internal static unsafe void ClearMeasurementStorage(std.MeasurementStorage* storage)
    {
        ReleaseMeasurementBuffer(storage);
    }

    internal static unsafe double* GetDoubleAt(std.DoubleVector* vector, uint _Pos)
    {
        // Forms the address of element _Pos by pointer arithmetic over 8-byte doubles. _Pos must
        // be below the element count, as nothing here checks it.
        return *(double**)vector + _Pos;
    }

    /// <summary>
    /// Frees a buffer of 16-byte elements and then zeroes all three words, so a second call finds a
    /// null begin and does nothing. The count passed on is taken from the pointer at offset 8, not
    /// from offset 4. DeallocateTimePointArray uses that count to tell, by total byte size, whether
    /// the block came from the aligned path.
    /// </summary>
    internal static unsafe void ReleaseDoubleBuffer(std.DoubleStorage* storage)
    {
        uint first = (uint)(*(int*)storage);
        // A null begin means no buffer was ever allocated.
        if (first != 0u)
        {
            // E.g. a span of 4096 bytes gives 256 elements, which takes the aligned branch in
            // DeallocateTimePointArray.
            DeallocateTimePointArray((SampleModel.CTimePoint*)first, (uint)((*(int*)((byte*)storage + 8) - (int)first) >> 4));
            *(int*)storage = 0;
            *(int*)((byte*)storage + 4) = 0;
            *(int*)((byte*)storage + 8) = 0;
        }
    }

    /// <summary>
    /// Same steps as ReleaseDoubleBuffer for 40-byte measurement elements, with the count found by
    /// division by 40 instead of a shift.
    /// </summary>
    internal static unsafe void ReleaseMeasurementBuffer(std.MeasurementStorage* storage)
    {
        uint first = (uint)(*(int*)storage);
        if (first != 0u)
        {
            DeallocateMeasurementArray((SampleModel.Measurement*)first, (uint)((*(int*)((byte*)storage + 8) - (int)first) / 40));
            *(int*)storage = 0;
            *(int*)((byte*)storage + 4) = 0;
            *(int*)((byte*)storage + 8) = 0;
        }
    }

    internal static unsafe void DeallocateTimePoints(std.TimePointAllocator* allocator, SampleModel.CTimePoint* _Ptr, uint _Count)
    {
        // The allocator is not consulted; the call goes straight to DeallocateTimePointArray.
        DeallocateTimePointArray(_Ptr, _Count);
    }

    internal static unsafe SampleModel.CTimePoint** TimePointsLast(std.TimePointVector* vector)
    {
        // Returns the address of the third pointer field, at offset 8. TimePointsEnd and
        // TimePointsBegin return offsets 4 and 0, the same three-word layout that
        // ReleaseDoubleBuffer reads and clears.
        return (SampleModel.CTimePoint**)((byte*)vector + 8);
    }

    internal static unsafe SampleModel.CTimePoint** TimePointsEnd(std.TimePointVector* vector)
    {
        return (SampleModel.CTimePoint**)((byte*)vector + 4);
    }

    internal static unsafe SampleModel.CTimePoint** TimePointsBegin(std.TimePointVector* vector)
    {
        return (SampleModel.CTimePoint**)vector;
    }

    internal static unsafe std.TimePointAllocator* CastToTimePointAllocator(std.TimePointVector* vector)
    {
        return (std.TimePointAllocator*)vector;
    }

    internal static unsafe void NoOpTimePointsClear(std.TimePointVector* vector)
    {
    }

    internal static unsafe void NoOpTimePointRangeAssign(std.DoubleStorage* storage, SampleModel.CTimePoint* _First, SampleModel.CTimePoint* _Last)
    {
    }

    internal static unsafe void DeallocateMeasurements(std.MeasurementAllocator* allocator, SampleModel.Measurement* _Ptr, uint _Count)
    {
        // The allocator is not consulted; the call goes straight to DeallocateMeasurementArray.
        DeallocateMeasurementArray(_Ptr, _Count);
    }

    internal static unsafe SampleModel.Measurement** MeasurementsLast(std.MeasurementVector* vector)
    {
        // Address of the pointer field at offset 8. MeasurementsEnd and MeasurementsBegin return
        // offsets 4 and 0, matching the words ReleaseMeasurementBuffer reads.
        return (SampleModel.Measurement**)((byte*)vector + 8);
    }

    internal static unsafe SampleModel.Measurement** MeasurementsEnd(std.MeasurementVector* vector)
    {
        return (SampleModel.Measurement**)((byte*)vector + 4);
    }

    internal static unsafe SampleModel.Measurement** MeasurementsBegin(std.MeasurementVector* vector)
    {
        return (SampleModel.Measurement**)vector;
    }

    internal static unsafe std.MeasurementAllocator* CastToMeasurementAllocator(std.MeasurementVector* vector)
    {
        return (std.MeasurementAllocator*)vector;
    }

    internal static unsafe void NoOpMeasurementsClear(std.MeasurementVector* vector)
    {
    }

    internal static unsafe void NoOpMeasurementRangeAssign(std.MeasurementStorage* storage, SampleModel.Measurement* _First, SampleModel.Measurement* _Last)
    {
    }

    internal static unsafe std.TimePointAllocator* CastToTimePointAllocatorBase2(std.TimePointAllocatorBase* allocator)
    {
        return (std.TimePointAllocator*)allocator;
    }

    internal static unsafe std.TimePointIteratorBase* CastToTimePointIteratorBase(std.TimePointVector* vector)
    {
        return (std.TimePointIteratorBase*)vector;
    }

    internal static unsafe void DeallocateTimePointsAlt(std.TimePointAllocatorAlt* allocator, SampleModel.CTimePoint* _Ptr, uint _Count)
    {
        DeallocateTimePointArray(_Ptr, _Count);
    }

    internal static unsafe std.MeasurementAllocator* CastToMeasurementAllocatorBase(std.MeasurementAllocatorBase* allocator)
    {
        return (std.MeasurementAllocator*)allocator;
    }

    internal static unsafe std.MeasurementIteratorBase* CastToMeasurementAllocatorAlt(std.MeasurementVector* vector)
    {
        return (std.MeasurementIteratorBase*)vector;
    }

    internal static unsafe void DeallocateMeasurementsAlt(std.MeasurementAllocatorAlt* allocator, SampleModel.Measurement* _Ptr, uint _Count)
    {
        DeallocateMeasurementArray(_Ptr, _Count);
    }

    internal static unsafe std.TimePointIteratorBase* CastToTimePointAllocatorBase3(std.TimePointAllocatorBase* allocator)
    {
        return (std.TimePointIteratorBase*)allocator;
    }

    internal static unsafe std.MeasurementIteratorBase* CastToMeasurementAllocatorBase2(std.MeasurementAllocatorBase* allocator)
    {
        return (std.MeasurementIteratorBase*)allocator;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetBoolProperty(SampleModel.CSampleContainerSection* section, std.DataHandle* key, bool* outValue)
    {
        // The property map starts at offset 700 of the section. The result and outValue are
        // whatever GetBoolPropertyValue reports for key; the double and units variants below use
        // the same map.
        return GetBoolPropertyValue((SampleModel.CPropertyMap*)((byte*)section + 700), key, outValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetDoubleProperty(SampleModel.CSampleContainerSection* section, std.DataHandle* key, double* outValue)
    {
        return GetDoublePropertyValue((SampleModel.CPropertyMap*)((byte*)section + 700), key, outValue);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetUnitsProperty(SampleModel.CSampleContainerSection* section, std.DataHandle* key, std.DataHandle* outValue)
    {
        return GetUnitsPropertyValue((SampleModel.CPropertyMap*)((byte*)section + 700), key, outValue);
    }

    internal static unsafe void DestroyTimePointRange(SampleModel.CTimePoint* _First, SampleModel.CTimePoint* _Last, std.TimePointAllocator* _Al)
    {
    }

    internal static unsafe void DestroyMeasurementRange(SampleModel.Measurement* _First, SampleModel.Measurement* _Last, std.MeasurementAllocator* _Al)
    {
    }

    /// <summary>
    /// Frees an array of 16-byte elements. Blocks of 4096 bytes or more are expected to carry their
    /// raw start address 4 bytes below the pointer, as AllocateAlignedBuffer stores it. That stored
    /// address is checked and freed instead of _Ptr.
    /// </summary>
    internal static unsafe void DeallocateTimePointArray(SampleModel.CTimePoint* _Ptr, uint _Count)
    {
        // 268435455 is the largest count whose byte size, count times 16, still fits in 32 bits.
        if (_Count > 268435455u)
            _invalid_parameter_noinfo_noreturn();
        // Uses the same 4096-byte threshold as the allocator. 256 elements make 4096 bytes and
        // take this path; 255 elements make 4080 bytes and free _Ptr directly.
        if (_Count * 16u >= 4096u)
        {
            // An aligned block must sit on a 32-byte boundary, so any of the low five bits set
            // aborts the call.
            if (((uint)_Ptr & 31u) != 0u)
                _invalid_parameter_noinfo_noreturn();
            // The raw start address is read from the word just below the aligned pointer.
            uint container = *((uint*)_Ptr - 1);
            // The raw start must lie strictly below the aligned address it was padded to.
            if (container >= (uint)_Ptr)
                _invalid_parameter_noinfo_noreturn();
            // The allocator places the aligned address 4 to 35 bytes past the raw start. Any other
            // distance aborts through _invalid_parameter_noinfo_noreturn.
            uint offset = (uint)_Ptr - container;
            if (offset < 4u || offset > 35u)
                _invalid_parameter_noinfo_noreturn();
            _Ptr = (SampleModel.CTimePoint*)container;
        }
        delete(_Ptr);
    }

    /// <summary>
    /// Same checks as DeallocateTimePointArray for 40-byte elements; 107374182 is the largest count
    /// whose byte size, count times 40, fits in 32 bits.
    /// </summary>
    internal static unsafe void DeallocateMeasurementArray(SampleModel.Measurement* _Ptr, uint _Count)
    {
        if (_Count > 107374182u)
            _invalid_parameter_noinfo_noreturn();
        // E.g. 103 elements give 4120 bytes and take the aligned branch, while 102 give 4080 bytes
        // and do not.
        if (_Count * 40u >= 4096u)
        {
            if (((uint)_Ptr & 31u) != 0u)
                _invalid_parameter_noinfo_noreturn();
            uint container = *((uint*)_Ptr - 1);
            if (container >= (uint)_Ptr)
                _invalid_parameter_noinfo_noreturn();
            uint offset = (uint)_Ptr - container;
            if (offset < 4u || offset > 35u)
                _invalid_parameter_noinfo_noreturn();
            _Ptr = (SampleModel.Measurement*)container;
        }
        delete(_Ptr);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsKeyLess(std.MapStorage* map, std.DataHandle* _Left, std.DataHandle* _Right)
    {
        return IsStringLess(_Left, _Right);
    }

    internal static unsafe std.GyIterator* CastToGyIterator(std.GyBase* source)
    {
        return (std.GyIterator*)source;
    }

    internal static unsafe std.GyIterator* CastToGyIteratorAlt(std.GyBaseAlt* source)
    {
        return (std.GyIterator*)source;
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag MakeNonscalarTagForTimePoints(SampleModel.CTimePoint* first, SampleModel.CTimePoint* last)
    {
        return new std._Nonscalar_ptr_iterator_tag();
    }

    internal static unsafe void DestroyTimePointRangeWithTag(SampleModel.CTimePoint* _First, SampleModel.CTimePoint* _Last, std.TimePointAllocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag MakeNonscalarTagForMeasurements(SampleModel.Measurement* first, SampleModel.Measurement* last)
    {
        return new std._Nonscalar_ptr_iterator_tag();
    }

    internal static unsafe void DestroyMeasurementRangeWithTag(SampleModel.Measurement* _First, SampleModel.Measurement* _Last, std.MeasurementAllocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
    }

    internal static unsafe std.ConstIterator* CopyMapNode(std.MapStorage* map, std.ConstIterator* result)
    {
        *(int*)result = *(int*)map;
        return result;
    }

    internal static unsafe std.ConstIterator* AssignMapNodeWithKey(std.MapStorage* map, std.ConstIterator* result, std.DataHandle* _Keyval)
    {
        *(void**)result = FindLowerBound(map, _Keyval);
        return result;
    }

    internal static unsafe SampleModel.CTimePoint* PassThroughTimePoint(SampleModel.CTimePoint* _Val)
    {
        return _Val;
    }

    internal static unsafe void NoOpTimePointRelease(std.TimePointAllocator* allocator, SampleModel.CTimePoint* _Ptr)
    {
    }

    internal static unsafe SampleModel.Measurement* PassThroughMeasurement(SampleModel.Measurement* _Val)
    {
        return _Val;
    }

    internal static unsafe void NoOpMeasurementRelease(std.MeasurementAllocator* allocator, SampleModel.Measurement* _Ptr)
    {
    }

    internal static unsafe SampleModel.CTimePoint* PassThroughTimePointAlloc(SampleModel.CTimePoint* _Val, std.AllocationTag tag)
    {
        return _Val;
    }

    internal static unsafe void NoOpTimePointDeallocate(std.TimePointAllocatorAlt* _Al, SampleModel.CTimePoint* _Ptr)
    {
    }

    internal static unsafe SampleModel.Measurement* PassThroughMeasurementAlloc(SampleModel.Measurement* _Val, std.AllocationTag tag)
    {
        return _Val;
    }

    internal static unsafe void NoOpMeasurementDeallocate(std.MeasurementAllocatorAlt* _Al, SampleModel.Measurement* _Ptr)
    {
    }

    internal static unsafe void NoOpTimePointDeallocateAlt(std.TimePointAllocatorAlt* allocator, SampleModel.CTimePoint* _Ptr)
    {
    }

    internal static unsafe void NoOpMeasurementDeallocateAlt(std.MeasurementAllocatorAlt* allocator, SampleModel.Measurement* _Ptr)
    {
    }

    internal static unsafe SampleModel.CPlotErrorCalculator* GetPlotErrorCalculator(SampleModel.CPlot* plot)
    {
        // Returns an interior pointer at offset 300 of the plot; no copy is made, so it lives only
        // as long as the plot.
        return (SampleModel.CPlotErrorCalculator*)((byte*)plot + 300);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLessThanNaNSafeAlt(double d1, double d2)
    {
        if (d1 == d1)
            return d2 == d2 && d1 < d2;
        return d2 == d2;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CompareKeysC(std.DataHandle* s1, std.DataHandle* s2)
    {
        return IsStringLess(s1, s2);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualWeightedIterator(std.WeightedPointIterator* iterator, std.WeightedPointIterator* _Right)
    {
        // Weighted point iterators compare by the single element address they hold.
        return *(int*)iterator != *(int*)_Right;
    }

    internal static unsafe std.WeightedPointIterator* AdvanceWeightedPoint(std.WeightedPointIterator* iterator)
    {
        *(int*)iterator = *(int*)iterator + 24;
        return iterator;
    }

    internal static unsafe CurveFitModel.WeightedDataPoint* GetWeightedPoint(std.WeightedPointIterator* iterator)
    {
        return *(CurveFitModel.WeightedDataPoint**)iterator;
    }

    internal static unsafe uint GetWeightedPointCount(std.WeightedPointVector* vector)
    {
        // The byte span is divided by 24; e.g. 72 bytes give 3 points.
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 24);
    }

    internal static unsafe std.WeightedPointIterator* GetWeightedPointEnd(std.WeightedPointVector* vector, std.WeightedPointIterator* result)
    {
        *(int*)result = *(int*)((byte*)vector + 4);
        return result;
    }

    internal static unsafe std.WeightedPointIterator* GetWeightedPointBegin(std.WeightedPointVector* vector, std.WeightedPointIterator* result)
    {
        *(int*)result = *(int*)vector;
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsEqualWeightedIterator(std.WeightedPointIterator* iterator, std.WeightedPointIterator* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal static unsafe std.WeightedPointIterator* MakeWeightedPointIterator(std.WeightedPointIterator* iterator, CurveFitModel.WeightedDataPoint* _Parg, std._Container_base0* _Pvector)
    {
        *(CurveFitModel.WeightedDataPoint**)iterator = _Parg;
        return iterator;
    }

    internal static unsafe CurveFitModel.WeightedDataPoint** WeightedPointsLast(std.WeightedPointsVectorBase* vector)
    {
        // Address of the pointer field at offset 4; WeightedPointsFirst returns offset 0, so
        // callers can overwrite either field.
        return (CurveFitModel.WeightedDataPoint**)((byte*)vector + 4);
    }

    internal static unsafe CurveFitModel.WeightedDataPoint** WeightedPointsFirst(std.WeightedPointsVectorBase* vector)
    {
        return (CurveFitModel.WeightedDataPoint**)vector;
    }

    internal static unsafe std.WeightedPointIteratorBase* CastToWeightedPointIterator(std.WeightedPointsVectorBase* vector)
    {
        return (std.WeightedPointIteratorBase*)vector;
    }

    internal static unsafe std.WeightedPointIteratorBase* CastToWeightedPointIteratorAlt(std.WeightedPointIteratorAlt* iterator)
    {
        return (std.WeightedPointIteratorBase*)iterator;
    }

    internal static unsafe void NoOpWeightedIteratorAssign(std.WeightedPointIterator* iterator, std.WeightedPointIterator* other)
    {
    }

    /// <summary>
    /// Same NaN-first ordering as IsLessThanNaNSafe.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLessThanNaNSafeB(double d1, double d2)
    {
        if (d1 == d1)
            return d2 == d2 && d1 < d2;
        return d2 == d2;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CompareKeysD(std.DataHandle* s1, std.DataHandle* s2)
    {
        return IsStringLess(s1, s2);
    }

    /// <summary>
    /// Both words are zeroed before AllocateHeadNode is called. Its result then replaces the first
    /// word, while the word at offset 4 stays 0.
    /// </summary>
    internal static unsafe std.DataNode* InitializeIntVector(std.DataNode* node)
    {
        *(int*)node = 0;
        *(int*)((byte*)node + 4) = 0;
        *(void**)node = AllocateHeadNode((std.IntBase*)node);
        return node;
    }

    /// <summary>
    /// Same initialization as InitializeIntVector; _Parg and _Al are not used.
    /// </summary>
    internal static unsafe std.IntVectorWithAlloc* InitializeIntVectorWithAlloc(std.IntVectorWithAlloc* vector, std.ParamSource* _Parg, std.AllocatorBase* _Al)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(void**)vector = AllocateHeadNode((std.IntBase*)vector);
        return vector;
    }

    internal static unsafe std.AllocatorBase* PassThroughAllocatorBase(std.AllocatorBase* allocator)
    {
        return allocator;
    }

    internal static unsafe double GetMaxResultAt56(CVMaxResults* results)
    {
        // Reads the double at byte offset 56; the neighbouring getters read offsets 64 and 48.
        return *(double*)((byte*)results + 56);
    }

    internal static unsafe double GetMaxResultAt64(CVMaxResults* results)
    {
        return *(double*)((byte*)results + 64);
    }

    internal static unsafe double GetMaxResultAt48(CVMaxResults* results)
    {
        return *(double*)((byte*)results + 48);
    }

    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        // Throws with both the primary and the nested exception attached, so neither is lost.
        throw new d.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new d.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadExceptionWithInner(string errorMessage, System.Exception innerException)
    {
        throw new d.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUninitializeHandler(System.EventHandler handler)
    {
        // Adds handler to the module uninitializer's list; RegisterUnloadEvents uses this to hook
        // process-exit cleanup.
        d.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Builds a managed Guid from the 16 native bytes: a 32-bit field and two 16-bit fields read in
    /// the machine's byte order, then eight single bytes taken as they lie.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe System.Guid ConvertNativeGuid(_GUID* guid)
    {
        byte* raw = (byte*)guid;
        return new System.Guid(*(uint*)raw, *(ushort*)(raw + 4), *(ushort*)(raw + 6), raw[8], raw[9], raw[10], raw[11], raw[12], raw[13], raw[14], raw[15]);
    }

    /// <summary>
    /// Returns true only when the recorded native entry reason is above 1.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1u;
    }

    /// <summary>
    /// The cookie argument is not read, and 0 is always returned.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in two cases: process-level native startup has not happened yet, or domain-level
    /// startup has not happened while the native startup state is still uninitialized.
    /// OnProcessExit clears both started flags, and resets the state when an exit was pending, so
    /// this can become true again afterwards.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldRunNativeStartup()
    {
        return (IsProcessStartup() && !NativeProcessStarted)
            || (IsDomainStartup() && !NativeDomainStarted && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsNativeInitialized()
    {
        // Reports the NativeStartupComplete flag as it stands.
        return NativeStartupComplete;
    }

    /// <summary>
    /// The Reset methods each return one static field to its starting value: zero, false or
    /// Progress.NotStarted.
    /// </summary>
    internal static void ResetCounterV()
    {
        ExitHandlersEnabled = 0;
    }

    internal static void ResetCounterP()
    {
        ExitInProgress = 0;
    }

    internal static void ResetFlagY()
    {
        IsInitialized = false;
    }

    internal static void ResetProgressZ()
    {
        CloseProgress = d.Progress.NotStarted;
    }

    internal static void ResetProgressW()
    {
        SeekProgress = d.Progress.NotStarted;
    }

    internal static void ResetProgressN()
    {
        ReadProgress = d.Progress.NotStarted;
    }

    internal static void ResetProgressQ()
    {
        WriteProgress = d.Progress.NotStarted;
    }

    /// <summary>
    /// The failure message is registered with the support context before InitializeNativeDomain
    /// runs. RegisterUnloadEvents follows the same order with its own message.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe void ReportAppDomainInitFailure(d.LanguageSupport* support)
    {
        SetHandleTarget((AppDomainContext*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeNativeDomain();
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void RegisterUnloadEvents(d.LanguageSupport* support)
    {
        SetHandleTarget((AppDomainContext*)support, "The C++ module failed to load during registration for the unload events.\n");
        // The handler ignores sender and e and calls OnProcessExit with a null cookie, so
        // uninitializing the module runs the same exit cleanup.
        RegisterUninitializeHandler(new System.EventHandler((sender, e) => OnProcessExit(null)));
    }

    [System.Security.SecurityCriticalAttribute()]
    internal static void OnAppExit()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callback, then clears the process-started flag. _cexit runs only when
    /// NativeExitPending is set, after which the startup state returns to uninitialized and the
    /// pending flag is cleared, so a later call does not repeat the teardown. The domain flag is
    /// cleared in every case, and the result is always 0.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe int OnProcessExit(void* cookie)
    {
        _exit_callback();
        NativeProcessStarted = false;
        if (NativeExitPending)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            NativeExitPending = false;
        }
        NativeDomainStarted = false;
        return 0;
    }
}
