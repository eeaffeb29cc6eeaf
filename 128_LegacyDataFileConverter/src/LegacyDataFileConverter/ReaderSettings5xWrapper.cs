/*
 * Presents a raw read-settings struct and a plate-template struct, both held by unmanaged
 * pointers, through the IReaderSettings5x interface. The constructor stores the two pointers, and
 * every getter reads the struct contents at the moment it is called. Most getters turn a stored
 * integer code into an interface enum with a switch whose default branch covers any unlisted code,
 * or turn a stored flag into a bool by comparing it with zero or one. Plate dimensions come from
 * UnmanagedPointer helpers applied to the plate pointer, and wavelength and well records come from
 * helpers applied to the read-settings pointer. Besides the cuvette flag, the managed state is
 * record fields that WavesRead, ExWavesRead, TempSettings and AutomixSettings refill on each call.
 */
using System.Linq;
using SoftMaxPro.ReaderInterface;

namespace LegacyDataFileConverter
{
    /// <summary>
    /// This wraps the unmanaged CSReadSettings struct. It stores a pointer to the struct and wrapping 
    /// it with a class allows us to pass it straight to GetRawData and RunKineticData in managed code.
    /// </summary>
    public partial class ReaderSettings5xWrapper : IReaderSettings5x
    {
        // Ptr to the struct containing read parameters.
        private unsafe UnmanagedPointer.CSReadSettings* m_ReadSettings;

        // Ptr to the struct containing plate parameters.
        private unsafe UnmanagedPointer.CSPlateTMPL* m_PlateInfo;

        // In all of these returns there was an issue where the outer reference got garbage collected so we don't use a local variable here

        // We can keep structures internal so we can set this up one at a time and return a reference.
        private WavelengthRec m_WavelengthRec;

        // We can keep structures internal so we can set this up one at a time and return a reference.
        private ExWavelengthRec m_ExWavelengthRec;

        // We can keep structures internal so we can set this up one at a time and return a reference.
        private TempControlRec m_TempControlRec;

        // We can keep structures internal so we can set this up one at a time and return a reference.
        private AutomixRec m_AutomixRec;

        // We can keep structures internal so we can set this up one at a time and return a reference.
        private WellScanInfo m_WellScanInfo;

        // If this is true, GetDefinedValidWellCount will return inital well read -1.
        private bool m_isForCuvetteRead;

        /// <summary>
        /// Keeps both pointers as given, without copying or checking them. Every later getter
        /// dereferences them, so both structs must stay allocated at the same address for as long
        /// as this wrapper is used. The cuvette flag starts false until the setter overload is
        /// called.
        /// </summary>
        public unsafe ReaderSettings5xWrapper(UnmanagedPointer.CSReadSettings* readSettings, UnmanagedPointer.CSPlateTMPL* plateInfo)
        {
            m_ReadSettings = readSettings;
            m_PlateInfo = plateInfo;
            m_isForCuvetteRead = false;
        }

        /// <summary>
        /// Setter overload of the cuvette flag. In this class it is only read back through the
        /// parameterless overload and changes nothing that any other getter returns.
        /// </summary>
        public virtual void IsForCuvetteRead(bool value)
        {
            m_isForCuvetteRead = value;
        }

        public virtual bool IsForCuvetteRead()
        {
            return m_isForCuvetteRead;
        }

        /// <summary>
        /// Groups the raw read-type code into four interface categories: 0 and 5 give Plate, 1, 4
        /// and 6 give Endpoint, 2 gives Kinetic and 3 gives Spectrum. Any other code, such as a
        /// negative or corrupted value, also comes back as Plate rather than throwing.
        /// </summary>
        public virtual unsafe ReadType GetReadType()
        {
            switch (m_ReadSettings->mReadType)
            {
                case 0:
                case 5:
                    return ReadType.Plate;
                case 1:
                case 4:
                case 6: // SPECTRAMAX_MULTIREAD - Multireads are treated as endpoint reads in Pro 4 and earlier.
                    return ReadType.Endpoint;
                case 2:
                    return ReadType.Kinetic;
                case 3:
                    return ReadType.Spectrum;
                default:
                    {
                        return ReadType.Plate;
                    }
            }
        }

