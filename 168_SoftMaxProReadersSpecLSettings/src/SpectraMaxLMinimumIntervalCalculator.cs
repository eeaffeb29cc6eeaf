/*
 * Estimates the shortest time, in seconds, that one pass over the selected wells of a SpectraMax L
 * plate can take. GetMinimumInterval chooses between a single-PMT model and a multi-PMT model, and
 * the multi-PMT model passes FL reads on to a third model. Each model counts wells through
 * GetNoOfWellsToRead. It then adds up per-well read time, plate moves, unread wells, optional
 * shaking, a fixed overhead and injection time. The Settings property must be assigned first,
 * because the well-counting helpers read it rather than the settings argument passed to each
 * model. KineticOverhead is a shared output: Kinetic reads put their injection time there instead
 * of into the returned value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ReadersSpecLSettings
{
    public class SpectraMaxLMinimumIntervalCalculator
    {
        /// <summary>
        /// MoveTime384 is used when the plate has 24 columns, and MoveTime96 for any other column
        /// count; each is charged once per read well.
        /// </summary>
        private const double MoveTime96 = 0.2;
        private const double MoveTime384 = 0.15;
        /// <summary>
        /// Charged for every plate well that is not read; for example, 86 unread wells on a 96-well
        /// plate add 0.86.
        /// </summary>
        private const double NotMoveTime = 0.01;
        /// <summary>
        /// Added once to every estimate, whatever the well count.
        /// </summary>
        private const double FirmwareOverhead = 0.01;
        #region public region
        #region Constructors

        public SpectraMaxLMinimumIntervalCalculator()
        {
        }

        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// GetMinimumInterval passes this to the models, but double counting and the Lumi2W fast
        /// kinetic check always read this property, even when a model is called with other
        /// settings.
        /// </summary>
        public SpectraMaxLSettings Settings { get; set; }

        /// <summary>
        /// Default PMT count, which a manual PMT selection can override in GetNoOfWellsToRead; a
        /// value of one or less with a non-FL mode selects the single-PMT model.
        /// </summary>
        public int NumberOfPmts { get; set; }

        /// <summary>
        /// Holds injection time that is kept out of the returned interval for Kinetic reads; only
        /// GetMinimumInterval resets it to 0.
        /// </summary>
        public double KineticOverhead { get; private set; }

        /// <summary>
        /// Zero unless the matching injection is enabled; throws NullReferenceException if Settings
        /// is null.
        /// </summary>
        public Int32 NumberBaselinePReads { get { return Settings.DoPreInject ? Settings.BaselinePReads : 0; } }
        public Int32 NumberBaselineMReads { get { return Settings.DoMeasureInject ? Settings.BaselineMReads : 0; } }

        #endregion Public Properties

        #region Public Methods

        public double GetMinimumInterval()
        {
            // Without settings there is nothing to estimate, so NaN is returned instead of
            // throwing.
            if (Settings == null)
            {
                return double.NaN;
            }

            // Reset first so that a non-kinetic estimate does not leave the injection overhead of
            // an earlier Kinetic estimate behind.
            KineticOverhead = 0;
            // For example, one PMT with Absorbance goes to the single-PMT model, while any FL
            // read, or two PMTs, goes to the multi-PMT model.
            if (NumberOfPmts <= 1 && Settings.ReadModeSpecL != ReadModeSpecL.FL)
            {
                return GetPothosMinimumInterval(Settings);
            }

            return GetPothos2MinimumInterval(Settings);
        }

        /// <summary>
        /// Single-PMT model: per-well read time plus a 0.01 margin, scaled for FL and fast kinetic
        /// reads, then moves, unread wells, shaking, overhead and injection.
        /// </summary>
        public double GetPothosMinimumInterval(SpectraMaxLSettings settings)
        {
            var mt = settings.PlateNumberOfColumns == 24 ? MoveTime384 : MoveTime96;
            var t = ((SpectraMaxLTimeBasedSettings)settings.TimeBasedSettings).MainMeasurementTimeInSeconds;
            int numberReadWells, numberPInjWells, numberMInjWells, bothPmtReads;
            var plateWells = GetNoOfWellsToRead(settings, out numberReadWells, out numberPInjWells, out numberMInjWells, out bothPmtReads);
            // Example on a 12-column, 96-well plate with 10 read wells and t = 1: 10 * 1.01 =
            // 10.1, plus 10 * 0.2 moves = 12.1, plus 86 * 0.01 = 12.96, plus 0.01 = 12.97.
            var estimatedTime = numberReadWells * (t + 0.01);
            if (settings.ReadModeSpecL == ReadModeSpecL.FL)
            {
                // FL read time counts twice in this model.
                estimatedTime = estimatedTime * 2;
            }
            if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
            {
                var settingsFastKinetics = (SpectraMaxLFastKineticSettings)settings.TimeBasedSettings;
                // The +1 adds one more read per well, so 5 reads per well multiplies the read time
                // by 6.
                estimatedTime *= (settingsFastKinetics.NumberOfReadsPerWell + 1);
            }
            estimatedTime += numberReadWells * mt;
            estimatedTime += ((plateWells - numberReadWells) * NotMoveTime);
            if (settings.AutomixSettings.ShakeBeforeKineticReads)
            {
                // Mix time is added once per interval, not per well.
                estimatedTime += settings.AutomixSettings.MixDuration;
            }
            estimatedTime += FirmwareOverhead; //Overhead.

            // Injection time is only computed for the two kinetic read types; Endpoint and
            // DualRead estimates get none.
            if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic || settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
            {
                var injection = settings.InjectionSettings;
                var pSettings = injection.PInjectorSettings;
                var mSettings = injection.MInjectorSettings;

                double injectionOverhead = 0.0;
                if (pSettings.DoInjection && injection.PInjectorMap.SelectedRowColumns.Count > 0)
                {
                    var vol = pSettings.InjectorVolume;
                    var speed = pSettings.InjectionSpeed;
                    // A speed of zero gives zero injection time instead of dividing by zero.
                    var injTime = speed > 0 ? vol / speed : 0.0;
                    injectionOverhead += numberPInjWells * (injTime + pSettings.InjectionDelay);
                    // Example with volume 50, speed 250, delay 0.5, 4 wells, 2 baseline reads and
                    // t = 1: 4 * (0.2 + 0.5) = 2.8, plus 4 * 1 * 2 = 8, giving 10.8.
                    injectionOverhead += numberPInjWells * t * pSettings.NumberBaselineReads;
                }
                if (mSettings.DoInjection && injection.MInjectorMap.SelectedRowColumns.Count > 0)
                {
                    var vol = mSettings.InjectorVolume;
                    var speed = mSettings.InjectionSpeed;
                    var injTime = speed > 0 ? vol / speed : 0.0;
                    // In fast kinetic mode the M injector delay is ignored, and each baseline read
                    // gets 0.02 extra.
                    var injectionDelay = settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic ? 0.0 : mSettings.InjectionDelay;
                    var addReadTime = settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic ? 0.02 : 0.0; // Add read time for fast kinetic baseline measurement
                    injectionOverhead += numberMInjWells * (injTime + injectionDelay);
                    injectionOverhead += numberMInjWells * (t + addReadTime) * mSettings.NumberBaselineReads;
                }

                // FastKinetic adds the overhead to the returned interval; Kinetic exposes it only
                // through KineticOverhead.
                if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
                {
                    estimatedTime += injectionOverhead; //Injection is dealt with diferently in fast kinetic mode.
                }
                else if (settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
                {
                    KineticOverhead = injectionOverhead;//Injection is dealt with diferently in single and dual reads.
                }

            }

            return estimatedTime;
        }

        #endregion Public Methods
        #endregion public region

        #region private region

        /// <summary>
        /// Returns the plate's total well count and, through the out parameters, the read and
        /// injector well counts. When more than one PMT is in use, double-counted wells are
        /// removed, except in FL fast kinetic mode; bothPmtReads receives the number removed from
        /// the read wells and is 0 otherwise.
        /// </summary>
        private int GetNoOfWellsToRead(SpectraMaxLSettings settings, out int numberReadWells,
            out int numberPInjWells, out int numberMInjWells, out int bothPmtReads)
        {
            bothPmtReads = 0;
            int selectedPmts = NumberOfPmts;

            // A manual selection that names at least one first PMT takes precedence over
            // NumberOfPmts.
            var selNumberOfPmts = GetSelectedNumberOfPmts(settings);
            if (selNumberOfPmts > 0)
            {
                selectedPmts = selNumberOfPmts;
            }

            numberReadWells = settings.ReadAreaSettings.SelectedRowColumns.Count;
            if (selectedPmts > 1 && numberReadWells > 0 && !IsLumi2WFastKinetic())
            {
                // For example, with 2 PMTs and 16 read wells forming 8 top and bottom pairs,
                // bothPmtReads is 8 and numberReadWells becomes 8.
                bothPmtReads = GetDoubleCountedWells(settings.ReadAreaSettings.SelectedRowColumns);
                numberReadWells = numberReadWells - bothPmtReads;
            }
            numberPInjWells = settings.InjectionSettings.PInjectorMap.SelectedRowColumns.Count;
            if (selectedPmts > 1 && numberPInjWells > 0 && !IsLumi2WFastKinetic())
            {
                numberPInjWells = numberPInjWells - GetDoubleCountedWells(settings.InjectionSettings.PInjectorMap.SelectedRowColumns);
            }
            numberMInjWells = settings.InjectionSettings.MInjectorMap.SelectedRowColumns.Count;
            if (selectedPmts > 1 && numberMInjWells > 0 && !IsLumi2WFastKinetic())
            {
                numberMInjWells = numberMInjWells - GetDoubleCountedWells(settings.InjectionSettings.MInjectorMap.SelectedRowColumns);
            }

            return settings.Plate.NumberOfWells;
        }

        private bool IsLumi2WFastKinetic()
        {
            return Settings.ReadModeSpecL == ReadModeSpecL.FL && Settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic;
        }

        /// <summary>
        /// Counts the PMTFirst entries of a manual selection; automatic selection returns 0 so that
        /// the caller keeps NumberOfPmts.
        /// </summary>
        private static int GetSelectedNumberOfPmts(SpectraMaxLSettings settings)
        {
            var pmtSel = settings.PmtSelectionsSettings;

            if (!pmtSel.PmtSelectAuto)
            {
                return pmtSel.PmtSelections.Count(selection => selection == PothosPMTtype.PMTFirst);
            }
            return 0;
        }

        /// <summary>
        /// Pairs each well with the well half the plate's rows away and counts how many listed
        /// wells were already covered by an earlier one. On an 8-row plate, selecting rows 0 and 4
        /// of a column marks both with the first well, so the second counts 1.
        /// </summary>
        private int GetDoubleCountedWells(IList<RowColumnBase> wells)
        {
            int numberDoubleCounted = 0;
            // The grid is sized from the Settings property, so every well index must lie within
            // its rows and columns.
            bool[,] counted = new bool[Settings.PlateNumberOfRows, Settings.PlateNumberOfColumns];
            var bottomRow = Settings.PlateNumberOfRows / 2;

            foreach (var well in wells)
            {
                if (!counted[well.RowIndex, well.ColumnIndex])
                {
                    counted[well.RowIndex, well.ColumnIndex] = true;
                    // All wells in top half are also in bottom half and vice-versa
                    if (well.RowIndex < bottomRow)
                    {
                        counted[well.RowIndex + bottomRow, well.ColumnIndex] = true;
                    }
                    else
                    {
                        counted[well.RowIndex - bottomRow, well.ColumnIndex] = true;
                    }
                }
                else
                {
                    // A well that is already marked is either the partner of an earlier well or a
                    // repeat of it; either way it counts once here.
                    numberDoubleCounted += 1;
                }
            }
            return numberDoubleCounted;

        }

        /// <summary>
        /// Multi-PMT model for non-FL reads; every FL estimate is handed on to
        /// GetPothosLumi2WMinimumInterval.
        /// </summary>
        public double GetPothos2MinimumInterval(SpectraMaxLSettings settings)
        {

            if (settings.ReadModeSpecL == ReadModeSpecL.FL)
            {
                return GetPothosLumi2WMinimumInterval(settings);
            }

            var mt = settings.PlateNumberOfColumns == 24 ? MoveTime384 : MoveTime96;
            var t = ((SpectraMaxLTimeBasedSettings)settings.TimeBasedSettings).MainMeasurementTimeInSeconds;
            var readOverheadFactor = settings.ReadModeSpecL == ReadModeSpecL.FL ? 2.5 : 1;
            int numberReadWells, numberPInjWells, numberMInjWells, bothPmtReads;
            var plateWells = GetNoOfWellsToRead(settings, out numberReadWells, out numberPInjWells, out numberMInjWells, out bothPmtReads);
            // The base per-well time is t plus NotMoveTime, the same 0.01 margin as in the
            // single-PMT model.
            var estimatedTime = numberReadWells * (t + NotMoveTime);
            estimatedTime *= readOverheadFactor;
            if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
            {
                var settingsFastKinetics = (SpectraMaxLFastKineticSettings)settings.TimeBasedSettings;
                estimatedTime *= (settingsFastKinetics.NumberOfReadsPerWell + 1);
            }
            estimatedTime += readOverheadFactor * (numberReadWells * mt);
            estimatedTime += readOverheadFactor * ((plateWells - numberReadWells) * NotMoveTime);
            if (settings.AutomixSettings.ShakeBeforeKineticReads)
            {
                estimatedTime += settings.AutomixSettings.MixDuration;
            }
            estimatedTime += FirmwareOverhead; //Overhead.

            var readOush = readOverheadFactor;
            if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic || settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
            {
                var injection = settings.InjectionSettings;
                var pSettings = injection.PInjectorSettings;
                var mSettings = injection.MInjectorSettings;

                double injectionOverhead = 0.0;
                if (pSettings.DoInjection && injection.PInjectorMap.SelectedRowColumns.Count > 0)
                {
                    var vol = pSettings.InjectorVolume;
                    var speed = pSettings.InjectionSpeed;
                    var injTime = speed > 0 ? vol / speed : 0.0;
                    injectionOverhead += numberPInjWells * (injTime + pSettings.InjectionDelay);
                    // Unlike the single-PMT model, baseline read time is multiplied by the read
                    // factor.
                    injectionOverhead += readOush * numberPInjWells * t * pSettings.NumberBaselineReads;
                }
                if (mSettings.DoInjection && injection.MInjectorMap.SelectedRowColumns.Count > 0)
                {
                    var vol = mSettings.InjectorVolume;
                    var speed = mSettings.InjectionSpeed;
                    var injTime = speed > 0 ? vol / speed : 0.0;
                    var injectionDelay = settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic ? 0.0 : mSettings.InjectionDelay;
                    var addReadTime = settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic ? 0.02 : 0.0; // Add read time for fast kinetic baseline measurement
                    injectionOverhead += numberMInjWells * (injTime + injectionDelay);
                    injectionOverhead += readOush * numberMInjWells * (t + addReadTime) * mSettings.NumberBaselineReads;
                }

                if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
                {
                    estimatedTime += injectionOverhead; //Injection is dealt with diferently in fast kinetic mode.
                }
                else if (settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
                {
                    KineticOverhead = injectionOverhead;//Injection is dealt with diferently in single and dual reads.
                }

            }

            return estimatedTime;
        }

        /// <summary>
        /// Interval for lumi fastKinetic 
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public double GetPothosLumi2WMinimumInterval(SpectraMaxLSettings settings)
        {
            // Every FL estimate from GetMinimumInterval ends up here, whatever the PMT count.
            var mt = settings.PlateNumberOfColumns == 24 ? MoveTime384 : MoveTime96;
            var t = ((SpectraMaxLTimeBasedSettings)settings.TimeBasedSettings).MainMeasurementTimeInSeconds;
            int numberReadWells, numberPInjWells, numberMInjWells, bothPmtReads;
            var plateWells = GetNoOfWellsToRead(settings, out numberReadWells, out numberPInjWells, out numberMInjWells, out bothPmtReads);

            double estimatedTime, readOush;
            if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
            {
                // Fast kinetic example with 10 wells, t = 0.1, 5 reads and a move time of 0.2: 10
                // * 0.1 * 2 * 5 = 10, plus 10 * 5 * 0.2 * 2.5 = 25, plus 2 moves = 37, plus 0.86
                // for unread wells and 0.01 overhead = 37.87. The double-count step is skipped in
                // this mode, so all read wells count.
                estimatedTime = numberReadWells * t;
                estimatedTime *= 2;
                var settingsFastKinetics = (SpectraMaxLFastKineticSettings)settings.TimeBasedSettings;
                var numberOfReadsPerWell = settingsFastKinetics.NumberOfReadsPerWell;
                estimatedTime *= numberOfReadsPerWell;
                var firstReadOverhead = (numberReadWells * numberOfReadsPerWell * mt * 2.5);
                estimatedTime += firstReadOverhead;
                estimatedTime += numberReadWells * mt;
                estimatedTime += ((plateWells - numberReadWells) * NotMoveTime);
            }
            else
            {
                // Example with 8 single wells and 8 paired wells, t = 1 and a move time of 0.2: 8
                // * 1 * 2 = 16, plus 8 = 24, plus 8 * 0.2 * 2.5 = 28, plus 1.6 = 29.6, plus 88 *
                // 0.01 = 30.48.
                estimatedTime = numberReadWells * t;
                estimatedTime *= 2;
                estimatedTime += bothPmtReads * t;
                estimatedTime += numberReadWells * mt * 2.5;
                estimatedTime += bothPmtReads * mt;
                estimatedTime += ((plateWells - numberReadWells) * NotMoveTime);
            }
            if (settings.AutomixSettings.ShakeBeforeKineticReads)
            {
                estimatedTime += settings.AutomixSettings.MixDuration;
            }
            estimatedTime += FirmwareOverhead; //Overhead.

            // In this model, baseline reads for injections are always scaled by 2.5.
            readOush = 2.5;
            if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic || settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
            {
                var injection = settings.InjectionSettings;
                var pSettings = injection.PInjectorSettings;
                var mSettings = injection.MInjectorSettings;

                double injectionOverhead = 0.0;
                if (pSettings.DoInjection && injection.PInjectorMap.SelectedRowColumns.Count > 0)
                {
                    var vol = pSettings.InjectorVolume;
                    var speed = pSettings.InjectionSpeed;
                    var injTime = speed > 0 ? vol / speed : 0.0;
                    injectionOverhead += numberPInjWells * (injTime + pSettings.InjectionDelay);
                    injectionOverhead += readOush * numberPInjWells * t * pSettings.NumberBaselineReads;
                }
                if (mSettings.DoInjection && injection.MInjectorMap.SelectedRowColumns.Count > 0)
                {
                    var vol = mSettings.InjectorVolume;
                    var speed = mSettings.InjectionSpeed;
                    var injTime = speed > 0 ? vol / speed : 0.0;
                    var injectionDelay = settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic ? 0.0 : mSettings.InjectionDelay;
                    var addReadTime = settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic ? 0.02 : 0.0; // Add read time for fast kinetic baseline measurement
                    injectionOverhead += numberMInjWells * (injTime + injectionDelay);
                    injectionOverhead += readOush * numberMInjWells * (t + addReadTime) * mSettings.NumberBaselineReads;
                }

                if (settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
                {
                    estimatedTime += injectionOverhead; //Injection is dealt with diferently in fast kinetic mode.
                }
                else if (settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
                {
                    KineticOverhead = injectionOverhead;//Injection is dealt with diferently in single and dual reads.
                }
            }

            return estimatedTime;
        }


        #endregion private region
    }
}
