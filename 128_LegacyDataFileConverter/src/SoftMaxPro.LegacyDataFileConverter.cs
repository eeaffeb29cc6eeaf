/*
 * Reads fields out of native document structures by fixed byte offsets, and translates legacy
 * integer codes and font ids into the managed document model's values. Each pointer accessor adds
 * a constant to a structure's address and reinterprets the bytes there as an int, short, double,
 * flag byte or stored pointer. Callers use these to walk from a plate data block to its read and
 * fluidic settings, between sections and bodies, and from a graph body to its analysis graph. A
 * few predicates combine several read-settings fields into one decision, and the conversion
 * methods map codes through switch tables that fall back to a default for unlisted codes.
 * ApplyCurrentStyle is the one method that changes managed UI state: it selects a span of a WPF
 * RichTextBox and applies a font family or underline taken from a native style element.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Documents;
using static LegacyDataFileConverter.UnmanagedPointer;

/// <summary>
/// All members are static. Every pointer method assumes a non-null pointer to a block that reaches
/// at least its highest offset plus the size of the value read, because none of them checks for
/// null or length. Flag accessors treat any non-zero byte as true, so 0x01 and 0xFF both read as
/// set. Enum accessors cast the stored int without checking that it names a defined member, so a
/// stored 99 comes back as member 99.
/// </summary>
internal class Module1
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity removes the unmanaged-code permission check that would
    /// otherwise run on each call. Within this class only GetGraphBodyInt244 calls it, passing the
    /// same graph body it then reads from.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void PrepareGraphBody(CSGraphBody* graphBody);

    /// <summary>
    /// GetBody dereferences the pointer stored 36 bytes into a section. GetSection reads a section
    /// pointer stored 4 bytes into a body. Together they let callers step from a section to a body
    /// and from a body to a section. Whatever address is stored is returned unchanged, null
    /// included.
    /// </summary>
    internal static unsafe CSBaseBody* GetBody(CSBaseSection* s)
    {
        return *(CSBaseBody**)((byte*)s + 36);
    }

    internal static unsafe int GetDocInt36(CSDoc* s)
    {
        return *(int*)((byte*)s + 36);
    }

    /// <summary>
    /// GetBaseBodyFlag9, 10 and 11 read three adjacent single bytes, and each is tested for
    /// non-zero on its own. A byte of 0x02 at offset 10 reads as true from GetBaseBodyFlag10 and
    /// has no effect on the other two.
    /// </summary>
    internal static unsafe bool GetBaseBodyFlag9(CSBaseBody* s)
    {
        return *((byte*)s + 9) != 0;
    }

    internal static unsafe CSBaseSection* GetSection(CSBaseBody* s)
    {
        return *(CSBaseSection**)((byte*)s + 4);
    }

    internal static unsafe bool GetBaseBodyFlag10(CSBaseBody* s)
    {
        return *((byte*)s + 10) != 0;
    }

    internal static unsafe bool GetBaseBodyFlag11(CSBaseBody* s)
    {
        return *((byte*)s + 11) != 0;
    }

    /// <summary>
    /// Follows the pointer at offset 12 to a pair of byte pointers, then divides the distance from
    /// the first to the second by four with a right shift, which counts 4-byte slots. Example: a
    /// first pointer of 0x1000 and a second of 0x1018 are 24 bytes apart, and shifting by 2 gives
    /// 6. Equal pointers give 0.
    /// </summary>
    internal static unsafe int GetAnalysisItemCount(CSAnalysisBody* s)
    {
        byte** items = *(byte***)((byte*)s + 12);
        return (int)((items[1] - items[0]) >> 2);
    }

    /// <summary>
    /// The int at offset 8 is the read mode. IsReadSettingsFlag216Active, CreateSubtractPrereadWell
    /// and SwapNormalAndPreread each test this same field directly for zero instead of calling this
    /// method, so a change to the offset has to be repeated in all four.
    /// </summary>
    internal static unsafe ReadModeType GetReadMode(CSReadSettings* s)
    {
        return (ReadModeType)(*(int*)((byte*)s + 8));
    }

    /// <summary>
    /// Offsets 112, 120 and 128 hold three consecutive doubles. Each has its own accessor
    /// (GetReadSettingsDouble112, 120 and 128), and each 8-byte read ends where the next begins.
    /// </summary>
    internal static unsafe double GetReadSettingsDouble120(CSReadSettings* s)
    {
        return *(double*)((byte*)s + 120);
    }

    /// <summary>
    /// Bytes 204 to 208 are single flags with one accessor each. The getters return the raw byte
    /// test only. The predicates built on 204 with 205, and on 204 with 207, also require read mode
    /// 0 and type of read 1.
    /// </summary>
    internal static unsafe bool GetReadSettingsFlag204(CSReadSettings* s)
    {
        return *((byte*)s + 204) != 0;
    }

    internal static unsafe bool GetReadSettingsFlag205(CSReadSettings* s)
    {
        return *((byte*)s + 205) != 0;
    }

    internal static unsafe bool GetReadSettingsFlag207(CSReadSettings* s)
    {
        return *((byte*)s + 207) != 0;
    }

    internal static unsafe bool GetReadSettingsFlag208(CSReadSettings* s)
    {
        return *((byte*)s + 208) != 0;
    }

    /// <summary>
    /// True only when three things hold: the int at 680 (the field GetTypeOfRead returns) equals 1,
    /// the int at 8 (the field GetReadMode returns) equals 0, and byte 216 is non-zero. The
    /// &amp;&amp; chain stops at the first false test, so byte 216 is not read unless both ints
    /// match. Example: 680=1, 8=0 and 216=0x01 give true, while 680=2 gives false whatever byte 216
    /// holds.
    /// </summary>
    internal static unsafe bool IsReadSettingsFlag216Active(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 680) == 1 && *(int*)((byte*)s + 8) == 0 && *((byte*)s + 216) != 0;
    }

    internal static unsafe PathOffsetType GetPathOffsetType(CSReadSettings* s)
    {
        return (PathOffsetType)(*(int*)((byte*)s + 224));
    }

    /// <summary>
    /// Index i maps to offset 232 + 8*i. Index 0 reads bytes 232 to 239 and index 3 reads 256 to
    /// 263. The short index is used as given, so the caller keeps it within the array, and a
    /// negative index reads below offset 232.
    /// </summary>
    internal static unsafe double GetReadSettingsDouble232(CSReadSettings* s, short index)
    {
        return *(double*)((byte*)s + index * 8 + 232);
    }

    internal static unsafe bool GetReadSettingsFlag668(CSReadSettings* s)
    {
        return *((byte*)s + 668) != 0;
    }

    /// <summary>
    /// Reads a signed int and reinterprets its bits as uint, so a stored -1 returns 4294967295 and
    /// a stored 5 returns 5. GetReadSettingsUInt684, 688 and 2336 and GetStatementUInt120 convert
    /// the same way.
    /// </summary>
    internal static unsafe uint GetReadSettingsUInt672(CSReadSettings* s)
    {
        return (uint)(*(int*)((byte*)s + 672));
    }

    /// <summary>
    /// Returns the int at offset 680. The three read-settings predicates compare this same field
    /// with 1, reading it directly.
    /// </summary>
    internal static unsafe TypeOfRead GetTypeOfRead(CSReadSettings* s)
    {
        return (TypeOfRead)(*(int*)((byte*)s + 680));
    }

    /// <summary>
    /// The FPCalcType at 1052 is a 4-byte int, so the double read by GetReadSettingsDouble1056
    /// starts immediately after it.
    /// </summary>
    internal static unsafe FPCalcType GetFPCalcType(CSReadSettings* s)
    {
        return (FPCalcType)(*(int*)((byte*)s + 1052));
    }

    internal static unsafe double GetReadSettingsDouble1056(CSReadSettings* s)
    {
        return *(double*)((byte*)s + 1056);
    }

    internal static unsafe short GetPlateBodyShort192(CSPlateBody* s)
    {
        return *(short*)((byte*)s + 192);
    }

    /// <summary>
    /// Index i reads offset 264 + 8*i, so index 2 reads bytes 280 to 287. As in the other indexed
    /// readers, the index is not range-checked.
    /// </summary>
    internal static unsafe double GetPlateBodyDouble264(CSPlateBody* s, int index)
    {
        return *(double*)((byte*)s + index * 8 + 264);
    }

    /// <summary>
    /// The plate body keeps its own DataModeType at offset 200, apart from the one GetReadDataMode
    /// reads at offset 676 of the read settings. Nothing in this class compares the two.
    /// </summary>
    internal static unsafe DataModeType GetPlateDataMode(CSPlateBody* s)
    {
        return (DataModeType)(*(int*)((byte*)s + 200));
    }

    internal static unsafe bool GetPlateBodyFlag204(CSPlateBody* s)
    {
        return *((byte*)s + 204) != 0;
    }

    internal static unsafe int GetPlateDescriptorInt20(CSPlateDescriptor* s)
    {
        return *(int*)((byte*)s + 20);
    }

    internal static unsafe int GetPlateDescriptorInt24(CSPlateDescriptor* s)
    {
        return *(int*)((byte*)s + 24);
    }

    /// <summary>
    /// GetReadSettings and GetFluidicSettings read pointers stored in a plate data block, at
    /// offsets 12 and 24. This is how callers reach the settings blocks that most accessors below
    /// take. A stored null is returned as is, and passing it on to those accessors would
    /// dereference null.
    /// </summary>
    internal static unsafe CSReadSettings* GetReadSettings(CSPlateData* s)
    {
        return *(CSReadSettings**)((byte*)s + 12);
    }

    internal static unsafe CSFluidicSettings* GetFluidicSettings(CSPlateData* s)
    {
        return *(CSFluidicSettings**)((byte*)s + 24);
    }

    /// <summary>
    /// A standalone CSFluidicEvent starts with an int at 0, an int at 4 and a double at 8. The
    /// GetFluidicSettingsEvent accessors use these same relative offsets inside each 48-byte record
    /// of a CSFluidicSettings.
    /// </summary>
    internal static unsafe int GetFluidicEventInt0(CSFluidicEvent* s)
    {
        return *(int*)s;
    }

    internal static unsafe int GetFluidicEventInt4(CSFluidicEvent* s)
    {
        return *(int*)((byte*)s + 4);
    }

    internal static unsafe double GetFluidicEventDouble8(CSFluidicEvent* s)
    {
        return *(double*)((byte*)s + 8);
    }

    internal static unsafe short GetFluidicSettingsShort148(CSFluidicSettings* s)
    {
        return *(short*)((byte*)s + 148);
    }

    /// <summary>
    /// Event records start at offset 0 of the settings and sit 48 bytes apart. For eventIndex 2 the
    /// record begins at 96, so this method reads 96 to 99, GetFluidicSettingsEventInt4 reads 100 to
    /// 103, and GetFluidicSettingsEventDouble8 reads 104 to 111. Indices 0, 1 and 2 keep every
    /// record below offset 144, the lowest fixed offset read from this struct.
    /// </summary>
    internal static unsafe int GetFluidicSettingsEventInt0(CSFluidicSettings* s, short eventIndex)
    {
        return *(int*)((byte*)s + eventIndex * 48);
    }

    internal static unsafe int GetFluidicSettingsEventInt4(CSFluidicSettings* s, short eventIndex)
    {
        return *(int*)((byte*)s + eventIndex * 48 + 4);
    }

    internal static unsafe double GetFluidicSettingsEventDouble8(CSFluidicSettings* s, short eventIndex)
    {
        return *(double*)((byte*)s + eventIndex * 48 + 8);
    }

    internal static unsafe int GetSiteInt8(CSSite* s)
    {
        return *(int*)((byte*)s + 8);
    }

    internal static unsafe int GetCuvetteDescriptorInt80(CSCuvetteDescriptor* s)
    {
        return *(int*)((byte*)s + 80);
    }

    /// <summary>
    /// The PlotType is the int at offset 104. ConvertFrom5xPlotType takes this type and collapses
    /// it to two graph types.
    /// </summary>
    internal static unsafe PlotType GetPlotType(CSAnalysisGraph* s)
    {
        return (PlotType)(*(int*)((byte*)s + 104));
    }

    /// <summary>
    /// CSAnalysisGraph flags are single bytes in three runs: 64 to 65, 108 to 111 (right after the
    /// PlotType int), and 160 to 163. Each accessor reads one byte, so a set neighbour never
    /// changes another flag's result.
    /// </summary>
    internal static unsafe bool GetAnalysisGraphFlag108(CSAnalysisGraph* s)
    {
        return *((byte*)s + 108) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag109(CSAnalysisGraph* s)
    {
        return *((byte*)s + 109) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag110(CSAnalysisGraph* s)
    {
        return *((byte*)s + 110) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag160(CSAnalysisGraph* s)
    {
        return *((byte*)s + 160) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag64(CSAnalysisGraph* s)
    {
        return *((byte*)s + 64) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag162(CSAnalysisGraph* s)
    {
        return *((byte*)s + 162) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag111(CSAnalysisGraph* s)
    {
        return *((byte*)s + 111) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag161(CSAnalysisGraph* s)
    {
        return *((byte*)s + 161) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag65(CSAnalysisGraph* s)
    {
        return *((byte*)s + 65) != 0;
    }

    internal static unsafe bool GetAnalysisGraphFlag163(CSAnalysisGraph* s)
    {
        return *((byte*)s + 163) != 0;
    }

    /// <summary>
    /// Reads the analysis graph pointer stored at offset 12 of a graph body. The plot type and
    /// analysis-graph flags are then read through that pointer, not from the graph body.
    /// </summary>
    internal static unsafe CSAnalysisGraph* GetAnalysisGraph(CSGraphBody* s)
    {
        return *(CSAnalysisGraph**)((byte*)s + 12);
    }

    /// <summary>
    /// The FitType at offset 20 is the input that both ConvertFrom5xFitType and
    /// GetParamerterCountFor5xFitType take, so one stored value decides both the fit model and the
    /// parameter count.
    /// </summary>
    internal static unsafe FitType GetFitType(CSGraphBody* s)
    {
        return (FitType)(*(int*)((byte*)s + 20));
    }

    internal static unsafe bool GetGraphBodyFlag24(CSGraphBody* s)
    {
        return *((byte*)s + 24) != 0;
    }

    /// <summary>
    /// Index i reads offset 40 + 8*i, so index 4 reads bytes 72 to 79. The flags at 24 and 25 lie
    /// below this array, and the index is used as given.
    /// </summary>
    internal static unsafe double GetGraphBodyDouble40(CSGraphBody* s, int index)
    {
        return *(double*)((byte*)s + index * 8 + 40);
    }

    internal static unsafe bool GetGraphBodyFlag25(CSGraphBody* s)
    {
        return *((byte*)s + 25) != 0;
    }

    /// <summary>
    /// Calls the native PrepareGraphBody on the same graph body before reading the int at offset
    /// 244, so the value returned is the one present after that call. Moving the read above the
    /// call would return the field as it stood beforehand. The other graph body getters make no
    /// such call.
    /// </summary>
    internal static unsafe int GetGraphBodyInt244(CSGraphBody* s)
    {
        PrepareGraphBody(s);
        return *(int*)((byte*)s + 244);
    }

    internal static unsafe bool GetGraphPlotFlag44(CSGraphPlot* s)
    {
        return *((byte*)s + 44) != 0;
    }

    internal static unsafe bool GetGraphPlotFlag72(CSGraphPlot* s)
    {
        return *((byte*)s + 72) != 0;
    }

    internal static unsafe uint GetStatementUInt120(CSEStatement* s)
    {
        return (uint)(*(int*)((byte*)s + 120));
    }

    internal static unsafe bool GetStatementFlag124(CSEStatement* s)
    {
        return *((byte*)s + 124) != 0;
    }

    /// <summary>
    /// Accepts versions 10400 through 20100 inclusive with a single unsigned compare: subtracting
    /// 10400 and casting to uint turns anything below 10400 into a huge value. Examples: 10400
    /// gives 0 (true), 20100 gives 9700 (true), 20101 gives 9701 (false), and 10399 gives -1, read
    /// as 4294967295 (false).
    /// </summary>
    internal static bool IsVersionSupported(int fileVersion)
    {
        return (uint)(fileVersion - 10400) <= 9700u;
    }

    /// <summary>
    /// True when every bit set in checkProperty is also set in value. With value 0x05, a check of
    /// 0x04 masks to 0x04 and gives true, while a check of 0x03 masks to 0x01 and gives false. A
    /// check of 0 masks to 0 and is true for any value.
    /// </summary>
    internal static bool IsStyleProperty(byte value, byte checkProperty)
    {
        return checkProperty == (byte)(value & checkProperty);
    }

    /// <summary>
    /// Selects text between two character offsets and applies one style attribute from a native
    /// style element to it. The start is the int in the element's first four bytes plus addedChar,
    /// and the end is lastChar plus addedChar, both counted from the document's ContentStart.
    /// Example: element start 10, lastChar 25 and addedChar 3 select offsets 13 to 28. styleType 1
    /// applies a font family and styleType 2 applies underline.
    /// </summary>
    internal static unsafe int ApplyCurrentStyle(System.Windows.Controls.RichTextBox richTextBox,
                ScrpSTElement* styleElement,
                int lastChar,
                int addedChar,
                short styleType)
    {
        int result = 0;
        // GetPositionAtOffset returns null when the offset lies outside the content. The null test
        // below then skips all styling and returns 0 without changing the selection.
        TextPointer start = richTextBox.Document.ContentStart.GetPositionAtOffset(*(int*)styleElement + addedChar);
        TextPointer end = richTextBox.Document.ContentStart.GetPositionAtOffset(lastChar + addedChar);
        if (start != null && end != null)
        {
            // Selecting the span is a visible side effect: the control's selection stays on the
            // styled span after this method returns.
            richTextBox.Selection.Select(start, end);
            TextRange selectionRange = new TextRange(richTextBox.Selection.Start, richTextBox.Selection.End);
            // The font id is the short at offset 8 of the style element. GetFontFamilyName returns
            // a non-empty name for every id, with unknown ones mapping to Arial, so with styleType
            // 1 a font family is applied whenever this point is reached.
            string fontName = GetFontFamilyName(*(short*)((byte*)styleElement + 8));
            if (styleType == 1 && fontName != "")
            {
                selectionRange.ApplyPropertyValue(TextElement.FontFamilyProperty, fontName);
                result = 4;
            }
            // Bit 2 of the byte at offset 10 marks underline: 0x04 and 0x05 give 1, and 0x03 gives
            // 0. Bits 0 and 1 of a style byte are the ones IsFontBold and IsFontItalic test.
            int isUnderline = (*((byte*)styleElement + 10) >> 2) & 1;
            if (styleType == 2 && isUnderline != 0)
            {
                selectionRange.ApplyPropertyValue(Inline.TextDecorationsProperty, "Underline");
                // The two branches need different styleType values, so at most one of them runs,
                // and the result is 0 or 4, never 8.
                result = result + 4;
            }
            return result;
        }
        return 0;
    }

    /// <summary>
    /// Maps a legacy CalculationType code to a ReductionOptions value through fixed pairs, most of
    /// them renumbered (1 gives 3, 13 gives 2). Codes 4 and 7, negative codes and codes above 17
    /// have no case and fall through to ReductionOptions 0.
    /// </summary>
    internal static DocumentModelWrapper.ReductionOptions ConvertReductionOption(CalculationType analysisType, bool isSpectrum)
    {
        switch (analysisType)
        {
            case (CalculationType)0:
                return (DocumentModelWrapper.ReductionOptions)1;
            case (CalculationType)1:
                return (DocumentModelWrapper.ReductionOptions)3;
            case (CalculationType)2:
                return (DocumentModelWrapper.ReductionOptions)4;
            case (CalculationType)3:
                return (DocumentModelWrapper.ReductionOptions)17;
            case (CalculationType)5:
                // Codes 5 and 6 are the only ones that depend on isSpectrum. Code 5 gives 15 for a
                // spectrum and 6 otherwise; code 6 gives 16 for a spectrum and 5 otherwise. The
                // non-spectrum results therefore swap the two numbers.
                return isSpectrum ? (DocumentModelWrapper.ReductionOptions)15 : (DocumentModelWrapper.ReductionOptions)6;
            case (CalculationType)6:
                return isSpectrum ? (DocumentModelWrapper.ReductionOptions)16 : (DocumentModelWrapper.ReductionOptions)5;
            case (CalculationType)8:
                return (DocumentModelWrapper.ReductionOptions)13;
            case (CalculationType)9:
                return (DocumentModelWrapper.ReductionOptions)14;
            case (CalculationType)10:
                return (DocumentModelWrapper.ReductionOptions)11;
            case (CalculationType)11:
                return (DocumentModelWrapper.ReductionOptions)10;
            case (CalculationType)12:
                return (DocumentModelWrapper.ReductionOptions)7;
            case (CalculationType)13:
                return (DocumentModelWrapper.ReductionOptions)2;
            case (CalculationType)14:
                return (DocumentModelWrapper.ReductionOptions)18;
            case (CalculationType)15:
                // Code 15 returns the same 13 as code 8, so a result of 13 cannot be traced back
                // to a single code.
                return (DocumentModelWrapper.ReductionOptions)13;
            case (CalculationType)16:
                return (DocumentModelWrapper.ReductionOptions)9;
            case (CalculationType)17:
                return (DocumentModelWrapper.ReductionOptions)12;
        }
        return (DocumentModelWrapper.ReductionOptions)0;
    }

    /// <summary>
    /// True only when the read mode at offset 8 is 0, the type of read at 680 is 1, and bytes 204
    /// and 205 are both non-zero. The tests run in that order and stop at the first false one.
    /// Example: mode 0, type 1, 204=1 and 205=0 give false.
    /// </summary>
    internal static unsafe bool CreateSubtractPrereadWell(CSReadSettings* settings)
    {
        return *(int*)((byte*)settings + 8) == 0
            && *(int*)((byte*)settings + 680) == 1
            && *((byte*)settings + 204) != 0
            && *((byte*)settings + 205) != 0;
    }

    /// <summary>
    /// Uses the same first three tests as CreateSubtractPrereadWell, with byte 207 in place of 205.
    /// With 204, 205 and 207 all set under mode 0 and type 1, both predicates are true at once,
    /// since nothing here makes them exclusive.
    /// </summary>
    internal static unsafe bool SwapNormalAndPreread(CSReadSettings* settings)
    {
        return *(int*)((byte*)settings + 8) == 0
            && *(int*)((byte*)settings + 680) == 1
            && *((byte*)settings + 204) != 0
            && *((byte*)settings + 207) != 0;
    }

    /// <summary>
    /// Gives the wavelength data four new zeroed arrays of numberOfWells doubles, replacing any
    /// arrays it held, so the value, value B, time and time B arrays all share one length indexed
    /// by well. A count of 0 yields empty arrays. A negative count makes the first allocation throw
    /// OverflowException before any array is assigned.
    /// </summary>
    internal static void InitializeWavelengthDatainfo(SoftMaxPro.DataPersistence.SerializableDocumentWavelengthDataInfo wavelengthsData,
                int numberOfWells)
    {
        wavelengthsData.MeasurementValues = new double[numberOfWells];
        wavelengthsData.MeasurementValueB = new double[numberOfWells];
        wavelengthsData.MeasurementTime = new double[numberOfWells];
        wavelengthsData.MeasurementTimeB = new double[numberOfWells];
    }

    /// <summary>
    /// Code 2 gives Plot for plates and non-plates alike, and code 3 gives Grayscale only when
    /// isPlate is true. Everything else, including code 3 for a non-plate, gives Number.
    /// </summary>
    internal static string DisplayTypeToManagedString(DisplayType displaySetting,
                bool isPlate)
    {
        if (displaySetting == (DisplayType)2)
        {
            return "Plot";
        }
        if (isPlate && displaySetting == (DisplayType)3)
        {
            return "Grayscale";
        }
        return "Number";
    }

    /// <summary>
    /// Passes codes 0, 1 and 2 through unchanged and maps every other code to 3. Codes 0 and 1 are
    /// matched by the switch and code 2 by the following if, with the same one-to-one result, so 2
    /// gives 2 and 9 gives 3.
    /// </summary>
    internal static DocumentModelWrapper.ConfidenceIntervalMethod ConvertFrom5xCICalculationMethod(CICalculationMethod method)
    {
        switch (method)
        {
            case (CICalculationMethod)0:
                return (DocumentModelWrapper.ConfidenceIntervalMethod)0;
            case (CICalculationMethod)1:
                return (DocumentModelWrapper.ConfidenceIntervalMethod)1;
        }
        if (method == (CICalculationMethod)2)
        {
            return (DocumentModelWrapper.ConfidenceIntervalMethod)2;
        }
        return (DocumentModelWrapper.ConfidenceIntervalMethod)3;
    }

    /// <summary>
    /// Codes 0 to 4 keep their number, codes 5 to 9 become 6, 8, 9, 10 and 11, and any other code
    /// becomes FitModel 7. As a result FitModel 5 is never returned, and 7 is returned only for
    /// unlisted codes.
    /// </summary>
    internal static DocumentModelWrapper.FitModel ConvertFrom5xFitType(FitType fitType)
    {
        switch (fitType)
        {
            case (FitType)0:
                return (DocumentModelWrapper.FitModel)0;
            case (FitType)1:
                return (DocumentModelWrapper.FitModel)1;
            case (FitType)2:
                return (DocumentModelWrapper.FitModel)2;
            case (FitType)3:
                return (DocumentModelWrapper.FitModel)3;
            case (FitType)4:
                return (DocumentModelWrapper.FitModel)4;
            case (FitType)5:
                return (DocumentModelWrapper.FitModel)6;
            case (FitType)6:
                return (DocumentModelWrapper.FitModel)8;
            case (FitType)7:
                return (DocumentModelWrapper.FitModel)9;
            case (FitType)8:
                return (DocumentModelWrapper.FitModel)10;
            case (FitType)9:
                return (DocumentModelWrapper.FitModel)11;
            default:
                return (DocumentModelWrapper.FitModel)7;
        }
    }

    /// <summary>
    /// Returns 4 for FitType 5, 3 for FitType 7, 0 for the other codes from 0 to 9, and 5 for any
    /// code outside 0 to 9. The codes that get 5 are exactly those ConvertFrom5xFitType turns into
    /// FitModel 7, so the two methods agree on which codes are unlisted.
    /// </summary>
    internal static short GetParamerterCountFor5xFitType(FitType fitType)
    {
        switch (fitType)
        {
            case (FitType)5:
                return 4;
            case (FitType)7:
                return 3;
            case (FitType)0:
            case (FitType)1:
            case (FitType)2:
            case (FitType)3:
            case (FitType)4:
            case (FitType)6:
            case (FitType)8:
            case (FitType)9:
                return 0;
            default:
                return 5;
        }
    }

    /// <summary>
    /// Codes 1 and 2 give GraphType 1, and every other code, 0 and unlisted ones included, gives
    /// GraphType 0.
    /// </summary>
    internal static DocumentModelWrapper.GraphType ConvertFrom5xPlotType(PlotType plotType)
    {
        if ((int)plotType == 1 || (int)plotType == 2)
        {
            return (DocumentModelWrapper.GraphType)1;
        }
        return (DocumentModelWrapper.GraphType)0;
    }

    /// <summary>
    /// Bold is bit 0 of the style byte: 0x01 and 0x03 are bold, 0x02 is not.
    /// </summary>
    internal static bool IsFontBold(byte style)
    {
        return (style & 1) != 0;
    }

    /// <summary>
    /// Italic is bit 1: shifting right once and masking with 1 gives 1 for 0x02 and 0x03, and 0 for
    /// 0x01.
    /// </summary>
    internal static bool IsFontItalic(byte style)
    {
        return ((style >> 1) & 1) != 0;
    }

    /// <summary>
    /// Maps a short font id to a family name through a fixed table covering ids 0 to 319. Many ids
    /// share a name: ids 13 to 127 all give Arial except 20, 22, 23 and 24, and 0 and 295 both give
    /// System. Every string returned, including the fallback, is non-empty.
    /// </summary>
    internal static string GetFontFamilyName(short fontId)
    {
                switch (fontId)
                {
                            case 0:
                                    return "System";
                            case 1:
                                    return "Arial";
                            case 2:
                                    return "Times New Roman";
                            case 3:
                                    return "Arial";
                            case 4:
                                    return "Courier New";
                            case 5:
                                    return "Times New Roman";
                            case 6:
                                    return "Times New Roman";
                            case 7:
                                    return "Times New Roman";
                            case 8:
                                    return "Times New Roman";
                            case 9:
                                    return "Times New Roman";
                            case 10:
                                    return "Arial";
                            case 11:
                                    return "Wingdings";
                            case 12:
                                    return "Baskerville Old Face";
                            case 13:
                                    return "Arial";
                            case 14:
                                    return "Arial";
                            case 15:
                                    return "Arial";
                            case 16:
                                    return "Arial";
                            case 17:
                                    return "Arial";
                            case 18:
                                    return "Arial";
                            case 19:
                                    return "Arial";
                            case 20:
                                    return "Times New Roman";
                            case 21:
                                    return "Arial";
                            case 22:
                                    return "Courier New";
                            case 23:
                                    return "Symbol";
                            case 24:
                                    return "Wingdings";
                            case 25:
                                    return "Arial";
                            case 26:
                                    return "Arial";
                            case 27:
                                    return "Arial";
                            case 28:
                                    return "Arial";
                            case 29:
                                    return "Arial";
                            case 30:
                                    return "Arial";
                            case 31:
                                    return "Arial";
                            case 32:
                                    return "Arial";
                            case 33:
                                    return "Arial";
                            case 34:
                                    return "Arial";
                            case 35:
                                    return "Arial";
                            case 36:
                                    return "Arial";
                            case 37:
                                    return "Arial";
                            case 38:
                                    return "Arial";
                            case 39:
                                    return "Arial";
                            case 40:
                                    return "Arial";
                            case 41:
                                    return "Arial";
                            case 42:
                                    return "Arial";
                            case 43:
                                    return "Arial";
                            case 44:
                                    return "Arial";
                            case 45:
                                    return "Arial";
                            case 46:
                                    return "Arial";
                            case 47:
                                    return "Arial";
                            case 48:
                                    return "Arial";
                            case 49:
                                    return "Arial";
                            case 50:
                                    return "Arial";
                            case 51:
                                    return "Arial";
                            case 52:
                                    return "Arial";
                            case 53:
                                    return "Arial";
                            case 54:
                                    return "Arial";
                            case 55:
                                    return "Arial";
                            case 56:
                                    return "Arial";
                            case 57:
                                    return "Arial";
                            case 58:
                                    return "Arial";
                            case 59:
                                    return "Arial";
                            case 60:
                                    return "Arial";
                            case 61:
                                    return "Arial";
                            case 62:
                                    return "Arial";
                            case 63:
                                    return "Arial";
                            case 64:
                                    return "Arial";
                            case 65:
                                    return "Arial";
                            case 66:
                                    return "Arial";
                            case 67:
                                    return "Arial";
                            case 68:
                                    return "Arial";
                            case 69:
                                    return "Arial";
                            case 70:
                                    return "Arial";
                            case 71:
                                    return "Arial";
                            case 72:
                                    return "Arial";
                            case 73:
                                    return "Arial";
                            case 74:
                                    return "Arial";
                            case 75:
                                    return "Arial";
                            case 76:
                                    return "Arial";
                            case 77:
                                    return "Arial";
                            case 78:
                                    return "Arial";
                            case 79:
                                    return "Arial";
                            case 80:
                                    return "Arial";
                            case 81:
                                    return "Arial";
                            case 82:
                                    return "Arial";
                            case 83:
                                    return "Arial";
                            case 84:
                                    return "Arial";
                            case 85:
                                    return "Arial";
                            case 86:
                                    return "Arial";
                            case 87:
                                    return "Arial";
                            case 88:
                                    return "Arial";
                            case 89:
                                    return "Arial";
                            case 90:
                                    return "Arial";
                            case 91:
                                    return "Arial";
                            case 92:
                                    return "Arial";
                            case 93:
                                    return "Arial";
                            case 94:
                                    return "Arial";
                            case 95:
                                    return "Arial";
                            case 96:
                                    return "Arial";
                            case 97:
                                    return "Arial";
                            case 98:
                                    return "Arial";
                            case 99:
                                    return "Arial";
                            case 100:
                                    return "Arial";
                            case 101:
                                    return "Arial";
                            case 102:
                                    return "Arial";
                            case 103:
                                    return "Arial";
                            case 104:
                                    return "Arial";
                            case 105:
                                    return "Arial";
                            case 106:
                                    return "Arial";
                            case 107:
                                    return "Arial";
                            case 108:
                                    return "Arial";
                            case 109:
                                    return "Arial";
                            case 110:
                                    return "Arial";
                            case 111:
                                    return "Arial";
                            case 112:
                                    return "Arial";
                            case 113:
                                    return "Arial";
                            case 114:
                                    return "Arial";
                            case 115:
                                    return "Arial";
                            case 116:
                                    return "Arial";
                            case 117:
                                    return "Arial";
                            case 118:
                                    return "Arial";
                            case 119:
                                    return "Arial";
                            case 120:
                                    return "Arial";
                            case 121:
                                    return "Arial";
                            case 122:
                                    return "Arial";
                            case 123:
                                    return "Arial";
                            case 124:
                                    return "Arial";
                            case 125:
                                    return "Arial";
                            case 126:
                                    return "Arial";
                            case 127:
                                    return "Arial";
                            case 128:
                                    return "MS Serif";
                            case 129:
                                    return "Baskerville Old Face";
                            case 130:
                                    return "MS Serif";
                            case 131:
                                    return "MS Sans Serif";
                            case 132:
                                    return "MS Sans Serif";
                            case 133:
                                    return "MS Sans Serif";
                            case 134:
                                    return "Courier";
                            case 135:
                                    return "Modern";
                            case 136:
                                    return "Roman";
                            case 137:
                                    return "Script";
                            case 138:
                                    return "Terminal";
                            case 139:
                                    return "Arial";
                            case 140:
                                    return "Times New Roman";
                            case 141:
                                    return "Courier New";
                            case 142:
                                    return "@Arial Unicode MS";
                            case 143:
                                    return "@MS Mincho";
                            case 144:
                                    return "Agency FB";
                            case 145:
                                    return "Albertus Extra Bold";
                            case 146:
                                    return "Albertus Medium";
                            case 147:
                                    return "Algerian";
                            case 148:
                                    return "Antique Olive";
                            case 149:
                                    return "Arial Black";
                            case 150:
                                    return "Arial Narrow";
                            case 151:
                                    return "Arial Rounded MT Bold";
                            case 152:
                                    return "Arial Unicode MS";
                            case 153:
                                    return "Baskerville Old Face";
                            case 154:
                                    return "Bauhaus 93";
                            case 155:
                                    return "Bell MT";
                            case 156:
                                    return "Berlin Sans FB";
                            case 157:
                                    return "Berlin Sans FB Demi";
                            case 158:
                                    return "Bernard MT Condensed";
                            case 159:
                                    return "Blackadder ITC";
                            case 160:
                                    return "Bodoni MT";
                            case 161:
                                    return "Bodoni MT Black";
                            case 162:
                                    return "Bodoni MT Condensed";
                            case 163:
                                    return "Bodoni MT Poster Compressed";
                            case 164:
                                    return "Book Antiqua";
                            case 165:
                                    return "Bookman Old Style";
                            case 166:
                                    return "Bookshelf Symbol 7";
                            case 167:
                                    return "Bradley Hand ITC";
                            case 168:
                                    return "Britannic Bold";
                            case 169:
                                    return "Broadway";
                            case 170:
                                    return "Brush Script MT";
                            case 171:
                                    return "Calibri";
                            case 172:
                                    return "Californian FB";
                            case 173:
                                    return "Calisto MT";
                            case 174:
                                    return "Cambria";
                            case 175:
                                    return "Cambria Math";
                            case 176:
                                    return "Candara";
                            case 177:
                                    return "Castellar";
                            case 178:
                                    return "Centaur";
                            case 179:
                                    return "Century";
                            case 180:
                                    return "Century Gothic";
                            case 181:
                                    return "Century Schoolbook";
                            case 182:
                                    return "CG Omega";
                            case 183:
                                    return "CG Times";
                            case 184:
                                    return "Chiller";
                            case 185:
                                    return "Clarendon Condensed";
                            case 186:
                                    return "Colonna MT";
                            case 187:
                                    return "Comic Sans MS";
                            case 188:
                                    return "Consolas";
                            case 189:
                                    return "Constantia";
                            case 190:
                                    return "Cooper Black";
                            case 191:
                                    return "Copperplate Gothic Bold";
                            case 192:
                                    return "Copperplate Gothic Light";
                            case 193:
                                    return "Corbel";
                            case 194:
                                    return "Coronet";
                            case 195:
                                    return "Curlz MT";
                            case 196:
                                    return "Edwardian Script ITC";
                            case 197:
                                    return "Elephant";
                            case 198:
                                    return "Engravers MT";
                            case 199:
                                    return "Eras Bold ITC";
                            case 200:
                                    return "Eras Demi ITC";
                            case 201:
                                    return "Eras Light ITC";
                            case 202:
                                    return "Eras Medium ITC";
                            case 203:
                                    return "Estrangelo Edessa";
                            case 204:
                                    return "Felix Titling";
                            case 205:
                                    return "Fixedsys";
                            case 206:
                                    return "Footlight MT Light";
                            case 207:
                                    return "Forte";
                            case 208:
                                    return "Franklin Gothic Book";
                            case 209:
                                    return "Franklin Gothic Demi";
                            case 210:
                                    return "Franklin Gothic Demi Cond";
                            case 211:
                                    return "Franklin Gothic Heavy";
                            case 212:
                                    return "Franklin Gothic Medium";
                            case 213:
                                    return "Franklin Gothic Medium Cond";
                            case 214:
                                    return "Freestyle Script";
                            case 215:
                                    return "French Script MT";
                            case 216:
                                    return "Garamond";
                            case 217:
                                    return "Gautami";
                            case 218:
                                    return "Georgia";
                            case 219:
                                    return "Gigi";
                            case 220:
                                    return "Gill Sans MT";
                            case 221:
                                    return "Gill Sans MT Condensed";
                            case 222:
                                    return "Gill Sans MT Ext Condensed Bold";
                            case 223:
                                    return "Gill Sans Ultra Bold";
                            case 224:
                                    return "Gill Sans Ultra Bold Condensed";
                            case 225:
                                    return "Gloucester MT Extra Condensed";
                            case 226:
                                    return "Goudy Old Style";
                            case 227:
                                    return "Goudy Stout";
                            case 228:
                                    return "Haettenschweiler";
                            case 229:
                                    return "Harlow Solid Italic";
                            case 230:
                                    return "Harrington";
                            case 231:
                                    return "High Tower Text";
                            case 232:
                                    return "Impact";
                            case 233:
                                    return "Imprint MT Shadow";
                            case 234:
                                    return "Informal Roman";
                            case 235:
                                    return "Jokerman";
                            case 236:
                                    return "Juice ITC";
                            case 237:
                                    return "Kristen ITC";
                            case 238:
                                    return "Kunstler Script";
                            case 239:
                                    return "Latha";
                            case 240:
                                    return "Letter Gothic";
                            case 241:
                                    return "Lucida Bright";
                            case 242:
                                    return "Lucida Calligraphy";
                            case 243:
                                    return "Lucida Console";
                            case 244:
                                    return "Lucida Fax";
                            case 245:
                                    return "Lucida Handwriting";
                            case 246:
                                    return "Lucida Sans";
                            case 247:
                                    return "Lucida Sans Typewriter";
                            case 248:
                                    return "Lucida Sans Unicode";
                            case 249:
                                    return "Magneto";
                            case 250:
                                    return "Maiandra GD";
                            case 251:
                                    return "Mangal";
                            case 252:
                                    return "Marigold";
                            case 253:
                                    return "Marlett";
                            case 254:
                                    return "Matura MT Script Capitals";
                            case 255:
                                    return "Microsoft Sans Serif";
                            case 256:
                                    return "Mistral";
                            case 257:
                                    return "Modern No. 20";
                            case 258:
                                    return "Monotype Corsiva";
                            case 259:
                                    return "MS Mincho";
                            case 260:
                                    return "MS Outlook";
                            case 261:
                                    return "MS Reference Sans Serif";
                            case 262:
                                    return "MS Reference Specialty";
                            case 263:
                                    return "MT Extra";
                            case 264:
                                    return "MV Boli";
                            case 265:
                                    return "Niagara Engraved";
                            case 266:
                                    return "Niagara Solid";
                            case 267:
                                    return "Nina";
                            case 268:
                                    return "OCR A Extended";
                            case 269:
                                    return "Old English Text MT";
                            case 270:
                                    return "Onyx";
                            case 271:
                                    return "Palace Script MT";
                            case 272:
                                    return "Palatino Linotype";
                            case 273:
                                    return "Papyrus";
                            case 274:
                                    return "Parchment";
                            case 275:
                                    return "Perpetua";
                            case 276:
                                    return "Perpetua Titling MT";
                            case 277:
                                    return "Playbill";
                            case 278:
                                    return "Poor Richard";
                            case 279:
                                    return "Pristina";
                            case 280:
                                    return "Raavi";
                            case 281:
                                    return "Rage Italic";
                            case 282:
                                    return "Ravie";
                            case 283:
                                    return "Rockwell";
                            case 284:
                                    return "Rockwell Condensed";
                            case 285:
                                    return "Rockwell Extra Bold";
                            case 286:
                                    return "Script MT Bold";
                            case 287:
                                    return "Segoe Condensed";
                            case 288:
                                    return "Segoe UI";
                            case 289:
                                    return "Showcard Gothic";
                            case 290:
                                    return "Shruti";
                            case 291:
                                    return "Small Fonts";
                            case 292:
                                    return "Snap ITC";
                            case 293:
                                    return "Stencil";
                            case 294:
                                    return "Sylfaen";
                            case 295:
                                    return "System";
                            case 296:
                                    return "Tahoma";
                            case 297:
                                    return "Tempus Sans ITC";
                            case 298:
                                    return "Trebuchet MS";
                            case 299:
                                    return "Tunga";
                            case 300:
                                    return "Tw Cen MT";
                            case 301:
                                    return "Tw Cen MT Condensed";
                            case 302:
                                    return "Tw Cen MT Condensed Extra Bold";
                            case 303:
                                    return "Univers";
                            case 304:
                                    return "Univers Condensed";
                            case 305:
                                    return "Verdana";
                            case 306:
                                    return "Viner Hand ITC";
                            case 307:
                                    return "Vivaldi";
                            case 308:
                                    return "Vladimir Script";
                            case 309:
                                    return "Webdings";
                            case 310:
                                    return "Wide Latin";
                            case 311:
                                    return "Wingdings 2";
                            case 312:
                                    return "Wingdings 3";
                            case 313:
                                    return "WST_Czec";
                            case 314:
                                    return "WST_Engl";
                            case 315:
                                    return "WST_Fren";
                            case 316:
                                    return "WST_Germ";
                            case 317:
                                    return "WST_Ital";
                            case 318:
                                    return "WST_Span";
                            case 319:
                                    return "WST_Swed";
                }
                // Ids outside 0 to 319, negative ones included, reach this line, so an unknown id
                // renders in Arial instead of failing.
                return "Arial";
    }

    internal static unsafe short GetReadSettingsShort12(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 12);
    }

    internal static unsafe short GetReadSettingsShort20(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 20);
    }

    internal static unsafe short GetReadSettingsShort14(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 14);
    }

    internal static unsafe short GetReadSettingsShort22(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 22);
    }

    internal static unsafe int GetReadSettingsInt16(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 16);
    }

    internal static unsafe int GetReadSettingsInt32(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 32);
    }

    internal static unsafe bool GetReadSettingsFlag36(CSReadSettings* s)
    {
        return *((byte*)s + 36) != 0;
    }

    internal static unsafe int GetReadSettingsInt104(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 104);
    }

    internal static unsafe double GetReadSettingsDouble112(CSReadSettings* s)
    {
        return *(double*)((byte*)s + 112);
    }

    /// <summary>
    /// Returns the address 136 bytes into the settings rather than a pointer stored there, so the
    /// TempControlRec lives inside the read settings block. The result stays valid only as long as
    /// that block does. GetAutomix works the same way at offset 160.
    /// </summary>
    internal static unsafe TempControlRec* GetTempControl(CSReadSettings* s)
    {
        return (TempControlRec*)((byte*)s + 136);
    }

    internal static unsafe AutomixRec* GetAutomix(CSReadSettings* s)
    {
        return (AutomixRec*)((byte*)s + 160);
    }

    internal static unsafe bool GetReadSettingsFlag184(CSReadSettings* s)
    {
        return *((byte*)s + 184) != 0;
    }

    internal static unsafe AutoCalType GetAutoCalType(CSReadSettings* s)
    {
        return (AutoCalType)(*(int*)((byte*)s + 188));
    }

    internal static unsafe bool GetReadSettingsFlag206(CSReadSettings* s)
    {
        return *((byte*)s + 206) != 0;
    }

    internal static unsafe PathCorrectionType GetPathCorrectionType(CSReadSettings* s)
    {
        return (PathCorrectionType)(*(int*)((byte*)s + 212));
    }

    internal static unsafe int GetReadSettingsInt220(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 220);
    }

    internal static unsafe short GetReadSettingsShort666(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 666);
    }

    /// <summary>
    /// Reads the read settings' own DataModeType at offset 676. This is independent of the plate
    /// body's copy that GetPlateDataMode returns.
    /// </summary>
    internal static unsafe DataModeType GetReadDataMode(CSReadSettings* s)
    {
        return (DataModeType)(*(int*)((byte*)s + 676));
    }

    internal static unsafe uint GetReadSettingsUInt684(CSReadSettings* s)
    {
        return (uint)(*(int*)((byte*)s + 684));
    }

    internal static unsafe uint GetReadSettingsUInt688(CSReadSettings* s)
    {
        return (uint)(*(int*)((byte*)s + 688));
    }

    internal static unsafe EmCutoffOptionType GetEmCutoffOption(CSReadSettings* s)
    {
        return (EmCutoffOptionType)(*(int*)((byte*)s + 756));
    }

    internal static unsafe SweepOptionType GetSweepOption(CSReadSettings* s)
    {
        return (SweepOptionType)(*(int*)((byte*)s + 760));
    }

    internal static unsafe int GetReadSettingsInt192(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 192);
    }

    internal static unsafe int GetReadSettingsInt196(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 196);
    }

    internal static unsafe int GetReadSettingsInt200(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 200);
    }

    internal static unsafe int GetReadSettingsInt764(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 764);
    }

    internal static unsafe int GetReadSettingsInt768(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 768);
    }

    internal static unsafe int GetReadSettingsInt772(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 772);
    }

    internal static unsafe short GetReadSettingsShort776(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 776);
    }

    internal static unsafe int GetReadSettingsInt780(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 780);
    }

    internal static unsafe short GetReadSettingsShort784(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 784);
    }

    internal static unsafe PMTSettingsType GetPMTSettings(CSReadSettings* s)
    {
        return (PMTSettingsType)(*(int*)((byte*)s + 788));
    }

    internal static unsafe short GetReadSettingsShort1034(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1034);
    }

    /// <summary>
    /// Unlike GetTempControl and GetAutomix, this dereferences: it returns the address stored at
    /// offset 1068. That address is what GetWellScanInfoShort0 and GetWellScanPattern expect.
    /// </summary>
    internal static unsafe CSWellScanInfo* GetWellScanInfo(CSReadSettings* s)
    {
        return *(CSWellScanInfo**)((byte*)s + 1068);
    }

    internal static unsafe CarriageSpeedType GetCarriageSpeed(CSReadSettings* s)
    {
        return (CarriageSpeedType)(*(int*)((byte*)s + 792));
    }

    internal static unsafe bool GetReadSettingsFlag796(CSReadSettings* s)
    {
        return *((byte*)s + 796) != 0;
    }

    internal static unsafe int GetReadSettingsInt1036(CSReadSettings* s)
    {
        return *(int*)((byte*)s + 1036);
    }

    internal static unsafe ColWavePriorityType GetColWavePriority(CSReadSettings* s)
    {
        return (ColWavePriorityType)(*(int*)((byte*)s + 1040));
    }

    internal static unsafe bool GetReadSettingsFlag1044(CSReadSettings* s)
    {
        return *((byte*)s + 1044) != 0;
    }

    internal static unsafe short GetReadSettingsShort1046(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1046);
    }

    internal static unsafe short GetReadSettingsShort1048(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1048);
    }

    internal static unsafe bool GetReadSettingsFlag1064(CSReadSettings* s)
    {
        return *((byte*)s + 1064) != 0;
    }

    internal static unsafe short GetReadSettingsShort1066(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1066);
    }

    /// <summary>
    /// Offsets 1140 to 1158 hold ten shorts at 2-byte steps, each with its own accessor. They end
    /// just before the PothosShakeType int at 1160.
    /// </summary>
    internal static unsafe short GetReadSettingsShort1148(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1148);
    }

    internal static unsafe short GetReadSettingsShort1150(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1150);
    }

    internal static unsafe short GetReadSettingsShort1140(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1140);
    }

    internal static unsafe short GetReadSettingsShort1142(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1142);
    }

    internal static unsafe short GetReadSettingsShort1144(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1144);
    }

    internal static unsafe short GetReadSettingsShort1146(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1146);
    }

    internal static unsafe short GetReadSettingsShort1152(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1152);
    }

    internal static unsafe short GetReadSettingsShort1154(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1154);
    }

    /// <summary>
    /// Offsets 1160, 1164, 1168 and 1176 hold 4-byte enum fields, with a flag byte at 1172. The
    /// per-well flag arrays begin right after them, at 1180.
    /// </summary>
    internal static unsafe PothosShakeType GetPothosShake(CSReadSettings* s)
    {
        return (PothosShakeType)(*(int*)((byte*)s + 1160));
    }

    internal static unsafe TargetReaderKind GetTargetReaderKind(CSReadSettings* s)
    {
        return (TargetReaderKind)(*(int*)((byte*)s + 1176));
    }

    internal static unsafe bool GetReadSettingsFlag1172(CSReadSettings* s)
    {
        return *((byte*)s + 1172) != 0;
    }

    /// <summary>
    /// Per-well byte arrays start at 1180, 1565 and 1950, each 385 bytes after the one before, so
    /// wellIndex 0 to 384 stays inside its own array. Example: wellIndex 10 reads 1190, 1575 and
    /// 1960. The third array ends at 2334, just before the flag GetReadSettingsFlag2335 reads. The
    /// index is used as given.
    /// </summary>
    internal static unsafe bool GetWellFlag1180(CSReadSettings* s, short wellIndex)
    {
        return *((byte*)s + wellIndex + 1180) != 0;
    }

    internal static unsafe bool GetWellFlag1565(CSReadSettings* s, short wellIndex)
    {
        return *((byte*)s + wellIndex + 1565) != 0;
    }

    internal static unsafe bool GetWellFlag1950(CSReadSettings* s, short wellIndex)
    {
        return *((byte*)s + wellIndex + 1950) != 0;
    }

    internal static unsafe PothosVolType GetPothosVol(CSReadSettings* s)
    {
        return (PothosVolType)(*(int*)((byte*)s + 1164));
    }

    internal static unsafe PothosCalibrateWave GetPothosCalibrateWave(CSReadSettings* s)
    {
        return (PothosCalibrateWave)(*(int*)((byte*)s + 1168));
    }

    /// <summary>
    /// Byte 2335 sits directly after the third per-well array and just before the 4-byte field at
    /// 2336 that GetReadSettingsUInt2336 reads.
    /// </summary>
    internal static unsafe bool GetReadSettingsFlag2335(CSReadSettings* s)
    {
        return *((byte*)s + 2335) != 0;
    }

    internal static unsafe uint GetReadSettingsUInt2336(CSReadSettings* s)
    {
        return (uint)(*(int*)((byte*)s + 2336));
    }

    internal static unsafe bool GetReadSettingsFlag2340(CSReadSettings* s)
    {
        return *((byte*)s + 2340) != 0;
    }

    /// <summary>
    /// Shorts at 2380 + 2*idx, with room for indices 0 to 5 before the short at 2392. Index 2 reads
    /// 2384 to 2385.
    /// </summary>
    internal static unsafe short GetReadSettingsShort2380(CSReadSettings* s, int idx)
    {
        return *(short*)((byte*)s + idx * 2 + 2380);
    }

    /// <summary>
    /// Shorts at 2368 + 2*index, with room for indices 0 to 5 before the array at 2380. Index 5
    /// reads 2378 to 2379.
    /// </summary>
    internal static unsafe short GetReadSettingsShort2368(CSReadSettings* s, int index)
    {
        return *(short*)((byte*)s + index * 2 + 2368);
    }

    /// <summary>
    /// Ints at 2344 + 4*index, with room for indices 0 to 5 before the short array at 2368. Index 5
    /// reads 2364 to 2367.
    /// </summary>
    internal static unsafe PothosPMTtype GetPothosPMTType(CSReadSettings* s, int index)
    {
        return (PothosPMTtype)(*(int*)((byte*)s + index * 4 + 2344));
    }

    internal static unsafe short GetReadSettingsShort2392(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 2392);
    }

    internal static unsafe PothosReadType GetPothosReadType(CSReadSettings* s)
    {
        return (PothosReadType)(*(int*)((byte*)s + 2396));
    }

    internal static unsafe short GetReadSettingsShort2400(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 2400);
    }

    internal static unsafe short GetReadSettingsShort1156(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1156);
    }

    internal static unsafe short GetReadSettingsShort1158(CSReadSettings* s)
    {
        return *(short*)((byte*)s + 1158);
    }

    internal static unsafe double GetReadSettingsDouble128(CSReadSettings* s)
    {
        return *(double*)((byte*)s + 128);
    }

    internal static unsafe PothosApertureType GetPothosAperture(CSReadSettings* s)
    {
        return (PothosApertureType)(*(int*)((byte*)s + 2404));
    }

    /// <summary>
    /// The well scan info is read at offset 0 (a short) and offset 4 (the pattern enum). It is
    /// reached only through the pointer GetWellScanInfo loads.
    /// </summary>
    internal static unsafe short GetWellScanInfoShort0(CSWellScanInfo* s)
    {
        return *(short*)s;
    }

    internal static unsafe WSPatternType GetWellScanPattern(CSWellScanInfo* s)
    {
        return (WSPatternType)(*(int*)((byte*)s + 4));
    }

    /// <summary>
    /// Beyond the first three fields, a standalone event holds ints at 16, 24, 32 and 40, flag
    /// bytes at 20 and 30, and shorts at 28 and 36. The indexed settings accessors read each of
    /// these at the same offset within a 48-byte record.
    /// </summary>
    internal static unsafe int GetFluidicEventInt16(CSFluidicEvent* s)
    {
        return *(int*)((byte*)s + 16);
    }

    internal static unsafe bool GetFluidicEventFlag20(CSFluidicEvent* s)
    {
        return *((byte*)s + 20) != 0;
    }

    internal static unsafe int GetFluidicEventInt24(CSFluidicEvent* s)
    {
        return *(int*)((byte*)s + 24);
    }

    internal static unsafe short GetFluidicEventShort28(CSFluidicEvent* s)
    {
        return *(short*)((byte*)s + 28);
    }

    internal static unsafe bool GetFluidicEventFlag30(CSFluidicEvent* s)
    {
        return *((byte*)s + 30) != 0;
    }

    internal static unsafe int GetFluidicEventInt32(CSFluidicEvent* s)
    {
        return *(int*)((byte*)s + 32);
    }

    internal static unsafe short GetFluidicEventShort36(CSFluidicEvent* s)
    {
        return *(short*)((byte*)s + 36);
    }

    internal static unsafe int GetFluidicEventInt40(CSFluidicEvent* s)
    {
        return *(int*)((byte*)s + 40);
    }

    /// <summary>
    /// The settings' fixed fields follow the event records: shorts at 144, 146 and 148, an int at
    /// 152, a flag byte at 156 and an int at 160. Offset 144 is exactly three 48-byte records past
    /// the start.
    /// </summary>
    internal static unsafe short GetFluidicSettingsShort144(CSFluidicSettings* s)
    {
        return *(short*)((byte*)s + 144);
    }

    internal static unsafe short GetFluidicSettingsShort146(CSFluidicSettings* s)
    {
        return *(short*)((byte*)s + 146);
    }

    internal static unsafe int GetFluidicSettingsInt160(CSFluidicSettings* s)
    {
        return *(int*)((byte*)s + 160);
    }

    /// <summary>
    /// The field at 152 is read as a 32-bit int and widened to double on return, so a stored 7
    /// comes back as 7.0 and the fractional part is always zero.
    /// </summary>
    internal static unsafe double GetFluidicSettingsValue152(CSFluidicSettings* s)
    {
        return *(int*)((byte*)s + 152);
    }

    internal static unsafe bool GetFluidicSettingsFlag156(CSFluidicSettings* s)
    {
        return *((byte*)s + 156) != 0;
    }

    /// <summary>
    /// Reads the int at offset 16 of record eventIndex, the same relative field
    /// GetFluidicEventInt16 reads from a standalone event. eventIndex 1 gives 48 + 16 = 64.
    /// </summary>
    internal static unsafe int GetFluidicSettingsEventInt16(CSFluidicSettings* s, short eventIndex)
    {
        return *(int*)((byte*)s + eventIndex * 48 + 16);
    }

    internal static unsafe bool GetFluidicSettingsEventFlag20(CSFluidicSettings* s, short eventIndex)
    {
        return *((byte*)s + eventIndex * 48 + 20) != 0;
    }

    internal static unsafe int GetFluidicSettingsEventInt24(CSFluidicSettings* s, short eventIndex)
    {
        return *(int*)((byte*)s + eventIndex * 48 + 24);
    }

    /// <summary>
    /// A record's short at 28 and flag byte at 30 lie next to each other. For eventIndex 2 this
    /// reads the short at 124 to 125, and GetFluidicSettingsEventFlag30 reads byte 126.
    /// </summary>
    internal static unsafe short GetFluidicSettingsEventShort28(CSFluidicSettings* s, short eventIndex)
    {
        return *(short*)((byte*)s + eventIndex * 48 + 28);
    }

    internal static unsafe bool GetFluidicSettingsEventFlag30(CSFluidicSettings* s, short eventIndex)
    {
        return *((byte*)s + eventIndex * 48 + 30) != 0;
    }

    internal static unsafe int GetFluidicSettingsEventInt32(CSFluidicSettings* s, short eventIndex)
    {
        return *(int*)((byte*)s + eventIndex * 48 + 32);
    }

    internal static unsafe short GetFluidicSettingsEventShort36(CSFluidicSettings* s, short eventIndex)
    {
        return *(short*)((byte*)s + eventIndex * 48 + 36);
    }

    /// <summary>
    /// Offset 40 is the highest field read in each record. Its 4 bytes end at 44, leaving the last
    /// four bytes of each 48-byte stride unread by these accessors.
    /// </summary>
    internal static unsafe int GetFluidicSettingsEventInt40(CSFluidicSettings* s, short eventIndex)
    {
        return *(int*)((byte*)s + eventIndex * 48 + 40);
    }
}