        /// <summary>
        /// Several raw mode codes map to one interface mode: 5 and 6 both give Absorbance, and 8
        /// and 10 both give Luminescence. Code 9 has no case, so it reaches the default and is
        /// reported as Absorbance, as is any other unknown code. GetReadMode5X keeps each code
        /// distinct.
        /// </summary>
        public virtual unsafe ReadMode GetReadMode()
        {
            switch (m_ReadSettings->mMode)
            {
                case 1:
                case 5:
                case 6:
                    return ReadMode.Absorbance;
                case 2:
                    return ReadMode.Fluorescence;
                case 3:
                case 8:
                case 10:
                    return ReadMode.Luminescence;
                case 4:
                    return ReadMode.FluorescencePolarization;
                case 7:
                case 11:
                    return ReadMode.TimeResolved;
                default:
                    {
                        return ReadMode.Absorbance;
                    }
            }
        }

        /// <summary>
        /// True only for raw read type 4, which GetReadType reports as Endpoint and GetReadType5X
        /// reports as FAST_KINETIC, so a caller that needs this distinction must ask here or use
        /// the 5X mapping.
        /// </summary>
        public virtual unsafe bool FastKineticOn()
        {
            return m_ReadSettings->mReadType == 4;
        }

        /// <summary>
        /// The column, row and count getters narrow stored values to short. If the stored field is
        /// a wider integer, C#'s default unchecked context keeps only the low 16 bits of an
        /// out-of-range value instead of raising an error.
        /// </summary>
        public virtual unsafe short FirstColumnRead()
        {
            return (short)m_ReadSettings->mFirstReadColumn;
        }

        public virtual unsafe short NumColumnsRead()
        {
            return (short)m_ReadSettings->mNumReadColumns;
        }

        public virtual unsafe int NumPoints()
        {
            return m_ReadSettings->mNumPoints;
        }

        public virtual unsafe short FirstRowRead()
        {
            return (short)m_ReadSettings->mFirstReadRow;
        }

        public virtual unsafe short NumRowsRead()
        {
            return (short)m_ReadSettings->mNumReadRows;
        }

        public virtual unsafe int NumWavelengths()
        {
            return m_ReadSettings->mNumWaves;
        }

        /// <summary>
        /// Any nonzero stored flag counts as on. Most boolean getters here use the same != 0 test,
        /// while a few, such as GetSettlingTime and DarkAdapt, require exactly 1.
        /// </summary>
        public virtual unsafe bool UseReference()
        {
            return m_ReadSettings->mRef000On != 0;
        }

        /// <summary>
        /// Asks the helper for the record at index, copies its wavelength and turns the nonzero
        /// filter flag into a bool. Both values go into the shared field before it is returned. The
        /// next call overwrites that field, so use the values before requesting another index. The
        /// helper's pointer is dereferenced without a null check.
        /// </summary>
        public virtual unsafe WavelengthRec WavesRead(short index)
        {
            UnmanagedPointer.WavelengthRec* wavePtr = UnmanagedPointer.GetWavelengthRec(m_ReadSettings, index);
            m_WavelengthRec.wavelength = wavePtr->mWavelength;
            m_WavelengthRec.isFilter = wavePtr->mFil != 0;
            return m_WavelengthRec;
        }

        public virtual unsafe int FirstWavePosition()
        {
            return m_ReadSettings->mFirstCutoffPos;
        }

        public virtual unsafe double TotalReadTime()
        {
            return m_ReadSettings->mTotalReadTime;
        }

        public virtual unsafe double InterReadInterval()
        {
            return m_ReadSettings->mInterReadInterval;
        }

        public virtual unsafe double GetKineticOverhead()
        {
            return m_ReadSettings->mKineticOverhead;
        }

        /// <summary>
        /// Rebuilds the temperature record from three struct fields on every call, so it reflects
        /// the struct's current contents. The incubator and read-at-temperature flags use the
        /// nonzero rule.
        /// </summary>
        public virtual unsafe TempControlRec TempSettings()
        {
            m_TempControlRec.incubatorOn = m_ReadSettings->mTempControlOn != 0;
            m_TempControlRec.tempSetPoint = m_ReadSettings->mTempSetPoint;
            m_TempControlRec.readAtTemp = m_ReadSettings->mReadAtTemp != 0;
            return m_TempControlRec;
        }

