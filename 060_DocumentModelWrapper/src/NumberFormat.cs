/*
 * Managed number format whose five fields are filled from native bytes, from explicit values
 * passed to the base, or copied from another format by Set.
 */
using System;
using System.Runtime.InteropServices;
using SampleModel;

namespace DocumentModelWrapper
{
    public partial class NumberFormat : DocumentModelInterface.NumberFormatBase
    {
        public unsafe NumberFormat(SampleModel.NumberFormat* inNumberFormat)
        {
            mUseScientificNotation = *(Byte*)(inNumberFormat) != 0;
            // Byte 1 selects the mode: zero means decimal places and nonzero means significant
            // figures, so exactly one of the two flags is true.
            mUseDecimalPlaces = *((Byte*)inNumberFormat + 1) == 0;
            // Bytes 2 and 3 hold the two counts, and both are read whichever mode byte 1 picks.
            mNumDecimalPlaces = *((Byte*)inNumberFormat + 2);
            mUseSignificantFigures = *((Byte*)inNumberFormat + 1) != 0;
            mNumSignificantFigures = *((Byte*)inNumberFormat + 3);
        }
        public NumberFormat(
             [MarshalAs(UnmanagedType.U1)] bool useScientificNotation,
            [MarshalAs(UnmanagedType.U1)] bool useDecimalPlaces,
            byte numDecimalPlaces,
            [MarshalAs(UnmanagedType.U1)] bool useSignificantFigures,
            byte numSignificantFigures) : base(useScientificNotation, useDecimalPlaces, numDecimalPlaces, useSignificantFigures, numSignificantFigures)
        {
        }
        public NumberFormat( )
        {
        }
        public void Set(DocumentModelInterface.NumberFormatBase inNumberFormatBase)
        {
            // Copies field by field with no checks, so both flags can end up true or both false if
            // the source has them that way.
            mUseScientificNotation = inNumberFormatBase.mUseScientificNotation;
            mUseDecimalPlaces = inNumberFormatBase.mUseDecimalPlaces;
            mNumDecimalPlaces = inNumberFormatBase.mNumDecimalPlaces;
            mUseSignificantFigures = inNumberFormatBase.mUseSignificantFigures;
            mNumSignificantFigures = inNumberFormatBase.mNumSignificantFigures;
        }
    }
}
