// Stands in for the native legacy 5.x document engine that was compiled into the
// LegacyDataFileConverter module: its document structs (read, plate, fluidic and graph settings),
// its enums and its field helpers. The structs are plain holders of the fields the managed
// wrappers read by name; the ones Module1 reads only at raw byte offsets are opaque, and the enums
// carry no members because Module1 uses them only by number. Nothing here reads a legacy file.
// It sits in the wrappers' namespace, nested in one class, so that these native names cannot hide
// the reader interface's enums and records of the same names from the wrappers.
namespace LegacyDataFileConverter
{
    public static unsafe class UnmanagedPointer
    {
        #region Read settings

        public struct WavelengthRec
        {
            public int mWavelength;
            public byte mFil;
        }

        public struct ExWavelengthRec
        {
            public int mWavelength;
            public int mCutoffPos;
        }

        public struct CSWellScanInfo
        {
            public short mGridSize;
            public int mPattern;
        }

        public struct CSReadSettings
        {
            public int mReadType;
            public int mMode;
            public int mFirstReadColumn;
            public int mNumReadColumns;
            public int mNumPoints;
            public int mFirstReadRow;
            public int mNumReadRows;
            public int mNumWaves;
            public byte mRef000On;
            public WavelengthRec* mWaves;
            public int mFirstCutoffPos;
            public double mTotalReadTime;
            public double mInterReadInterval;
            public double mKineticOverhead;
            public byte mTempControlOn;
            public double mTempSetPoint;
            public byte mReadAtTemp;
            public byte mPreMixOn;
            public int mPreMixLevel;
            public int mPreMixDuration;
            public byte mInterMixOn;
            public int mInterMixLevel;
            public int mInterMixDuration;
            public byte mSpeedRead;
            public int mAutoCalibrate;
            public int mWaveStart;
            public int mWaveStop;
            public int mWaveStep;
            public byte mPrereadOn;
            public byte mSetPrereadScale;
            public byte mUsePrereadData;
            public byte mSwapPrereadData;
            public byte mPathCorrection;
            public int mPathCorrectionType;
            public int mNumPathWaves;
            public int mPathOffsetOption;
            public fixed double mPathOffsetConstants[6];
            public fixed byte mWellStatus[384];
            public int mTestRead;
            public byte mAutoReadNext;
            public int mDelay;
            public int mAbsMeasurementMethod;
            public int mStartIntegrationTime;
            public int mEndIntegrationTime;
            public ExWavelengthRec* mExWaves;
            public int mEmCutoffOption;
            public int mSweepOption;
            public int mExWaveStart;
            public int mExWaveStop;
            public int mExWaveStep;
            public short mNumWellReadings;
            public int mVarPlateKind;
            public short mPDis;
            public int mPMTSetting;
            public int mCarriageSpeed;
            public byte mAutoCalibrateBeforeRead;
            public short mSinglePMTVoltage;
            public int mPMTSetForWavelengthsUsed;
            public int mColumnPriority;
            public byte mUseAnyMonoKinFlex;
            public int mReadFromBottom;
            public int mLumiIntegrationTime;
            public int mFPCalcType;
            public double mG_Factor;
            public int mSettling;
            public int mSettlingDuration;
            public CSWellScanInfo* mWellScanInfo;
            public double mPreMeasureTime;
            public double mMainMeasureTime;
            public double mFastMeasureTime;
            public short mFastRepeatCount;
            public byte mDoShake;
            public double mShakeDuration;
            public int mShakeSpeed;
            public int mShakeDiameter;
            public byte mDoPreInject;
            public byte mDoMeasureInject;
            public double mPreDelayTime;
            public double mMeasureDelayTime;
            public short mVolumeInjectorP;
            public short mVolumeInjectorM;
            public int mInjSpeedP;
            public int mInjSpeedM;
            public int mShakeTimeP;
            public int mShakeTimeM;
            public int mBaselineP;
            public int mBaselineM;
            public int mShakeMode;
            public int mInstrumentType;
            public int mShakeBetweenInject;
            public fixed byte mReadWell[384];
            public fixed byte mInjectWellP[384];
            public fixed byte mInjectWellM[384];
            public int mPMTSelection;
            public int mPhotonCalWaveLength;
            public int mPhotonDarkAdapt;
            public int mPhotonDarkAdaptDelay;
            public byte mPhotonPMTSelectMode;
            public fixed int mPhotonPMTSelection[6];
            public fixed short mPhotonCombinedPMTRun[6];
            public fixed short mPhotonCombinedPMTSetting[6];
            public short mUseThermalCorrection;
            public int mMultiWavelengthLum;
            public short mAmbientMeasurements;
            public short mIsBarcodeFilenameOptionAppendToSectionName;
            public short mIsBarcodeFilenameOption;
            public int mApertureSetting;
        }