        /// <summary>
        /// Copies the pre-mix and inter-mix groups (on flag, level, duration) into the shared
        /// record. The flags become true for any nonzero value, and levels and durations pass
        /// through unchanged.
        /// </summary>
        public virtual unsafe AutomixRec AutomixSettings()
        {
            m_AutomixRec.preMixOn = m_ReadSettings->mPreMixOn != 0;
            m_AutomixRec.preMixLevel = m_ReadSettings->mPreMixLevel;
            m_AutomixRec.preMixDuration = m_ReadSettings->mPreMixDuration;
            m_AutomixRec.interMixOn = m_ReadSettings->mInterMixOn != 0;
            m_AutomixRec.interMixLevel = m_ReadSettings->mInterMixLevel;
            m_AutomixRec.interMixDuration = m_ReadSettings->mInterMixDuration;
            return m_AutomixRec;
        }

        public virtual unsafe bool SpeedRead()
        {
            return m_ReadSettings->mSpeedRead != 0;
        }

        /// <summary>
        /// Stored 1 gives standard auto-calibration and 2 gives AutoCalCarRatio. Zero and every
        /// other value, including unexpected ones, turn calibration off.
        /// </summary>
        public virtual unsafe AutoCalType AutoCalibrate()
        {
            switch (m_ReadSettings->mAutoCalibrate)
            {
                case 1:
                    return AutoCalType.AutoCalStandard;
                case 2:
                    return AutoCalType.AutoCalCarRatio;
                default:
                    return AutoCalType.AutoCalOff;
            }
        }

        public virtual unsafe int WavelengthStart()
        {
            return m_ReadSettings->mWaveStart;
        }

        public virtual unsafe int WavelengthStop()
        {
            return m_ReadSettings->mWaveStop;
        }

        public virtual unsafe int WavelengthStep()
        {
            return m_ReadSettings->mWaveStep;
        }

        public virtual unsafe bool PrereadOn()
        {
            return m_ReadSettings->mPrereadOn != 0;
        }

        public virtual unsafe bool SubtractPreread()
        {
            // Answers from the struct's preread scale flag, with any nonzero value counting as
            // true.
            return m_ReadSettings->mSetPrereadScale != 0;
        }

        public virtual unsafe bool UsePrereadData()
        {
            return m_ReadSettings->mUsePrereadData != 0;
        }

        public virtual unsafe bool SwapPreread()
        {
            return m_ReadSettings->mSwapPrereadData != 0;
        }

        public virtual unsafe bool PathCorrectionOn()
        {
            return m_ReadSettings->mPathCorrection != 0;
        }

        /// <summary>
        /// Zero selects PathLength and every nonzero value selects PathFluid. The result does not
        /// depend on PathCorrectionOn, so callers check that flag separately.
        /// </summary>
        public virtual unsafe PathCorrectionType PathCorrection()
        {
            return m_ReadSettings->mPathCorrectionType == 0 ? PathCorrectionType.PathLength : PathCorrectionType.PathFluid;
        }

        /// <summary>
        /// Ignores the stored path-correction flag and type. Instead it requires three raw
        /// conditions together: read type 0, mode 1 and preread on. For example, type 0 with mode 1
        /// and preread 1 gives true, while mode 5 gives false even though GetReadMode reports 5 as
        /// Absorbance.
        /// </summary>
        public virtual unsafe bool UsePathCorrection()
        {
            UnmanagedPointer.CSReadSettings* read;
            read = m_ReadSettings;
            return (read->mReadType == 0) && (read->mMode == 1) && (read->mPrereadOn != 0);
        }

        public virtual unsafe int NumPathCorrectionWaves()
        {
            return m_ReadSettings->mNumPathWaves;
        }

