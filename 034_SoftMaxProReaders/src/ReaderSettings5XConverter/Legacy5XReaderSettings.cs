/*
 * Wraps a legacy 5x reader-settings object and presents it through the SMP6 reader-settings base
 * class. The one-argument constructor keeps the 5x object and copies most of its values into
 * auto-properties and arrays through ExtractSettingsFrom5X. The steps of that method depend on
 * their order: general settings set ReadType, and plate info builds the plate descriptor and well
 * list, before the time-based step uses both for well-scan settings. Injection, shake, dark-adapt
 * and PMT-selection members are not copied; each access queries the kept 5x object. The SMP6
 * overrides then derive plate size, wells to read, wavelength ranges and sample counts from the
 * copied values, choosing by ReadType, ReadMode and SweepOption, with
 * ReaderSettings5XEnumConverter mapping 5x enum values to SMP6 ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Xml.Serialization;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Properties;
using GALRARIX.CommonComponents.PlateUtility;
using DocumentModelInterface;

namespace SoftMaxPro.Readers.ReaderSettings5XConverter
{
    /// <summary>
    /// The pass-through members and the array-backed collection getters need an instance built with
    /// the one-argument constructor, because the parameterless one leaves the wrapped 5x object,
    /// the arrays and the plate descriptor unset.
    /// </summary>
    public class Legacy5XReaderSettings : SoftMaxPro.ReaderInterface.ReaderSettingsBaseAbstract
    {
        public Legacy5XReaderSettings()
            : base()
        {
            ;
        }

         /// <summary>
         /// The 5x object is stored before extraction, so the live pass-through members read from
         /// the same source the copied values came from.
         /// </summary>
         public Legacy5XReaderSettings(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
            : this()
        {
            m_settings5X = settings5X;

            ExtractSettingsFrom5X(settings5X);
        }

         /// <summary>
         /// Source for every member that calls into the 5x object on each access instead of using a
         /// copy taken during construction.
         /// </summary>
         private SoftMaxPro.ReaderInterface.IReaderSettings5x m_settings5X;

         /// <summary>
         /// Holds NumberWavelengths entries, plus one trailing slot for the reference wavelength
         /// when IsWavelengthMinusRef is set; for example, two wavelengths with a reference give a
         /// length of three.
         /// </summary>
         protected SoftMaxPro.ReaderInterface.WavelengthRec[] mWavesRead;
         private bool[] mWellStatus;
         /// <summary>
         /// Holds exactly NumberWavelengths entries and never the reference slot, indexed the same
         /// way as the first NumberWavelengths entries of mWavesRead.
         /// </summary>
         private SoftMaxPro.ReaderInterface.ExWavelengthRec[] mExWavesRead;
         /// <summary>
         /// Built only when the read type is WellScan, from the plate descriptor, the 5x grid size
         /// and the converted scan pattern.
         /// </summary>
         private SoftMaxPro.Readers.SettingsModel.MaxlineWellScanSettings mWellScanSettings;

         #region 5x Settings

         /// <summary>
         /// Zero-based; the 5x column number has one subtracted from it during extraction.
         /// </summary>
         public int FirstColumnIndex
         {
             get;
             set;
         }
         
         public int NumberColumnsRead
         {
             get;
             set;
         }
         
         /// <summary>
         /// Reported through PointsPerWell only for well-scan reads.
         /// </summary>
         public int NumberPoints
         {
             get;
             set;
         }

         /// <summary>
         /// Zero-based, like FirstColumnIndex; FirstWell uses both to pick the starting well.
         /// </summary>
         public int FirstRowIndex
         {
             get;
             set;
         }

         public int NumberRowsRead
         {
             get;
             set;
         }

         /// <summary>
         /// Counts measured wavelengths only, so it is one less than the WavesRead count when a
         /// reference wavelength is in use.
         /// </summary>
         public int NumberWavelengths
         {
             get;
             set;
         }

         /// <summary>
         /// Wraps the backing array rather than filling a new list, so the count equals the array
         /// length, including any reference entry; a Collection over an array cannot be added to or
         /// removed from.
         /// </summary>
         public Collection<SoftMaxPro.ReaderInterface.WavelengthRec> WavesRead
         {
             get { return new Collection<SoftMaxPro.ReaderInterface.WavelengthRec>(mWavesRead); }
         }

         public double TotalReadTime
         {
             get;
             set;
         }

         public double InterReadInterval
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.TempControlRec TempSettings
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.AutomixRec AutomixSettings
         {
             get;
             set;
         }

         public bool SpeedRead
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.AutoCalType AutoCalibrate
         {
             get;
             set;
         }

         public int WavelengthStart
         {
             get;
             set;
         }

         public int WavelengthStop
         {
             get;
             set;
         }

         public int WavelengthStep
         {
             get;
             set;
         }

         public bool PreReadOn
         {
             get;
             set;
         }

         public bool UsePreReadData
         {
             get;
             set;
         }

         public bool PathCorrectionOn
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.PathCorrectionType PathCorrection
         {
             get;
             set;
         }

         public bool UsePathCorrection
         {
             get;
             set;
         }

         public Collection<bool> WellStatus
         {
             get { return new Collection<bool>(mWellStatus); }
         }

         public bool AutoReadNext
         {
             get;
             set;
         }

         public int Delay
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.DataMode DataMode
         {
             get;
             set;
         }

         public int StartIntegrationTime
         {
             get;
             set;
         }

         public int EndIntegrationTime
         {
             get;
             set;
         }

         /// <summary>
         /// Wraps the excitation array the same way as WavesRead, with one entry per measured
         /// wavelength.
         /// </summary>
         public Collection<SoftMaxPro.ReaderInterface.ExWavelengthRec> ExWavesRead
         {
             get { return new Collection<SoftMaxPro.ReaderInterface.ExWavelengthRec>(mExWavesRead); }
         }

         public SoftMaxPro.ReaderInterface.EmCutoffOptionType EmCutoffOption
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.SweepOptionType SweepOption
         {
             get;
             set;
         }

         public long ExWavelengthStart
         {
             get;
             set;
         }

         public long ExWavelengthStop
         {
             get;
             set;
         }

         public long ExWavelengthStep
         {
             get;
             set;
         }

         public short ReadingsPerWell
         {
             get;
             set;
         }

         /// <summary>
         /// Used in GetPlateInfoFrom5X both to look up the plate name and to choose which
         /// descriptor group the plate is loaded from.
         /// </summary>
         public int VarPlateId
         {
             get;
             set;
         }

         public short PDis
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.PMTSettingsType PmtSettings
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.CarriageSpeed CarriageSpeed
         {
             get;
             set;
         }

         public bool CalibrateBeforeRead
         {
             get;
             set;
         }

         public short ManualPmtValue
         {
             get;
             set;
         }

         public long WellScanWavelengthsUsed
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.ColWavePriorityType ColWavePriorityType
         {
             get;
             set;
         }

         public bool NoExcitationFilter
         {
             get;
             set;
         }

         public bool ReadFromBottom
         {
             get;
             set;
         }

         public short LumiIntegrationTime
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.FPCalcType FPCalcType
         {
             get;
             set;
         }

         public double GFactor
         {
             get;
             set;
         }

         public bool SettlingTime
         {
             get;
             set;
         }

         public short SettlingDuration
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.WellScanInfo WellScanInfo
         {
             get;
             set;
         }

         public bool IsForFlexRead
         {
             get;
             set;
         }

         /// <summary>
         /// Set from the 5x reference flag; when true, extraction reads one extra wavelength record
         /// into the last slot of mWavesRead.
         /// </summary>
         public bool IsWavelengthMinusRef
         {
             get;
             set;
         }

         #endregion 5x Settings


         #region Injection

         /// <summary>
         /// Unlike the settings above, nothing in this region is copied during construction: every
         /// get calls the wrapped 5x object, so the value reflects its state at the time of the
         /// call.
         /// </summary>
         public double PreMeasureTime
         {
             get { return m_settings5X.GetPreMeasureTime();
             }
         }

         public double MainMeasureTime
         {
             get { return m_settings5X.GetMainMeasureTime(); }
         }

         public double FastMeasureTime
         {
             get { return m_settings5X.GetFastMeasureTime(); }
         }

         public short FastRepeatCount
         {
             get { return m_settings5X.GetFastRepeatCount(); }
         }

         public SoftMaxPro.ReaderInterface.PothosShakeType PothosShakeType
         {
             get
             {
                 return m_settings5X.GetPothosShakeType();
             }
         }

         public bool DoShake
         {
             get
             {
                 return m_settings5X.GetDoShake();
             }
         }

         public double ShakeDuration
         {
             get
             {
                 return m_settings5X.GetShakeDuration();
             }
         }

         public short ShakeSpeed
         {
             get
             {
                 return m_settings5X.GetShakeSpeed();
             }
         }

         public short ShakeDiameter
         {
             get
             {
                 return m_settings5X.GetShakeDiameter();
             }
         }

         public bool DoShakeBetween
         {
             get
             {
                 return m_settings5X.GetDoShakeBetween();
             }
         }

         public bool DoPreInject
         {
             get
             {
                 return m_settings5X.GetDoPreInject();
             }
         }

         public bool DoMeasureInject
         {
             get
             {
                 return m_settings5X.GetDoMeasureInject();
             }
         }

         public double PreDelayTime
         {
             get
             {
                 return m_settings5X.GetPreDelayTime();
             }
         }

         public double MeasureDelayTime
         {
             get
             {
                 return m_settings5X.GetMeasureDelayTime();
             }
         }

         public short VolumeInjectorP
         {
             get
             {
                 return m_settings5X.GetVolumeInjectorP();
             }
         }

         public short VolumeInjectorM
         {
             get
             {
                 return m_settings5X.GetVolumeInjectorM();
             }
         }

         public short InjectSpeedP
         {
             get
             {
                 return m_settings5X.GetInjectSpeedP();
             }
         }

         public short InjectSpeedM
         {
             get
             {
                 return m_settings5X.GetInjectSpeedM();
             }
         }

         public short ShakeDurationP
         {
             get
             {
                 return m_settings5X.GetShakeDurationP();
             }
         }

         public short ShakeDurationM
         {
             get
             {
                 return m_settings5X.GetShakeDurationM();
             }
         }

         public short NoOfBaselineP
         {
             get
             {
                 return m_settings5X.GetNoOfBaselineP();
             }
         }

         public short NoOfBaselineM
         {
             get
             {
                 return m_settings5X.GetNoOfBaselineM();
             }
         }

         /// <summary>
         /// The well index is handed to the 5x object unchanged, with none of the one-to-zero base
         /// conversion applied to the first row and column.
         /// </summary>
         public bool GetWellRead(short wellIndex)
         {
             return m_settings5X.GetWellRead(wellIndex);
         }

         public bool GetWellInjP(short wellIndex)
         {
             return m_settings5X.GetWellInjP(wellIndex);
         }

         public bool GetWellInjM(short wellIndex)
         {
             return m_settings5X.GetWellInjM(wellIndex);
         }

         public short BarcodeAppendToSectionName
         {
             get
             {
                 return m_settings5X.GetBarcodeAppendToSectionName();
             }
         }

         public short BarCodeFilenameOption
         {
             get
             {
                 return m_settings5X.GetBarCodeFilenameOption();
             }
         }

         #endregion Injection




         /// <summary>
         /// These members also read live from the wrapped 5x object rather than from extracted
         /// values.
         /// </summary>
         public bool DarkAdapt
         {
             get
             {
                 return m_settings5X.DarkAdapt();
             }
         }

         public int DarkAdaptDelay
         {
             get
             {
                 return m_settings5X.DarkAdaptDelay();
             }
         }

         public bool PMTAutoSelect
         {
             get
             {
                 return m_settings5X.PMTselectAuto();
             }
         }

         public short PhotonCorrectionOption
         {
             get
             {
                 return m_settings5X.GetPhotonCorrOption(); ;
             }
         }


         public SoftMaxPro.ReaderInterface.PothosReadType PothosReadType
         {
             get
             {
                 return m_settings5X.GetPothosReadType();
             }
         }


         public SoftMaxPro.ReaderInterface.PothosVolType PMTVoltageType
         {
             get
             {
                 return m_settings5X.GetPMTVoltageType();
             }
         }

         public SoftMaxPro.ReaderInterface.PothosApertureType ApertureType
         {
             get
             {
                 return m_settings5X.GetPothosApertureSetting();
             }
         }

         public SoftMaxPro.ReaderInterface.PothosCalWave CalibrateWave
         {
             get
             {
                 return m_settings5X.GetRLUCalWave();
             }
         }

         public int TargetReaderKind
         {
             get
             {
                 return m_settings5X.GetTargetReaderKind();
             }
         }

         public SoftMaxPro.ReaderInterface.ReadMode5X ReadMode5X
         {
             get
             {
                 return m_settings5X.GetReadMode5X();
             }
         }

         public SoftMaxPro.ReaderInterface.ReadType5X ReadType5X
         {
             get
             {
                 return m_settings5X.GetReadType5X();
             }
         }


         /// <summary>
         /// The index is passed straight to the 5x object without any range check here.
         /// </summary>
         public SoftMaxPro.ReaderInterface.PothosPMTtype GetPmtSelection(int index)
         {
             return m_settings5X.GetPMTselection(index);
         }

         public short GetPmtRun(int index)
         {
             return m_settings5X.GetPMTRun(index);
         }

         /// <summary>
         /// Order matters: general settings set ReadType, and plate info creates mPlate and the
         /// well list, before GetTimeBasedSettingsFrom5X reads ReadType and builds well-scan
         /// settings from mPlate.
         /// </summary>
         private void ExtractSettingsFrom5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {//Intent: extract SMP6 settings from RS5 reader settings object.
             GetGeneralSettingsFrom5X(settings5X);
             GetPlateInfoFrom5X(settings5X);
             GetWavelengthSettingsFrom5X(settings5X);
             GetTimeBasedSettingsFrom5X(settings5X);
             GetSettingsUnusedInSMP6From5X(settings5X);
             GetReductionRelatedSettingsFrom5X(settings5X);
             GetFlexSettingsFrom5X(settings5X);
         }

         private void GetFlexSettingsFrom5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {
             // The 5x fast-kinetic flag is what marks these settings as a flex read.
             IsForFlexRead = settings5X.FastKineticOn();
         }

         private void GetGeneralSettingsFrom5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {
             // ReadMode and ReadType are set here first because the later extraction steps and
             // most SMP6 getters branch on them.
             ReadMode = settings5X.GetReadMode();
             ReadType = settings5X.GetReadType();
             TempSettings = settings5X.TempSettings();
             AutomixSettings = settings5X.AutomixSettings();
             SpeedRead = settings5X.SpeedRead();
             AutoCalibrate = settings5X.AutoCalibrate();
             PreReadOn = settings5X.PrereadOn();
             UsePreReadData = settings5X.UsePrereadData();
             PathCorrectionOn = settings5X.PathCorrectionOn();
             PathCorrection = settings5X.PathCorrection();
             UsePathCorrection = settings5X.UsePathCorrection();
             mWellStatus = new bool[0]; //spike 5x settings doesn't know the plate size yet, could
             //have gotten it prior to this part.
             PmtSettings = settings5X.PMTSettings();
             CarriageSpeed = settings5X.CarriageSpeed();
             CalibrateBeforeRead = settings5X.CalibrateBeforeRead();
             ManualPmtValue = settings5X.ManualPMT();
             SettlingTime = settings5X.GetSettlingTime();
             SettlingDuration = settings5X.GetSettlingDuration();
         }

         private void GetWavelengthSettingsFrom5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {
             NumberWavelengths = settings5X.NumWavelengths();
             WavelengthStart = settings5X.WavelengthStart();
             WavelengthStep = settings5X.WavelengthStep();
             WavelengthStop = settings5X.WavelengthStop();
             LumiIntegrationTime = settings5X.LumiIntegrationTime();
             StartIntegrationTime = settings5X.StartIntegrationTime();
             EndIntegrationTime = settings5X.EndIntegrationTime();
             EmCutoffOption = settings5X.EmCutoffOption();
             IsWavelengthMinusRef = settings5X.UseReference();

             // Example: with NumberWavelengths 2 and a reference in use, the array gets length 3;
             // without the reference it gets length 2.
             mWavesRead = new SoftMaxPro.ReaderInterface.WavelengthRec[IsWavelengthMinusRef ? NumberWavelengths + 1 : NumberWavelengths];

             // The excitation array has no reference slot, so its length is always
             // NumberWavelengths.
             mExWavesRead = new SoftMaxPro.ReaderInterface.ExWavelengthRec[NumberWavelengths];

             // Fills the measured slots 0 to NumberWavelengths-1 of both arrays, with each index
             // cast to short for the 5x calls.
             for (int i = 0; i < NumberWavelengths; i++)
             {
                 mWavesRead[i] = settings5X.WavesRead((short)i);
                 mExWavesRead[i] = settings5X.ExWavesRead((short)i);
             }

             // The reference record is read at index NumberWavelengths, which is the last slot of
             // mWavesRead; with two wavelengths it is read at index 2.
             if(IsWavelengthMinusRef)
             {
                 mWavesRead[NumberWavelengths] = settings5X.WavesRead((short)NumberWavelengths);
             }

             SweepOption = settings5X.SweepOption();
             ExWavelengthStart = settings5X.ExWavelengthStart();
             ExWavelengthStop = settings5X.ExWavelengthStop();
             ExWavelengthStep = settings5X.ExWavelengthStep();
             ReadingsPerWell = settings5X.ReadingsPerWell();
             ColWavePriorityType = settings5X.ColWavePriorityType();
             NoExcitationFilter = settings5X.NoExcitationFilter();
         }

         private void GetTimeBasedSettingsFrom5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {
             TotalReadTime = settings5X.TotalReadTime();
             InterReadInterval = settings5X.InterReadInterval();
             WellScanInfo = settings5X.WellScanInfo();

             // Relies on ReadType from the general step and on mPlate from the plate-info step,
             // both of which run earlier in ExtractSettingsFrom5X.
             if (ReadType == SoftMaxPro.ReaderInterface.ReadType.WellScan)
             {
                 mWellScanSettings = new Readers.SettingsModel.MaxlineWellScanSettings(mPlate);
                 mWellScanSettings.SelectedDensity = WellScanInfo.gridSize;
                 mWellScanSettings.SelectedPattern = ReaderSettings5XEnumConverter.WellScanPattern(WellScanInfo.pattern);
             }
         }

         private void GetPlateInfoFrom5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {
             // Example: a 5x first column of 1 gives index 0, and a 5x first row of 3 gives row
             // index 2.
             FirstColumnIndex = settings5X.FirstColumnRead() -1; //note 5x use 1 as base index, but we use 0 as base index.
             NumberColumnsRead = settings5X.NumColumnsRead();
             NumberPoints = settings5X.NumPoints();
             FirstRowIndex = settings5X.FirstRowRead() -1;//note 5x use 1 as base index, but we use 0 as base index.
             NumberRowsRead = settings5X.NumRowsRead();
             // Any positive 5x value means a bottom read; zero or a negative value means a top
             // read.
             ReadFromBottom = settings5X.ReadFromBottom() > 0;
             VarPlateId = settings5X.VarPlateID();
             PDis = settings5X.PDis();

            // The descriptor is first sized from the 5x well count, so a plate whose name cannot
            // be resolved still has valid row and column counts.
            mPlate = new Readers.SettingsModel.PlateDescriptor(settings5X.NumberWells());

            // When the lookup yields null or an empty name, the descriptor built from the well
            // count is kept as is.
            var plateName = ReaderSettings5XPlateConverter.GetFullPlateName(VarPlateId);
            if (!string.IsNullOrEmpty(plateName))
            {
                // The three plate ids listed here load their descriptor from the first group name,
                // and every other named plate loads from the multimode group.
                if (VarPlateId == 5000 ||
                    VarPlateId == 5001 ||
                    VarPlateId == 5100)
                {
                    mPlate.LoadPlateDescriptor(plateName, "SpectraMaxL");
                }
                else
                {
                    mPlate.LoadPlateDescriptor(plateName, "MultimodeGroup");
                }
            }

            // Builds the rectangle of wells to read from the zero-based start indices and counts;
            // GetWellPlate needs mPlate, which is set above.
            mWellsToRead = GetWellsToRead(FirstColumnIndex, NumberColumnsRead, FirstRowIndex, NumberRowsRead, GetWellPlate());
         }

         private void GetSettingsUnusedInSMP6From5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {//Intent: store these settings because they will be critical if round trip save back to RS5. although they are not used in SMP6
             AutoReadNext = settings5X.AutoReadNext();
             Delay = settings5X.Delay();
         }

         private void GetReductionRelatedSettingsFrom5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
         {
             FPCalcType = settings5X.GetFPCalcType();
             GFactor = settings5X.GetGfactor();
         }

         #region SMP6

         /// <summary>
         /// Element order 1 places the plate first when XmlSerializer writes these settings.
         /// </summary>
         [XmlElement(Order = 1)]
         public PlateDescriptor Plate
         {
             get { return mPlate; }
             set
             {
                 // The well list is rebuilt only when no plate is set yet or the new descriptor
                 // does not compare equal, so assigning an equal plate keeps the current read
                 // area.
                 if (mPlate == null || !mPlate.Equals(value))
                 {
                     mPlate = value;
                     // A changed plate resets the read area to the whole plate, starting at row 0
                     // and column 0, which discards any partial selection taken from the 5x
                     // settings.
                     mWellsToRead = GetWellsToRead(0, mPlate.NumberOfCols, 0, mPlate.NumberOfRows, GetWellPlate());
                 }
             }
         }

         public override SoftMaxPro.ReaderInterface.ReadType ReadType
         {
             get;
             set;
         }

         public SoftMaxPro.ReaderInterface.ReadMode ReadMode
         {
             get;
             set;
         }

         public override SettingsType SettingsType
         {
             get { return SettingsType.Plate; }
         }

         public override string FamilyName
         {
             get { return "Maxline"; }
         }

         #region Well Scanning

         /// <summary>
         /// Yields the 5x grid size only for well-scan reads and 0 for every other read type.
         /// </summary>
         public override int WellScanDensity
         {
             get
             {
                 if (this.ReadType == SoftMaxPro.ReaderInterface.ReadType.WellScan)
                 {
                     return WellScanInfo.gridSize;
                 }
                 else
                 {
                     return 0;
                 }
             }
         }

         public override string WellScanPattern
         {
             get
             {
                 if (this.ReadType == SoftMaxPro.ReaderInterface.ReadType.WellScan)
                 {
                     // The 5x pattern is converted to the SMP6 pattern and then turned into its
                     // string form.
                     return MaxlineSettings.GetWellScanPatternString(ReaderSettings5XEnumConverter.WellScanPattern(WellScanInfo.pattern));
                 }
                 else
                 {
                     return string.Empty;
                 }
             }
         }

        /// <summary>
        /// Outside a well-scan read this yields 0, whatever NumberPoints holds.
        /// </summary>
        public override int PointsPerWell
        {
            get
            {
                if(this.ReadType == SoftMaxPro.ReaderInterface.ReadType.WellScan)
                {
                    return NumberPoints;
                }
                else
                {
                    return 0;
                }
            }
        }

         #endregion

         public override System.Collections.Generic.IList<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> GetWellsToRead()
         {
             return mWellsToRead;
         }

         /// <summary>
         /// Uses the zero-based first row and column to look up the well on a plate shaped like
         /// mPlate.
         /// </summary>
         public override RowColumnBase FirstWell
         {
             get { return GetWellPlate().GetWell(FirstRowIndex, FirstColumnIndex); }
         }

         #region Read Mode Settings

         /// <summary>
         /// Path check counts as used only when both the path-correction flag and the
         /// use-path-correction flag are true.
         /// </summary>
         public override bool IsPathCheckUsed
         {
             get { return this.PathCorrectionOn && this.UsePathCorrection; ; }
         }

         /// <summary>
         /// Pre-read counts as used only when it is both switched on and its data is to be used.
         /// </summary>
         public override bool IsPreReadUsed
         {
             get { return this.PreReadOn && this.UsePreReadData; }
         }

         public bool IsAutoCutoff
         {
             get { return this.EmCutoffOption == EmCutoffOptionType.CutoffAuto; }
         }

         public override bool IsFluorescencePolarization
         {
             get
             {
                 return this.ReadMode == SoftMaxPro.ReaderInterface.ReadMode.FluorescencePolarization;
             }
         }

        /// <summary>
        /// Yields one cutoff position per excitation record, in the same order as ExWavesRead.
        /// </summary>
        public Collection<double> GetCutoffFilter()
        {
            var filter = new Collection<double>();

            foreach(ExWavelengthRec wavelength in ExWavesRead)
            {
                filter.Add(wavelength.cutoffPosition);
            }

            return filter;
        }

         /// <summary>
         /// Any 5x PMT setting outside LR, HR, Auto and Manual converts to Invalid.
         /// </summary>
         public PmtSettingType PmtGainSetting
         {
             get
             {
                 return ReaderSettings5XEnumConverter.PmtSettings(this.PmtSettings);
             }
         }

        /// <summary>
        /// A fixed list that does not depend on the 5x settings.
        /// </summary>
        public Collection<double> GetInstalledPathCheckFilters()
        {
            return new Collection<double>
                        {
                            900d,
                            1000d
                        };
        }

         #endregion

         #region Wavelength and Measurement Parameters

         /// <summary>
         /// Returns every WavesRead entry, so when a reference wavelength is in use the list has
         /// NumberWavelengths + 1 values, with the reference last.
         /// </summary>
         public override System.Collections.ObjectModel.Collection<double> GetWavelengths()
         {
             var wavelengths = new Collection<double>();

             foreach (WavelengthRec wavelength in WavesRead)
             {
                 wavelengths.Add(wavelength.wavelength);
             }

             return wavelengths;
         }

         /// <summary>
         /// Yields the start integration time only for a luminescence spectrum read, and 0 in every
         /// other mode and read type combination.
         /// </summary>
         public int IntegrationStartTime
         {
             get 
             {
                 if (ReadMode == SoftMaxPro.ReaderInterface.ReadMode.Luminescence && this.ReadType == SoftMaxPro.ReaderInterface.ReadType.Spectrum)
                 {
                     return this.StartIntegrationTime;
                 }
                 else
                 {
                     return 0;
                 }
             }
         }

         /// <summary>
         /// Same condition as IntegrationStartTime, applied to the end integration time.
         /// </summary>
         public int IntegrationStopTime
         {
             get 
             {
                 if (ReadMode == SoftMaxPro.ReaderInterface.ReadMode.Luminescence && this.ReadType == SoftMaxPro.ReaderInterface.ReadType.Spectrum)
                 {
                     return this.EndIntegrationTime;
                 }
                 else
                 {
                     return 0;
                 }
             }
         }

         #endregion

         #region General Parameters

         public object GetSettingsHeader()
         {
             return new XElement("InstrumentSettings");
         }

         /// <summary>
         /// The suite is built with the read-settings identifier, and nothing is added to it here.
         /// </summary>
         public override GALRARIX.Utilities.ParameterSuite GetSettingsParameters()
         {
             var root = new GALRARIX.Utilities.ParameterSuite(Resources.ReadSettingsID);

             return root;
         }

         /// <summary>
         /// The labels are fixed and do not depend on ReadMode.
         /// </summary>
         public override string[] GetMeasurementLabels()
         {
             return new string[] { Resources.OD, Resources.Time_s };
         }

         public override double[] GetMaximumDataDisplayValueList()
         {
             return new double[] { 0, 10, 100, 1000, 10000, 100000, 2000000 };
         }

         /// <summary>
         /// The readings-per-well value from the 5x settings is what serves as the flash count.
         /// </summary>
         public int FlashPerRead()
         {
             return this.ReadingsPerWell;
         }

         public override bool IsReadFromBottom()
         {//Intent: If we're talking about a maxline instrument, bottom read is same as read from bottom.
             return this.ReadFromBottom;
         }

         /// <summary>
         /// Because this always returns false, callers never treat another settings object as
         /// compatible with this one.
         /// </summary>
         public override bool IsExistingReaderSettingsValuesCompatible(SoftMaxPro.ReaderInterface.ReaderSettingsBase settingsBaseToCompare)
         {//Intent: maxline no-op.
             return false;
         }

         #endregion

         public override void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
         {
         }

         #region Essential info

         /// <summary>
         /// Needs mPlate to be set, either by extraction or through the Plate setter.
         /// </summary>
         public override int PlateNumberOfRows
         {
             get { return this.mPlate.NumberOfRows; }
         }

         public override int PlateNumberOfColumns
         {
             get { return this.mPlate.NumberOfCols; }
         }

         /// <summary>
         /// A spectrum read derives its sample count from the selected start, end and step
         /// wavelengths, while other read types use one sample per measured wavelength.
         /// </summary>
         public override int NumberOfSpectralSamples
         {
             get
             {
                 var readType = this.ReadType;
                 if (readType == SoftMaxPro.ReaderInterface.ReadType.Spectrum)
                 {
                     var startWavelength = this.GetSpectrumStartWavelength();
                     var endWavelength = this.GetSpectrumEndWavelength();
                     var stepWavelength = this.GetSpectrumStepWavelength();
                     return MaxlineSpectrumWavelengthSettings.CalculateNumberOfReads(startWavelength, endWavelength, stepWavelength);
                 }
                 else
                 {
                     // NumberWavelengths excludes the reference entry, so this count can be one
                     // less than the number of values GetWavelengths returns.
                     return this.NumberWavelengths;
                 }
             }
         }

         /// <summary>
         /// Outside a spectrum read, start and step come back as 0, and the step count comes back
         /// as NumberWavelengths.
         /// </summary>
         public override void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
         {
             startWavelength = this.GetSpectrumStartWavelength();
             spectralStep = this.GetSpectrumStepWavelength();
             spectralSteps = this.NumberOfSpectralSamples;
         }

         public override int NumberOfTimeSamples
         {
             get
             {
                 // Endpoint and spectrum reads take one time sample, kinetic reads derive the
                 // count from TotalReadTime and InterReadInterval, and every other read type, well
                 // scan included, gives 0.
                 switch (this.ReadType)
                 {
                     case SoftMaxPro.ReaderInterface.ReadType.Endpoint:
                         return 1;
                     case SoftMaxPro.ReaderInterface.ReadType.Kinetic:
                         return TimeBasedSettings.CalculateNumberOfReads(this.RunTimeInSeconds, this.TimeIntervalInSeconds);
                     case SoftMaxPro.ReaderInterface.ReadType.Spectrum:
                         return 1;
                     default:
                         return 0;
                 }
             }
         }

         public override double TimeIntervalInSeconds
         {
             get { return InterReadInterval; }
         }

         public override double RunTimeInSeconds
         {
             get { return TotalReadTime; }
         }

         /// <summary>
         /// Routing the change through the Plate setter also rebuilds the well list as the whole
         /// new plate, unless the new descriptor equals the current one.
         /// </summary>
         public override void SetNumberOfWellsInPlate(int plateSize)
         {
             this.Plate = new Readers.SettingsModel.PlateDescriptor(plateSize);
         }

         /// <summary>
         /// For a fluorescence read that is not a spectrum, each excitation wavelength is followed
         /// by a space, so 485 and 535 give "485 535 " with a trailing space; any other combination
         /// gives an empty string.
         /// </summary>
         public string GetExcitationWavelength
         {
             get
             {
                 string excitationWavelengths = string.Empty;

                 if (this.ReadMode == SoftMaxPro.ReaderInterface.ReadMode.Fluorescence && this.ReadType != SoftMaxPro.ReaderInterface.ReadType.Spectrum)
                 {
                     foreach (ExWavelengthRec wavelength in ExWavesRead)
                     {
                         excitationWavelengths += wavelength.wavelength + " ";
                     }

                     return excitationWavelengths;
                 }
                 else
                 {
                     return excitationWavelengths;
                 }
             }
         }

         /// <summary>
         /// An emission sweep uses the emission wavelength range, and any other sweep option uses
         /// the excitation range; a read type other than spectrum gives 0.
         /// </summary>
         public override double GetSpectrumStartWavelength()
         {
             if (ReadType == SoftMaxPro.ReaderInterface.ReadType.Spectrum)
             {
                 if (SweepOption == SweepOptionType.WavelengthSweepEm)
                 {
                     return this.WavelengthStart;
                 }
                 else
                 {
                     return this.ExWavelengthStart;
                 }
             }
             else
             {
                 return 0;
             }
         }

         /// <summary>
         /// Chooses between the emission and excitation stop values by the same rule as
         /// GetSpectrumStartWavelength.
         /// </summary>
         public override double GetSpectrumEndWavelength()
         {
             if (ReadType == SoftMaxPro.ReaderInterface.ReadType.Spectrum)
             {
                 if (SweepOption == SweepOptionType.WavelengthSweepEm)
                 {
                     return this.WavelengthStop;
                 }
                 else
                 {
                     return this.ExWavelengthStop;
                 }
             }
             else
             {
                 return 0;
             }
         }

         /// <summary>
         /// Chooses between the emission and excitation step values by the same rule as
         /// GetSpectrumStartWavelength.
         /// </summary>
         public override double GetSpectrumStepWavelength()
         {
             if (ReadType == SoftMaxPro.ReaderInterface.ReadType.Spectrum)
             {
                 if (SweepOption == SweepOptionType.WavelengthSweepEm)
                 {
                     return this.WavelengthStep;
                 }
                 else
                 {
                     return this.ExWavelengthStep;
                 }
             }
             else
             {
                 return 0;
             }
         }

         #endregion

         #region ICloneable

         public override object Clone()
         {
             // Copies every field of the runtime type, then gives the copy its own arrays and well
             // list so that changes made through one instance do not show up in the other.
             var clone = (Legacy5XReaderSettings)this.MemberwiseClone();
             // The wrapped 5x object, the plate descriptor and the well-scan settings are still
             // shared by reference between the original and the clone after these copies.
             clone.mWavesRead = mWavesRead == null ? null : (SoftMaxPro.ReaderInterface.WavelengthRec[])mWavesRead.Clone();
             clone.mWellStatus = mWellStatus == null ? null : (bool[])mWellStatus.Clone();
             clone.mExWavesRead = mExWavesRead == null ? null : (SoftMaxPro.ReaderInterface.ExWavelengthRec[])mExWavesRead.Clone();
             clone.mWellsToRead = mWellsToRead == null ? null : new Collection<RowColumnBase>(new List<RowColumnBase>(mWellsToRead));
             return clone;
         }

         #endregion

         /// <summary>
         /// Only ReadMode changes here; ReadType and the values copied from the 5x object are not
         /// re-derived.
         /// </summary>
         public override void SetReadMode(SoftMaxPro.ReaderInterface.ReadMode readMode)
         {
             this.ReadMode = readMode;
         }

         #region Helper classes

         /// <summary>
         /// Null until GetPlateInfoFrom5X or the Plate setter assigns it, and the plate-size
         /// members and GetWellPlate need it.
         /// </summary>
         private PlateDescriptor mPlate { get; set; }
         /// <summary>
         /// Either the rectangle given by the 5x settings or, after a plate change, the whole
         /// plate; GetWellsToRead and GetReadAreaSettings return this same collection instance.
         /// </summary>
         private Collection<RowColumnBase> mWellsToRead { get; set; }

         /// <summary>
         /// The well plate is built from the current descriptor's column and row counts, so it
         /// follows every change to mPlate.
         /// </summary>
         private IWellPlate GetWellPlate()
         {
             return GALRARIX.CommonComponents.PlateUtility.WellHelper.GetWellPlate(mPlate.NumberOfCols, mPlate.NumberOfRows);
         }

         /// <summary>
         /// Walks the rectangle row by row, left to right. Example: start row 1, two rows, start
         /// column 0, three columns gives (1,0), (1,1), (1,2), (2,0), (2,1), (2,2). A zero count
         /// for either rows or columns gives an empty collection.
         /// </summary>
         private static Collection<RowColumnBase> GetWellsToRead(int startColIndex, int numCols, int startRowIndex, int numRows, IWellPlate wellPlate)
         {
             Collection<RowColumnBase> wells = new Collection<RowColumnBase>();

             int rowIndex = startRowIndex;
             for (int rowCounter = 0; rowCounter < numRows; rowCounter++)
             {
                 int columnIndex = startColIndex;
                 for (int colCounter = 0; colCounter < numCols; colCounter++)
                 {
                     wells.Add(wellPlate.GetWell(rowIndex, columnIndex));
                     columnIndex++;
                 }

                 rowIndex++;
             }

             return wells;
         }

         #endregion Helper classes

        /// <summary>
        /// TotalWells is the plate's columns times its rows, so a plate with 12 columns and 8 rows
        /// gives 96, and this holds however few wells are selected.
        /// </summary>
        public SoftMaxPro.Readers.SettingsModel.ReadAreaSettings GetReadAreaSettings()
        {
            return new SoftMaxPro.Readers.SettingsModel.ReadAreaSettings
            {
                SelectedRowColumns = this.mWellsToRead,
                TotalWells = PlateNumberOfColumns * PlateNumberOfRows
            };
        }

         #endregion SMP6

     }

}
