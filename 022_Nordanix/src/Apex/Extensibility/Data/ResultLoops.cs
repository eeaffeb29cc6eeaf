/*
 * A list of result loops that CloneAllToOneLoop merges into a single ResultLoop whose result data
 * stacks every loop's rows one below the other.
 */
using System;
using System.Collections.Generic;

namespace Apex.Extensibility.Data
{
    public class ResultLoops : List<ResultLoop>
    {
        public ResultLoops() : base()
        {
        }

        public ResultLoops(int count)
            : base()
        {
            for (int i = 0; i < count; i++)
            {
                Add(new ResultLoop());
            }
        }

        public ResultLoops(ResultLoop loop)
            : base()
        {
            Add(loop);
        }

        public ResultLoops(ResultLoop[] loops)
            : base()
        {
            AddRange(loops);
        }

        /// <summary>
        /// Layer names, step names and unit names come from the first loop only; later loops'
        /// layers are looked up by name, so each one must exist in the first loop. Cells are
        /// indexed from 1, and loop l's row r goes to row r + l * checkRowsInL0, so with two loops
        /// of 8 rows, loop 1's row 1 becomes row 9.
        /// </summary>
        public ResultLoop CloneAllToOneLoop()
        {
            int checkRowsInL0 = base[0].ResultData.Rows;
            ResultLoop nori = new ResultLoop();
            nori.ResultData = new ResultData(checkRowsInL0 * this.Count, base[0].ResultData.Columns, 0);
            for (int l = 0; l < this.Count; l++)
            {
                foreach (ResultLayer L in base[l].ResultData.Layers)
                {
                    if (l == 0)
                    {
                        nori.ResultData.AddLayer(L.Name);
                        nori.ResultData[L.Name].StepName = L.StepName;
                        nori.ResultData[L.Name].UnitName = L.UnitName;
                    }
                    for (int r = 1; r <= L.Rows; r++)
                    {
                        for (int c = 1; c <= L.Columns; c++)
                        {
                            // Status, value and text are copied per cell, and the merged loop
                            // keeps the default plate ID.
                            nori.ResultData[L.Name][r + l * checkRowsInL0, c].Status = L[r, c].Status;
                            nori.ResultData[L.Name][r + l * checkRowsInL0, c].Value = L[r, c].Value;
                            nori.ResultData[L.Name][r + l * checkRowsInL0, c].Text = L[r, c].Text;
                        }
                    }
                }
            }
            return nori;
        }
    }
}