        /// <summary>
        /// Option 1 gives LowestWavelength and 2 gives UserInputValue. Zero and any other code mean
        /// NoOffset.
        /// </summary>
        public virtual unsafe PathOffsetType PathOffset()
        {
            switch (m_ReadSettings->mPathOffsetOption)
            {
                case 1:
                    {
                        return PathOffsetType.LowestWavelength;
                    }
                case 2:
                    {
                        return PathOffsetType.UserInputValue;
                    }
                default:
                    {
                        return PathOffsetType.NoOffset;
                    }
            }
        }

        /// <summary>
        /// Indexes the fixed array directly, so index must lie within the array's declared length;
        /// pointer indexing is not bounds-checked.
        /// </summary>
        public virtual unsafe double PathOffsetConstant(short index)
        {
            return m_ReadSettings->mPathOffsetConstants[index];
        }

        /// <summary>
        /// Delegates to the helper with the read-settings pointer, so the layout of the per-well
        /// flags is handled there and not here.
        /// </summary>
        public virtual unsafe bool WellStatus(short index)
        {
            return UnmanagedPointer.GetWellStatus(m_ReadSettings, index);
        }

        public virtual unsafe short TestRead()
        {
            return (short)m_ReadSettings->mTestRead;
        }

        public virtual unsafe bool AutoReadNext()
        {
            return m_ReadSettings->mAutoReadNext != 0;
        }

        public virtual unsafe int Delay()
        {
            return m_ReadSettings->mDelay;
        }

        /// <summary>
        /// Only the exact value 2 reports transmittance, so 0 and any other unlisted value also
        /// count as not enabled.
        /// </summary>
        public virtual unsafe bool IsTransmittanceEnabled()
        {
            // 1 == None
            // 2 == Transmittance
            return m_ReadSettings->mAbsMeasurementMethod == 2;
        }

        public virtual unsafe int StartIntegrationTime()
        {
            return m_ReadSettings->mStartIntegrationTime;
        }

        public virtual unsafe int EndIntegrationTime()
        {
            return m_ReadSettings->mEndIntegrationTime;
        }

        /// <summary>
        /// Works like WavesRead but fills the excitation record with wavelength and cutoff
        /// position, using its own field, which the next call overwrites.
        /// </summary>
        public virtual unsafe ExWavelengthRec ExWavesRead(short index)
        {
            UnmanagedPointer.ExWavelengthRec* wavePtr = UnmanagedPointer.GetExWavelengthRec(m_ReadSettings, index);
            m_ExWavelengthRec.wavelength = wavePtr->mWavelength;
            m_ExWavelengthRec.cutoffPosition = wavePtr->mCutoffPos;
            return m_ExWavelengthRec;
        }

        /// <summary>
        /// Stored 1 means no cutoff and 2 means automatic. Every other code, including 0, falls to
        /// manual cutoff, so a zeroed struct reports CutoffManual.
        /// </summary>
        public virtual unsafe EmCutoffOptionType EmCutoffOption()
        {
            switch (m_ReadSettings->mEmCutoffOption)
            {
                case 1:
                    return EmCutoffOptionType.CutoffNone;
                case 2:
                    return EmCutoffOptionType.CutoffAuto;
                default:
                    return EmCutoffOptionType.CutoffManual;
            }
        }

        /// <summary>
        /// Codes 1 to 3 choose WavelengthSweepEx, WavelengthSweepEm or WavelengthSweepST. Zero and
        /// anything outside 1 to 3 mean NoSweep.
        /// </summary>
        public virtual unsafe SweepOptionType SweepOption()
        {
            switch (m_ReadSettings->mSweepOption)
            {
                case 1:
                    return SweepOptionType.WavelengthSweepEx;
                case 2:
                    return SweepOptionType.WavelengthSweepEm;
                case 3:
                    return SweepOptionType.WavelengthSweepST;
                default:
                    return SweepOptionType.NoSweep;
            }
        }

        public virtual unsafe int ExWavelengthStart()
        {
            return m_ReadSettings->mExWaveStart;
        }

        public virtual unsafe int ExWavelengthStop()
        {
            return m_ReadSettings->mExWaveStop;
        }

        public virtual unsafe int ExWavelengthStep()
        {
            return m_ReadSettings->mExWaveStep;
        }

