/*
 * Drives a measurement whose method injects fluid, on top of the tunable method controller. With
 * two or more injection sequences in well mode, each instrument response carries one value for one
 * well. The controller counts those events and maps each event number back to a well and a value
 * index. With fewer sequences it defers to the base class, only padding empty injection answers.
 * It also shifts kinetic cycle times by the injection delay, marks the used injectors dirty, and
 * adds injector time to the estimate for row and column modes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Nordanix.Utilities;
using Apex.Device.Communication;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Device.Methods
{
	internal class MethodControllerFluidInjection : MethodControllerTunable
	{
	  private IInjectorMaintenance mInjectorMaintenance;

        internal MethodControllerFluidInjection(DetectMethodBase method, ILayout lt, FluoroLmb instr, ICmdConnector connector)
			: base(method, lt, instr, connector)
		{
			// The cast in FluidInjection relies on this check, so every later use of it can
			// dereference the result.
			if (!(method is IFluidInjection))
			{throw new ArgumentException();}
			
            var injSupport = instr.FluoroConfig as IInjectorSupport;
            if (injSupport != null)
            { 
                // mInjectorMaintenance stays null when the configuration has no injector support,
                // and SpecialReadingSetup then skips dirty marking.
                mInjectorMaintenance = injSupport.GetInjectorMaintenance();  
            } 
		}

		protected IFluidInjection FluidInjection
		{
			get { return Method as IFluidInjection; }
		}

		public override int EventCount
		{
			get
			{
			    if( FluidInjection.SequencesInUse ==1) return base.EventCount;
			    if (Method.ProcessMode != ProcModes.Well) 
                {return base.EventCount;} // inject M-Measure/row-measure as usual
			    // One event per value of each used well, plus one. For example, 24 wells with 2
			    // values per well give 49 events.
			    return _plt.WellsUsed * TunableMethod.ValuesPerWell + 1;
			}
		}

        protected override void ParseResponse(string msg, out int cycS, out int cycE, out int rowS, out int rowE, out int colS, out int colE, out int xrange, out int yrange)
        {
            if (FluidInjection.SequencesInUse < 2)
            {
                base.ParseResponse(msg, out cycS, out cycE, out rowS, out rowE, out colS, out colE, out xrange, out yrange);
                return;
            }
            Trace.WriteLine("MethodControllerFluidInjection::ParseReponse() - Well Mode");
            
            
            var valuesPerChan = _mthd.ValuesPerWell;
            yrange = 1;
            Trace.WriteLine(String.Format("yPts={0}, xPts={1}", yrange, valuesPerChan));
            // Gives the value index within the well, from 1 to ValuesPerWell. With 2 values per
            // well, event 5 gives (4 % 2) + 1 = 1.
            int colPts = ((_curEventNr-1)%(_mthd.ValuesPerWell))+1; //x
            xrange = colPts;
            // Gives the well ordinal; a result of 0 stands for the last well. With 2 values per
            // well and 24 wells, event 5 maps to well 3, and event 48 gives (23 + 1) % 24 = 0,
            // that is well 24.
            var mod = ((_curEventNr - 1) / _mthd.ValuesPerWell + 1) % _plt.WellsUsed;
            int rowOrd = mod > 0 ? mod : _plt.WellsUsed; //y
            Trace.WriteLine(String.Format("ptRow={0}, ordr={1}", yrange, rowOrd));
            var colPt = _templWells[rowOrd-1].X;
            var rowPt = _templWells[rowOrd-1].Y;
            // In the economical layout the well ordinal itself becomes the column, in a single
            // row.
            if (UseEconomRDC)
            {
                colPt = rowOrd;
                rowPt = 1;
            }
            colS = colE = colPt;
            cycS = cycE = 1;
            rowS = rowE = rowPt;
            // Any failure while storing is only traced, so the out ranges are still reported for
            // this event.
            try
            {
                ParseResponseChunk(msg, colPt, rowPt, 1, colPts, 1);
            }
            catch (Exception e)
            {
                Trace.WriteLine("MethodControllerTunable::ParseResponseChunk() throws exception: " + e.Message);
            }
            Trace.WriteLine(String.Format("Received range:({0}-{1},{2}-{3},{4}-{5})[{6},{7}]",
                                          cycS, cycE, colS, colE, rowS, rowE, xrange, yrange));
        }

	    protected override void SetupQueue()
	    {
	        base.SetupQueue();

            double delayTime;
            var baselineTime = StaticMethodsForInjectCommand.GetBaslineAndDelayTime(_mthd, out delayTime);

            // Cycles before the baseline count run at plain multiples of the interval; later
            // cycles are pushed back by the injection delay. For example, with interval 10, 3
            // baseline reads and delay 2.5, the times are 0, 10, 20, then 32.5.
            for (int ptCycle = 0; ptCycle < NrOfKineticPoints; ptCycle++)
            {
                _rdc.CycleDataArray[ptCycle].CycleTime = ptCycle * (double)_mthd.Kinetic.Interval.Value + (ptCycle >= baselineTime?delayTime:0);
            }
        }
		/// <summary>
		/// Define point to start counting wells - for ReadAllWell command
		/// </summary>
		/// <returns></returns>
		protected override int SetSpecialReadArea()
		{
			// Returns a zero-based start offset: the first used column or row, or 0 in well mode.
			if (_mthd.ProcessMode == ProcModes.Column)
            {return _plt.MinCol - 1;}
			if (_mthd.ProcessMode == ProcModes.Row)
            {
	            return _plt.MinRow - 1;
            }
			return 0;
		}

        protected override void ParseResponseChunk(string msg, int x, int y, int z, int ptCol, int ptRow)
        {
            if (FluidInjection.SequencesInUse < 2)
            {
                // A short or empty injection answer is padded with one -115 per expected position,
                // so the base parser receives a value for each one: 1 in well mode, MaxCol in
                // column mode, MaxRow in row mode.
                if (_mthd.MeasTech == MeasureTech.Injecting && msg.Length < 2) //N - NULL terminated Answer
                {
                    var count = 1;
                    if (_mthd.ProcessMode == ProcModes.Column)
                    {
                        count = _plt.MaxCol;
                    }
                    if (_mthd.ProcessMode == ProcModes.Row)
                    {
                        count = _plt.MaxRow;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        msg += " -115"; 
                    }
                }
                base.ParseResponseChunk(msg, x, y, z, ptCol, ptRow);
                return;
            }
            // Wells that the plate does not measure are skipped without storing anything.
            if (!_plt.MeasureWell(y, x)) { return; }

            var msgParts = msg.Split(' ');
            double dblValue;
            // Only the second space-separated token is read as the value.
            WellStatus ws = InterpretSingleDataValue(msgParts[1], out dblValue); 
            try
            {
                StoreDataPoint(x, y, z, ptCol, ptRow, dblValue, ws);
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("UNEXPECTED :{0} while puting a value to raw data container",e.Message));
            }
        }
	    protected override void SpecialReadingSetup(Queue cmdQueue)
        {
            base.SpecialReadingSetup(cmdQueue);

            if (mInjectorMaintenance == null)
            {
                return;
            }

            // Each flag stays false unless sequence 1 or 2 uses that channel. If both sequences
            // use channel 1, only injector 1 is marked.
            var i1 = false;
            var i2 = false;
            CheckInjectorUsage(1, ref i1, ref i2);
            CheckInjectorUsage(2, ref i1, ref i2);
            mInjectorMaintenance.SetInjectorsDirty(i1, i2);
        }

        private void CheckInjectorUsage(int seqNumber, ref bool i1, ref bool i2)
        {
            switch (GetChannelUsedInSequence(seqNumber))
            {
                case 1:
                    i1 = true;
                    break;
                case 2:
                    i2 = true;
                    break;
            }
        }

        private int GetChannelUsedInSequence(int seqNumber)
        {
            var seqParams = FluidInjection.GetParametersForSequence(seqNumber);
            foreach (var seqParam in seqParams)
            {
                if (seqParam.Name.Equals(StaticMethodsForInjectCommand.ParamInjCh))
                {
                    // Returns the value of the InjectChannel parameter as an integer; a sequence
                    // without that parameter gives 0, which CheckInjectorUsage ignores.
                    return (int)seqParam;
                }
            }
            return 0;
        }

        /// <summary>
		/// Used for determination of the dimensions of resulting RawDataContainer
		/// </summary> 
		protected override void CreateRandomDataContainer()
		{
			if ( _mthd.MeasTech != MeasureTech.Injecting)
			{
				base.CreateRandomDataContainer();
				return;
			}
			// The same -115 value that ParseResponseChunk uses to pad empty injection answers.
			const double INJECT_BEFORE_DONE = -115;
			CreateDataContainer();
			// Only the first cycle is filled: every well is marked used, holding -115 with OK
			// status at time 0.
			for (int rowI = 0; rowI < _rdc.CycleDataArray[0].Rows; rowI++)
			{
				for (int colI = 0; colI < _rdc.CycleDataArray[0].Columns; colI++)
				{
					_rdc.WellIsUsed[rowI, colI] = true;
					_rdc.CycleDataArray[0].WellArray[rowI, colI].put(0, 0, INJECT_BEFORE_DONE);
                    _rdc.CycleDataArray[0].WellArray[rowI, colI].putStatus(0, 0, WellStatus.OK);
				}
			}
			_rdc.CycleDataArray[0].CycleTime = 0;
		}

        public override float EstimTime
        {
            get
            {
                // Injector time is added only in row and column modes; in well mode it is computed
                // for sequence 1 across all wells of the layout.
                return base.EstimTime + (_mthd.ProcessMode == ProcModes.Well? 0 :
										 StaticMethodsForInjectCommand.CalculateInjectorTime(FluidInjection, 1, Layout.WellCount));
            }
        }
	}
}
