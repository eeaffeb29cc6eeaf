/*
 * Collects the extra readings of a path check run and combines them into a concentration and a
 * path length for each well. Responses are counted through OnResponse, and the count chooses which
 * of three internal containers receives each stored point: the first path check wavelength, the
 * second, or the selected wavelength. CalculateValuesForCurrentEvent then copies the first point
 * of each reading into the caller's container and adds the two calculated values. The counter,
 * TotalEvents and the range properties let the owning controller tell which wavelength block an
 * event belongs to.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using Nordanix.ResourceReader;

namespace Apex.Device.Methods
{
    internal class PathCheckController
    {
        /// <summary>
        /// Count of responses so far, advanced only by OnResponse; it is 0 before the first
        /// response.
        /// </summary>
        private int realEventsSoFar;
        private RawDataContainer pathCheckRead1, pathCheckRead2, readAtSelectedWL;
        MethodController controllerBase;

        /// <summary>
        /// controllerBase must be assigned before the check, because Method reads through it. A
        /// method without IPathCheck, or with path check not selected, raises ArgumentException and
        /// no containers are built.
        /// </summary>
        internal PathCheckController(MethodController controllerBase)
        {
            this.controllerBase = controllerBase;
            if(!(Method is IPathCheck) || !IsPathCheckActive(Method as IPathCheck))
            {
                throw new ArgumentException(Resources.Text.GetText("PathCheckController_detectionmethosdoesnotsupportpathcheck"));
            }
            pathCheckRead1 = CreateStandardDataContainer();
            pathCheckRead2 = CreateStandardDataContainer();
            readAtSelectedWL = CreateStandardDataContainer();
        }

        IDetectMethod Method { get { return controllerBase.Method as IDetectMethod; } }

        ILayout Plate { get { return controllerBase.Layout; } }

        IPathCheck PathCheckMethod { get { return Method as IPathCheck; } }

        RawDataContainer CreateStandardDataContainer()
        {
            // The containers take the scan shape, with DetectionArea.Y point rows and
            // ValuesPerWell × X point columns per well.
            RawDataContainer rdc = new RawDataContainer((int)Method.Kinetic.NrCycles.Value, 
                                                    Plate.Rows, 
                                                    Plate.Cols, 
                                                    (int)Method.DetectionArea.Y, 
                                                    Method.ValuesPerWell * (int) Method.DetectionArea.X, 
                                                    false, 
                                                    Method.MeasType, 
                                                    Method.MeasTech, 
                                                    0);

            for(int row = Plate.MinRow; row <= Plate.MaxRow; row++)
            {
                for(int col = Plate.MinCol; col <= Plate.MaxCol; col++)
                {
                    if(Plate.MeasureWell(row, col))
                    {
                        // Plate coordinates are 1-based, while WellIsUsed is 0-based.
                        rdc.WellIsUsed[row - 1, col - 1] = true;
                    }
                }
            }
            
            return rdc;
        }

        internal void CalculateValuesForCurrentEvent(RunMethodEventArgs arg, RawDataContainer rdc)
        {
            if (controllerBase.IsSimulating) return;
            // Rows come from the event's range but columns span the whole plate, and only measured
            // wells are written.
            for (int r = arg.StartRow; r <= arg.EndRow; r++)
            {
                for (int c = Plate.MinCol; c <= Plate.MaxCol; c++)
                {

                    if (Plate.MeasureWell(r, c))
                    {
                        // Only point (0,0) of the first cycle of each reading is used. In the
                        // output well, all values go to cycle 1 and point row 1, at point column 1
                        // for the concentration, 2 for the path length, 3 for the selected
                        // wavelength read, and 4 and 5 for the two path check reads.
                        Trace.WriteLine(string.Format("405: {0}, 900: {1}, 998: {2}", readAtSelectedWL.CycleDataArray[0].WellArray[r - 1, c - 1].get(0, 0), pathCheckRead1.CycleDataArray[0].WellArray[r - 1, c - 1].get(0, 0), pathCheckRead2.CycleDataArray[0].WellArray[r - 1, c - 1].get(0, 0)));
                        //store raw data
                        StoreDataPointToContainer(rdc, c, r, 1, 4, 1, pathCheckRead1.CycleDataArray[0].WellArray[r - 1, c - 1].get(0, 0), pathCheckRead1.CycleDataArray[0].WellArray[r - 1, c - 1].getStatus(0, 0));
                        StoreDataPointToContainer(rdc, c, r, 1, 5, 1, pathCheckRead2.CycleDataArray[0].WellArray[r - 1, c - 1].get(0, 0), pathCheckRead2.CycleDataArray[0].WellArray[r - 1, c - 1].getStatus(0, 0));
                        StoreDataPointToContainer(rdc, c, r, 1, 3, 1, readAtSelectedWL.CycleDataArray[0].WellArray[r - 1, c - 1].get(0, 0), readAtSelectedWL.CycleDataArray[0].WellArray[r - 1, c - 1].getStatus(0, 0));
                        //calculate
                        double concentration, plength;
                        // Both results are stored even when the status is not OK, in which case
                        // they may be NaN.
                        WellStatus ws = CalculateValueWithPathCheck(c, r, out concentration, out plength);

                        StoreDataPointToContainer(rdc, c, r, 1, 1, 1, concentration, ws);
                        StoreDataPointToContainer(rdc, c, r, 1, 2, 1, plength, ws);
                    }
                }
            }
        }

        /// <summary>
        /// Reading statuses are checked in the order first, second, selected. The first status that
        /// is not OK is returned, with both outputs left as NaN.
        /// </summary>
        private WellStatus CalculateValueWithPathCheck(int x, int y, out double calcValue, out double plength)
        {   
            //((E_sample - E_background) * E_water) / (E_PathCheck@998nm - E_PathCheck@900nm)
            calcValue = double.NaN;
            plength = double.NaN;

            try
            {
                if (pathCheckRead1.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(0, 0) != WellStatus.OK)
                {
                    return pathCheckRead1.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(0, 0);
                }
                double read900 = pathCheckRead1.CycleDataArray[0].WellArray[y - 1, x - 1].get(0, 0);

                if (pathCheckRead2.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(0, 0) != WellStatus.OK)
                {
                    return pathCheckRead2.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(0, 0);
                }
                double read998 = pathCheckRead2.CycleDataArray[0].WellArray[y - 1, x - 1].get(0, 0);

                if (readAtSelectedWL.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(0, 0) != WellStatus.OK)
                {
                    return readAtSelectedWL.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(0, 0);
                }

                double read405 = readAtSelectedWL.CycleDataArray[0].WellArray[y - 1, x - 1].get(0, 0);
                Trace.WriteLine(string.Format("Using Constant: Water: {0}, Background: {1}", PathCheckMethod.PathCheckWaterConstant.ToString("0.0000"), ((IPathCheck)Method).PlateBackgroundConstant.ToString("0.0000")));
                // Example: with reads of 0.1 and 0.3, a selected read of 1.0, a background of 0.05
                // and a water constant of 0.18, the difference is 0.2, the value is (0.95 × 0.18)
                // / 0.2 = 0.855, and the path length is 0.2 / 0.18 ≈ 1.11.
                calcValue = ((read405 - ((IPathCheck)Method).PlateBackgroundConstant) * PathCheckMethod.PathCheckWaterConstant) / (read998 - read900);
                plength = (read998 - read900) / PathCheckMethod.PathCheckWaterConstant;
                // Equal path check reads make the divisor 0, which gives infinity or NaN and is
                // reported as Range; plength keeps its computed value.
                if (double.IsNaN(calcValue) || double.IsInfinity(calcValue))
                {
                    return WellStatus.Range;
                }
                return readAtSelectedWL.CycleDataArray[0].WellArray[y - 1, x - 1].getStatus(0, 0);
            }
            catch
            {
                // Any exception, such as an index outside the well arrays, also yields Range.
                return WellStatus.Range;
            }
        }

        internal void StoreDataPointToRightContainer(int x, int y, int z, int ptCol, int ptRow, double d, WellStatus s)
        {
            RawDataContainer rdc  = null;
            // Chooses the container by block number; any number other than 2 or 3 falls to the
            // first reading.
            switch(GetCurrentWL(realEventsSoFar))
            {
                case 1://first wave used
                default:
                    rdc = pathCheckRead1;
                    break;
                case 2://second wave used
                    rdc = pathCheckRead2;
                    break;
                case 3://At selected WL
                    rdc = readAtSelectedWL;
                    break;
            }
            StoreDataPointToContainer(rdc, x, y, z, ptCol, ptRow, d, s);
        }

        //Event -> WL
        private int GetCurrentWL(int currentEvent)
        {
            // With 8 responses per wavelength, counts 1–8 give 1, counts 9–16 give 2 and counts
            // 17–24 give 3. A count of 0 also gives 1, because integer division truncates toward
            // zero.
            return ((currentEvent - 1) / NrOfResponsesPerWL) + 1;
        }

        internal int NrOfResponsesPerWL
        {
            get
            {
                // Responses per wavelength block are the selected rows, the selected columns or
                // the used wells, depending on the mode.
                switch(Method.ProcessMode)
                {
                    case ProcModes.Row:
                    default:
                        return controllerBase.SelectedRows;
                    case ProcModes.Column:
                        return controllerBase.SelectedColumns;
                    case ProcModes.EndPoint:
                        return Plate.WellsUsed;
                }
            }
        }

        private void StoreDataPointToContainer(RawDataContainer rdc, int x, int y, int z, int ptCol, int ptRow, double d, WellStatus s)
        {
            Trace.WriteLine(string.Format("Adding:({0},{1},{2})[{4},{5}]={3}", z, x, y, d, ptCol, ptRow));
            // Indices are 1-based: z is the cycle, y the plate row and x the plate column.
            rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].put(ptRow - 1, ptCol - 1, d);
            rdc.CycleDataArray[z - 1].WellArray[y - 1, x - 1].putStatus(ptRow - 1, ptCol - 1, s);
        }

        internal void OnResponse()
        {
            // Must be called once per response so that the container choice moves through the
            // wavelength blocks.
            realEventsSoFar++;
        }

        /// <summary>
        /// With 2 path check wavelengths and 8 responses per block, TotalEvents is 25 and this
        /// becomes true when the count reaches 24.
        /// </summary>
        internal bool IsLastDataEvent { get { return realEventsSoFar  == TotalEvents - 1; } }

        internal bool IsCurrentEventInNewWLRange(int currentEvent)
        {
            // True only for the first event of the second block, such as event 9 with 8 responses
            // per block, and not for the starts of later blocks.
            return currentEvent == NrOfResponsesPerWL + 1;
        }

        /// <summary>
        /// True once the count passes all path check blocks, for example from 17 onward with 2
        /// wavelengths of 8 responses each.
        /// </summary>
        internal bool IsCurrentEventUserWLRange { get { return realEventsSoFar > PathCheckMethod.WLNeededForPathCheck.Length * NrOfResponsesPerWL; } }

        /// <summary>
        /// One block for each path check wavelength, one for the selected wavelength, and one more
        /// event.
        /// </summary>
        internal int TotalEvents { get { return (PathCheckMethod.WLNeededForPathCheck.Length + 1) * NrOfResponsesPerWL + 1; } }

        internal static bool IsPathCheckActive(IPathCheck pc)
        {
            return pc.IsPathCheckSelected;
        }

    }
}