        public virtual unsafe short ReadingsPerWell()
        {
            return m_ReadSettings->mNumWellReadings;
        }

        public virtual unsafe int VarPlateID()
        {
            return m_ReadSettings->mVarPlateKind;
        }

        public virtual unsafe short PDis()
        {
            return m_ReadSettings->mPDis;
        }

        /// <summary>
        /// Plate geometry comes from the plate-template pointer through helper calls. It is
        /// separate from the row and column getters above, which read the read-settings struct.
        /// </summary>
        public virtual unsafe int NumberWells()
        {
            return UnmanagedPointer.GetNumberWells(m_PlateInfo);
        }

        public virtual unsafe int NumberRows()
        {
            return UnmanagedPointer.GetNumberRows(m_PlateInfo);
        }

        public virtual unsafe int NumberCols()
        {
            return UnmanagedPointer.GetNumberCols(m_PlateInfo);
        }

        /// <summary>
        /// Codes 1 to 4 map to Auto, Manual, ManualPerWell and ManualPerWavelength. Zero and any
        /// other code give NotSet.
        /// </summary>
        public virtual unsafe PMTSettingsType PMTSettings()
        {
            switch (m_ReadSettings->mPMTSetting)
            {
                case 1:
                    return PMTSettingsType.Auto;
                case 2:
                    return PMTSettingsType.Manual;
                case 3:
                    return PMTSettingsType.ManualPerWell;
                case 4:
                    return PMTSettingsType.ManualPerWavelength;
                default:
                    return PMTSettingsType.NotSet;
            }
        }

        /// <summary>
        /// Only the exact value 1 selects Fast; 0, 2 or any other value gives Slow.
        /// </summary>
        public virtual unsafe SoftMaxPro.ReaderInterface.CarriageSpeed CarriageSpeed()
        {
            return m_ReadSettings->mCarriageSpeed == 1 ? SoftMaxPro.ReaderInterface.CarriageSpeed.Fast : SoftMaxPro.ReaderInterface.CarriageSpeed.Slow;
        }

        public virtual unsafe bool CalibrateBeforeRead()
        {
            return m_ReadSettings->mAutoCalibrateBeforeRead != 0;
        }

        public virtual unsafe short ManualPMT()
        {
            return m_ReadSettings->mSinglePMTVoltage;
        }

        public virtual unsafe int WSWavelengthsUsed()
        {
            return m_ReadSettings->mPMTSetForWavelengthsUsed;
        }

        /// <summary>
        /// Converts the stored priority code to the enum by numeric value. Zero returns UseDefault.
        /// For 1, the starting -1 is multiplied by -1 to become 1. Every other code, such as 2 or
        /// -5, leaves -1. So a stored 1 returns the member with value 1, and a stored 2 returns the
        /// member with value -1. The cast does not check that the enum defines that value.
        /// </summary>
        public virtual unsafe SoftMaxPro.ReaderInterface.ColWavePriorityType ColWavePriorityType()
        {
            int pri = m_ReadSettings->mColumnPriority;
            if (pri == 0)
                return SoftMaxPro.ReaderInterface.ColWavePriorityType.UseDefault;

            int wavePriority = -1;
            if (pri == 1)
                wavePriority = wavePriority * -1;

            return (SoftMaxPro.ReaderInterface.ColWavePriorityType)(wavePriority);
        }

        /// <summary>
        /// True only for the exact code 1, the case in which ColWavePriorityType returns the value
        /// 1.
        /// </summary>
        public virtual unsafe bool IsWavePriorityEnabled()
        {
            return m_ReadSettings->mColumnPriority == 1;
        }

        public virtual unsafe bool NoExcitationFilter()
        {
            return m_ReadSettings->mUseAnyMonoKinFlex != 0;
        }

        public virtual unsafe short ReadFromBottom()
        {
            return (short)m_ReadSettings->mReadFromBottom;
        }

        public virtual unsafe short LumiIntegrationTime()
        {
            return (short)m_ReadSettings->mLumiIntegrationTime;
        }