        public struct CSPlateTMPL
        {
            public short mNumRows;
            public short mNumCols;
        }

        public static WavelengthRec* GetWavelengthRec(CSReadSettings* s, short index)
        {
            return s->mWaves + index;
        }

        public static ExWavelengthRec* GetExWavelengthRec(CSReadSettings* s, short index)
        {
            return s->mExWaves + index;
        }

        public static bool GetWellStatus(CSReadSettings* s, short index)
        {
            return s->mWellStatus[index] != 0;
        }

        public static int GetNumberRows(CSPlateTMPL* plate)
        {
            return plate->mNumRows;
        }

        public static int GetNumberCols(CSPlateTMPL* plate)
        {
            return plate->mNumCols;
        }

        public static int GetNumberWells(CSPlateTMPL* plate)
        {
            return plate->mNumRows * plate->mNumCols;
        }

        #endregion

        #region Fluidic settings

        /// <summary>
        /// Up to three transfer events; the tip matrix has 8 rows (A to H) and 13 columns, the
        /// last one the alternative tip. Callers index tips, columns and events from 0 or from 1,
        /// so each dimension keeps one spare slot: tips column by column (9 rows), the sources
        /// event by event (14 columns).
        /// </summary>
        public struct CSFluidicSettings
        {
            public short mColCount;
            public short mRowCount;
            public short mEvents;
            public int mFLEXcompoundSrcId;
            public int mTotalAssayVol;
            public byte mLeaveTipOn;
            public fixed int mDispenseRate[3];
            public fixed int mTransferTiming[3];
            public fixed double mAspirateVol[3];
            public fixed int mPipetteHeight[3];
            public fixed byte mUseCompTriturate[3];
            public fixed int mCompTriturateVol[3];
            public fixed short mCompTriturateCycle[3];
            public fixed byte mUseAssayTriturate[3];
            public fixed int mAssayTriturateVol[3];
            public fixed short mAssayTriturateCycle[3];
            public fixed int mAssayTriturateHeight[3];
            public fixed byte mTips[14 * 9];
            public fixed short mTipColSource[4 * 14];
            public fixed short mCompoundColSource[4 * 14];
        }

        public static bool IsThereATip(CSFluidicSettings* f, short col, short row)
        {
            return f->mTips[col * 9 + row] != 0;
        }

        public static bool IsThereATipInColumn(CSFluidicSettings* f, short col)
        {
            for (int row = 0; row < 9; row++)
            {
                if (f->mTips[col * 9 + row] != 0)
                {
                    return true;
                }
            }

            return false;
        }

        public static short GetTipColSource(CSFluidicSettings* f, short col, short eventIndex)
        {
            return f->mTipColSource[eventIndex * 14 + col];
        }

        public static short GetCompoundColSource(CSFluidicSettings* f, short col, short eventIndex)
        {
            return f->mCompoundColSource[eventIndex * 14 + col];
        }

        #endregion

        #region Document, section and graph objects read at raw offsets

        public struct CSDoc { }
        public struct CSBaseSection { }
        public struct CSBaseBody { }
        public struct CSAnalysisBody { }
        public struct CSPlateBody { }
        public struct CSPlateDescriptor { }
        public struct CSPlateData { }
        public struct CSCuvetteDescriptor { }
        public struct CSSite { }
        public struct CSFluidicEvent { }
        public struct CSAnalysisGraph { }
        public struct CSGraphBody { }
        public struct CSGraphPlot { }
        public struct CSEStatement { }
        public struct ScrpSTElement { }
        public struct TempControlRec { }
        public struct AutomixRec { }

        #endregion

        #region Enums of the 5.x document

        public enum ReadModeType { }
        public enum TypeOfRead { }
        public enum DataModeType { }
        public enum AutoCalType { }
        public enum PathCorrectionType { }
        public enum PathOffsetType { }
        public enum EmCutoffOptionType { }
        public enum SweepOptionType { }
        public enum PMTSettingsType { }
        public enum CarriageSpeedType { }
        public enum ColWavePriorityType { }
        public enum FPCalcType { }
        public enum WSPatternType { }
        public enum TargetReaderKind { }
        public enum PothosShakeType { }
        public enum PothosVolType { }
        public enum PothosCalibrateWave { }
        public enum PothosPMTtype { }
        public enum PothosReadType { }
        public enum PothosApertureType { }
        public enum PlotType { }
        public enum FitType { }
        public enum CalculationType { }
        public enum DisplayType { }
        public enum CICalculationMethod { }

        #endregion
    }
}
