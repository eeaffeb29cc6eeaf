/*
 * A list of raw-data loops that can be cloned one level deep or merged into a single loop whose
 * plates stack every loop's rows. CloneAllToOneLoop takes cycle count, plate size and well data
 * size from the first loop's containers and assumes every loop matches them.
 */
using System;
using System.Collections.Generic;
using Apex.Extensibility.Data;

namespace Apex.Extensibility.Data
{
    public class RawDataLoops : List<RawDataLoop>
    {
        public RawDataLoops() : base()
        {
        }

        /// <summary>
        /// Each placeholder loop has null RawData until it is assigned.
        /// </summary>
        public RawDataLoops(int count)
            : base()
        {
            for (int i = 0; i < count; i++)
            {
                Add(new RawDataLoop());
            }
        }

        public RawDataLoops(RawDataLoop loops) : base()
        {
            Add(loops);
        }

        public RawDataLoops(RawDataLoop[] loops) : base()
        {
            AddRange(loops);
        }

        /// <summary>
        /// A null source gives an empty list instead of throwing.
        /// </summary>
        public RawDataLoops(RawDataLoops loops) : base()
        {
            if (loops == null)
                return;
            AddRange(loops.ToArray());
        }

        /// <summary>
        /// Each placeholder made by the count constructor is replaced by that loop's Clone, so the
        /// copies get new container arrays that still share their containers with the originals.
        /// </summary>
        public RawDataLoops Clone()
        {
            RawDataLoops loop = new RawDataLoops(this.Count);
            for (int i = 0; i < this.Count; i++)
                loop[i] = this[i].Clone();
            return loop;
        }

        /// <summary>
        /// Needs at least one loop. Loop l's plate row r lands at row r + l * checkRows in the
        /// merged plate; with three loops of 8-row plates the result has 24 rows, and loop 2's row
        /// 5 becomes row 21.
        /// </summary>
        public RawDataLoops CloneAllToOneLoop()
        {
            RawDataLoops lps = new RawDataLoops(1);
            lps[0].RawData = new RawDataContainer[this[0].RawData.Length];
            for (int p = 0; p < this[0].RawData.Length; p++)
            {
                // Container slots that are null or have no cycle data stay null in the merged
                // loop.
                if ((this[0].RawData[p] != null) && (this[0].RawData[p].CycleDataArray != null))
                {
                    int checkRows = this[0].RawData[p].CycleDataArray[0].Rows;
                    lps[0].RawData[p] = new RawDataContainer(this[0].RawData[p].Cycles,
                        this[0].RawData[p].CycleDataArray[0].Rows * this.Count,
                        this[0].RawData[p].CycleDataArray[0].Columns,
                        this[0].RawData[p].CycleDataArray[0].WellArray[0, 0].Rows,
                        this[0].RawData[p].CycleDataArray[0].WellArray[0, 0].Columns,
                        this[0].RawData[p].IsDataReduction,
                        this[0].RawData[p].MeasType,
                        this[0].RawData[p].MeasTechnic,
                        1);
                    for (int l = 0; l < this.Count; l++)
                    {
                        for (int c = 0; c < this[0].RawData[p].Cycles; c++)
                        {
                            for (int r = 0; r < this[0].RawData[p].CycleDataArray[c].Rows; r++)
                            {
                                for (int co = 0; co < this[0].RawData[p].CycleDataArray[c].Columns; co++)
                                {
                                    // WellIsUsed uses the same stacked row index as the well data,
                                    // so each loop keeps its own flags.
                                    lps[0].RawData[p].WellIsUsed[r + l * checkRows, co] = this[l].RawData[p].WellIsUsed[r, co];
                                    for (int r2 = 0; r2 < this[0].RawData[p].CycleDataArray[c].WellArray[r, co].Rows; r2++)
                                    {
                                        for (int c2 = 0; c2 < this[0].RawData[p].CycleDataArray[c].WellArray[r, co].Columns; c2++)
                                        {
                                            // Both the value and the status of each data point are
                                            // copied, so PlateData.Mean's OK filter picks the same
                                            // points in the merged plate.
                                            lps[0].RawData[p].CycleDataArray[c].WellArray[r + l * checkRows, co].put(r2, c2,
                                                this[l].RawData[p].CycleDataArray[c].WellArray[r, co].get(r2, c2));
                                            lps[0].RawData[p].CycleDataArray[c].WellArray[r + l * checkRows, co].putStatus(r2, c2,
                                                this[l].RawData[p].CycleDataArray[c].WellArray[r, co].getStatus(r2, c2));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return lps;
        }
    }
}