        /// <summary>
        /// Zero gives POLARIZATION and every nonzero code gives ANISOTROPY.
        /// IsFPCalcAnisotropyEnabled accepts only exact 1, so a stored 2 yields ANISOTROPY here but
        /// false there.
        /// </summary>
        public virtual unsafe FPCalcType GetFPCalcType()
        {
            return m_ReadSettings->mFPCalcType == 0 ? FPCalcType.POLARIZATION : FPCalcType.ANISOTROPY;
        }

        public virtual unsafe bool IsFPCalcAnisotropyEnabled()
        {
            return m_ReadSettings->mFPCalcType == 1;
        }

        public virtual unsafe double GetGfactor()
        {
            return m_ReadSettings->mG_Factor;
        }

        /// <summary>
        /// Settling counts as on only for exact 1; any other nonzero value reports false.
        /// </summary>
        public virtual unsafe bool GetSettlingTime()
        {
            return m_ReadSettings->mSettling == 1;
        }

        /// <summary>
        /// The settling, shake, inject and baseline getters each narrow one struct field to short.
        /// Each Plus (P) and Minus (M) pair reads two separate fields.
        /// </summary>
        public virtual unsafe short GetSettlingDuration()
        {
            return (short)(m_ReadSettings->mSettlingDuration);
        }

        public virtual unsafe short GetShakeSpeed()
        {
            return (short)m_ReadSettings->mShakeSpeed;
        }

        public virtual unsafe short GetShakeDiameter()
        {
            return (short)(m_ReadSettings->mShakeDiameter);
        }

        public virtual unsafe short GetInjectSpeedP()
        {
            return (short)m_ReadSettings->mInjSpeedP;
        }

        public virtual unsafe short GetInjectSpeedM()
        {
            return (short)m_ReadSettings->mInjSpeedM;
        }

        public virtual unsafe short GetShakeDurationP()
        {
            return (short)m_ReadSettings->mShakeTimeP;
        }

        public virtual unsafe short GetShakeDurationM()
        {
            return (short)m_ReadSettings->mShakeTimeM;
        }

        public virtual unsafe short GetNoOfBaselineP()
        {
            return (short)m_ReadSettings->mBaselineP;
        }

        public virtual unsafe short GetNoOfBaselineM()
        {
            return (short)m_ReadSettings->mBaselineM;
        }

        /// <summary>
        /// Raw codes 1320, 1321 and 1322 give off, linear and orbital. Any other value, including 0
        /// from a zeroed struct, gives PothosNone, which is a different value from PothosShakeOff.
        /// </summary>
        public virtual unsafe PothosShakeType GetPothosShakeType()
        {
            switch (m_ReadSettings->mShakeMode)
            {
                case 1320:
                    {
                        return SoftMaxPro.ReaderInterface.PothosShakeType.PothosShakeOff;
                    }
                case 1321:
                    {
                        return SoftMaxPro.ReaderInterface.PothosShakeType.PothosShakeLinear;
                    }
                case 1322:
                    {
                        return SoftMaxPro.ReaderInterface.PothosShakeType.PothosShakeOrbital;
                    }
                default:
                    {
                        return SoftMaxPro.ReaderInterface.PothosShakeType.PothosNone;
                    }
            }
        }

        public virtual unsafe int GetTargetReaderKind()
        {
            return m_ReadSettings->mInstrumentType;
        }

        // These properties are separated between Plus (P) and Minus(M)

        public virtual unsafe bool GetDoShakeBetween()
        {
            // Shaking between injections needs the exact value 1; other nonzero values count as
            // off.
            return m_ReadSettings->mShakeBetweenInject == 1;
        }

        /// <summary>
        /// The per-well read and injection arrays are indexed directly without bounds checks, so
        /// index must fall inside each fixed array. Any nonzero element counts as selected.
        /// </summary>
        public virtual unsafe bool GetWellRead(short index)
        {
            return m_ReadSettings->mReadWell[index] != 0;
        }

        public virtual unsafe bool GetWellInjP(short index)
        {
            return m_ReadSettings->mInjectWellP[index] != 0;
        }

        public virtual unsafe bool GetWellInjM(short index)
        {
            return m_ReadSettings->mInjectWellM[index] != 0;
        }

        /// <summary>
        /// Codes 1335, 1336 and 1337 give automatic, combined and manual. Anything else reports
        /// PothosPMTDefault.
        /// </summary>
        public virtual unsafe PothosVolType GetPMTVoltageType()
        {
            switch (m_ReadSettings->mPMTSelection)
            {
                case 1335:
                    {
                        return SoftMaxPro.ReaderInterface.PothosVolType.PothosPMTAutomatic;
                    }
                case 1336:
                    {
                        return SoftMaxPro.ReaderInterface.PothosVolType.PothosPMTCombined;
                    }
                case 1337:
                    {
                        return SoftMaxPro.ReaderInterface.PothosVolType.PothosPMTManual;
                    }
                default:
                    {
                        return SoftMaxPro.ReaderInterface.PothosVolType.PothosPMTDefault;
                    }
            }
        }

        /// <summary>
        /// Stored 0, 1 and 2 pick PothosCalWave620, PothosCalWave665 and PothosCalWave740. Any
        /// other value returns PothosCalWaveNone.
        /// </summary>
        public virtual unsafe PothosCalWave GetRLUCalWave()
        {
            switch (m_ReadSettings->mPhotonCalWaveLength)
            {
                case 0:
                    {
                        return PothosCalWave.PothosCalWave620;
                    }
                case 1:
                    {
                        return PothosCalWave.PothosCalWave665;
                    }
                case 2:
                    {
                        return PothosCalWave.PothosCalWave740;
                    }
                default:
                    {
                        return PothosCalWave.PothosCalWaveNone;
                    }
            }
        }

        /// <summary>
        /// Dark adaptation needs exactly 1, while PMTselectAuto below accepts any nonzero value.
        /// </summary>
        public virtual unsafe bool DarkAdapt()
        {
            return m_ReadSettings->mPhotonDarkAdapt == 1;
        }

        public virtual unsafe int DarkAdaptDelay()
        {
            return m_ReadSettings->mPhotonDarkAdaptDelay;
        }

        public virtual unsafe bool PMTselectAuto()
        {
            return m_ReadSettings->mPhotonPMTSelectMode != 0;
        }

        /// <summary>
        /// These getters pass an int index straight into fixed arrays, so idx must be within each
        /// array's length.
        /// </summary>
        public virtual unsafe short GetCombinedPmtRunSelSetting(int idx)
        {
            return m_ReadSettings->mPhotonCombinedPMTSetting[idx];
        }

        public virtual unsafe short GetPMTRun(int idx)
        {
            return m_ReadSettings->mPhotonCombinedPMTRun[idx];
        }

        /// <summary>
        /// Codes 1, 2 and 3 give PMT1, PMT2 and PMTBoth. Zero and every unlisted value give
        /// PMTFirst.
        /// </summary>
        public virtual unsafe PothosPMTtype GetPMTselection(int idx)
        {
            switch (m_ReadSettings->mPhotonPMTSelection[idx])
            {
                case 1:
                    {
                        return PothosPMTtype.PMT1;
                    }
                case 2:
                    {
                        return PothosPMTtype.PMT2;
                    }
                case 3:
                    {
                        return PothosPMTtype.PMTBoth;
                    }
                default:
                    {
                        return PothosPMTtype.PMTFirst;
                    }
            }
        }

        public virtual unsafe short GetPhotonCorrOption()
        {
            return m_ReadSettings->mUseThermalCorrection;
        }

        /// <summary>
        /// Stored 0 and 1 map to NO_MWL and MWL. Every other value, including negatives, falls to
        /// MWL_IRAmbient rather than to an unknown value.
        /// </summary>
        public virtual unsafe SoftMaxPro.ReaderInterface.PothosReadType GetPothosReadType()
        {
            switch (m_ReadSettings->mMultiWavelengthLum)
            {
                case 0:
                    {
                        return SoftMaxPro.ReaderInterface.PothosReadType.NO_MWL;
                    }
                case 1:
                    {
                        return SoftMaxPro.ReaderInterface.PothosReadType.MWL;
                    }
                default:
                    {
                        return SoftMaxPro.ReaderInterface.PothosReadType.MWL_IRAmbient;
                    }
            }
        }

        public virtual unsafe short GetPothosReadTypeIRAmbient()
        {
            return m_ReadSettings->mAmbientMeasurements;
        }

        public virtual unsafe short GetBarcodeAppendToSectionName()
        {
            return m_ReadSettings->mIsBarcodeFilenameOptionAppendToSectionName;
        }

        public virtual unsafe short GetBarCodeFilenameOption()
        {
            return m_ReadSettings->mIsBarcodeFilenameOption;
        }

        /// <summary>
        /// Stored 0 gives standard and 1 gives sensitive. Every other value, including negatives,
        /// reports PothosApertureUltrasensitive rather than a not-set value.
        /// </summary>
        public virtual unsafe SoftMaxPro.ReaderInterface.PothosApertureType GetPothosApertureSetting()
        {
            switch (m_ReadSettings->mApertureSetting)
            {
                case 0:
                    {
                        return SoftMaxPro.ReaderInterface.PothosApertureType.PothosApertureStandard;
                    }
                case 1:
                    {
                        return SoftMaxPro.ReaderInterface.PothosApertureType.PothosApertureSensitive;
                    }
                default:
                    {
                        return SoftMaxPro.ReaderInterface.PothosApertureType.PothosApertureUltrasensitive;
                    }
            }
        }

        /// <summary>
        /// The following methods are only valid for files from 6.5.1 and later
        /// </summary>
        public virtual unsafe ReadMode5X GetReadMode5X()
        {
            // Each raw code from 1 to 11 maps to its own value. For example, 6 gives ULTRAVIOLET
            // where GetReadMode says Absorbance, and 9 gives ABSORBANCE_ALPHALIQUID where
            // GetReadMode uses its default. Codes outside 1 to 11, including 0, give UNKNOWN.
            switch (m_ReadSettings->mMode)
            {
                case 1:
                    {
                        return ReadMode5X.ABSORBANCE;
                    }
                case 2:
                    {
                        return ReadMode5X.FLUORESCENCE;
                    }
                case 3:
                    {
                        return ReadMode5X.LUMINESCENCE;
                    }
                case 4:
                    {
                        return ReadMode5X.FP;
                    }
                case 5:
                    {
                        return ReadMode5X.TRANSMITTANCE;
                    }
                case 6:
                    {
                        return ReadMode5X.ULTRAVIOLET;
                    }
                case 7:
                    {
                        return ReadMode5X.TIME_RESOLVED_FLUORESCENCE;
                    }
                case 8:
                    {
                        return ReadMode5X.LUMINESCENCE_COUNTING;
                    }

                // New in Ren-5
                case 9:
                    {
                        return ReadMode5X.ABSORBANCE_ALPHALIQUID;
                    }
                case 10:
                    {
                        return ReadMode5X.LUMINESCENCE_COUNTING_WHEEL;
                    }
                case 11:
                    {
                        return ReadMode5X.TIME_RESOLVED_FLUORESCENCE_LIQUID;
                    }
                default:
                    {
                        return ReadMode5X.UNKNOWN;
                    }
            }
        }

        public virtual unsafe ReadType5X GetReadType5X()
        {
            // Each raw code from 0 to 6 gets its own value: 1 gives KINETIC, 2 SPECTRUM and 3
            // WELL. GetReadType groups these same codes differently.
            switch (m_ReadSettings->mReadType)
            {
                case 0:
                    {
                        return ReadType5X.STANDARD;
                    }
                case 1:
                    {
                        return ReadType5X.KINETIC;
                    }
                case 2:
                    {
                        return ReadType5X.SPECTRUM;
                    }
                case 3:
                    {
                        return ReadType5X.WELL;
                    }
                case 4:
                    {
                        return ReadType5X.FAST_KINETIC;
                    }
                case 5:
                    {
                        return ReadType5X.PLATE;
                    }
                case 6:
                    {
                        return ReadType5X.MULTIREAD;
                    }
                // Unknown codes fall back to STANDARD, the same value as code 0, so a caller
                // cannot tell an unrecognized type from a standard one by the result alone.
                default:
                    {
                        return ReadType5X.STANDARD;
                    }
            }
        }
    }
}
