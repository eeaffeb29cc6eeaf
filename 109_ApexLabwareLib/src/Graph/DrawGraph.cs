using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;

namespace Apex.LabwareLib.Graph
{
    /// <summary>
    /// Picks the graph window class from the graph mode and forwards drawing, showing and disposal
    /// to it.
    /// </summary>
    public class DrawGraph
    {

         protected GraphBase graphBase;

        private RawDataContainer _rawData;
        private WellParameter _wellpar;
        private GraphUtils gu;



        public DrawGraph()
            : base()
        {
        }

        #region public

        /// <summary>
        /// graphBase is only assigned by DrawGraphic, so this and Dispose need a prior draw call.
        /// </summary>
        public void ShowDialog()
        {
            graphBase.ShowDialog();
        }

        /// <summary>
        /// Draws Graph for Optimizing Protocol and returns GraphForm.
        /// </summary>
        /// <param name="wellparameter"></param>
        /// <param name="Rawdata"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public object DrawOptimizingGraph(WellParameter wellparameter, RawDataContainer Rawdata, IProtocol p)
        {
            // Forces the scientific area graph regardless of scan type, so GetGraphMode is
            // skipped.
            wellparameter.GraphMode = GraphModes.gr2DArea;
            return DrawGraphic(wellparameter, Rawdata, p, true);
        }

        /// <summary>
        /// Draws Graph for AutoAnalysis and returns true for success.
        /// </summary>
        /// <param name="wellparameter"></param>
        /// <param name="Rawdata"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool DrawAutoGraph(WellParameter wellparameter, RawDataContainer Rawdata, IProtocol p)
        {
            Trace.Write("Drawing Auto Well");
            // The cast assumes DrawGraphic returned the bool from DrawAutoGraphic, which holds
            // because returnGraph is false.
            return (bool)DrawGraphic(wellparameter, Rawdata, p, false);
        }

        /// <summary>
        /// Method for disposing.
        /// </summary>
        public void Dispose()
        {
            graphBase.Dispose();
        }

        public object DrawGraphic(WellParameter wellparameter, RawDataContainer Rawdata, IProtocol p, Boolean returnGraph)
        {

            this.gu = new GraphUtils(Rawdata, wellparameter);

            this._wellpar = wellparameter;
            this._rawData = Rawdata;

            // Overwrites the data range in the caller's WellParameter to span the full first-well
            // data grid.
            _wellpar.Data.Start_X = 0;
            _wellpar.Data.Start_Y = 0;
            _wellpar.Data.End_X = gu.WellXDataValues;
            _wellpar.Data.End_Y = gu.WellYDataValues;

            // Zero means no mode was requested, so one is derived from the raw data.
            if (_wellpar.GraphMode == 0) _wellpar.GraphMode = GetGraphMode();
            Trace.WriteLine("Selected GraphMode: " + _wellpar.GraphMode.ToString());
            // A mode not listed here leaves graphBase unchanged, null on a first call, and the
            // next line then throws.
            switch (_wellpar.GraphMode)
            {
                case GraphModes.gr2DBar:
                case GraphModes.gr2DLine:
                    graphBase = new GraphSimple(Rawdata, wellparameter);
                    break;
                case GraphModes.gr2DArea:
                    graphBase = new GraphScientific(Rawdata, wellparameter);
                    break;
                case GraphModes.gr3DBar:
                case GraphModes.gr3DLine:
                case GraphModes.gr3DLineLine:
                case GraphModes.gr3DLineArea:
                case GraphModes.gr3DArea:
                case GraphModes.gr3DScatter:
                    graphBase = new Graph3D(Rawdata, wellparameter);
                    break;
            }

            graphBase.Protocol = p;

            if (returnGraph) return graphBase.DrawOptimizingGraphic(_wellpar);
            else return graphBase.DrawAutoGraphic(_wellpar);

        }

        #endregion

        #region private


        /// <summary>
        /// Row i encodes scan type plus well selection, column j is 1 for kinetic data. E.g. linear
        /// scan over several columns of one row: i = 4 + 2 = 6, non-kinetic gives gr3DLine.
        /// </summary>
        private GraphModes GetGraphMode()
        {
            int j = 0;
            int i = 0;

            GraphModes[,] GraphModeMatrix = 
            { 
                { GraphModes.gr2DBar, GraphModes.gr2DLine },       //Single Point  Kinetic False
                { GraphModes.gr3DBar, GraphModes.gr3DLine },       //Single Point Kinetic yes
                { GraphModes.gr3DBar, GraphModes.gr3DLine },       //Single Wavelength Single cut Point kinetic False
                { GraphModes.gr3DBar, GraphModes.gr3DLine },       //Single Wavelength Spectral Scan False
                { GraphModes.gr2DLine, GraphModes.gr3DLine},       //Single Wavelength Single Cut Kinetic True
                { GraphModes.gr3DLine, GraphModes.gr3DLineLine },  //Multi Wavelength Single Point Kinetic False
                { GraphModes.gr3DLine, GraphModes.gr3DLineLine },  //Multi Wavelength Single Cut Point Kinetic False
                { GraphModes.gr3DLine, GraphModes.gr3DLineLine },  //Multi Wavelength Scan Point Kinetic False
                { GraphModes.gr3DArea, GraphModes.gr3DArea },      //Multi Wavelength Kinetic Whole Plate False
                { GraphModes.gr3DLineArea, GraphModes.gr3DLineArea },    //Multi Wavelength Kinetic Single Cut Point False
                { GraphModes.gr3DLineArea, GraphModes.gr3DLineArea },    //Multi Wavelength Kinetic Single Point Point False
                { GraphModes.gr3DLineArea, GraphModes.gr3DLineArea }     //Multi Wavelength Kinetic Multi Point True
            };

            Trace.WriteLine(
                            String.Format("RawData: dx:{0} dy:{1} IsS:{5} IsA:{2} IsL:{3} IsK:{4} IsWL:{6}",
                                            gu.WellXDataValues, gu.WellYDataValues,
                                            gu.IsAreaScan, gu.IsLinearScan, gu.IsKinetic, gu.IsSinglePoint, gu.IsWavelengthScan));

            // Later assignments win: wavelength scan overrides area, and area overrides linear.
            if (gu.IsLinearScan) i = 4;
            if (gu.IsAreaScan) i = 8;

            if (gu.IsKinetic) j = 1;

            if (gu.IsWavelengthScan) i = 4;

            // Offsets only apply within a scan block; a single well adds 0. An area scan with a
            // multi-row, multi-column selection gives i = 11, the last row.
            if (gu.SelectionType == ProcModes.W2L1C0R1) i += 2;
            if (gu.SelectionType == ProcModes.W2L1C1R0) i += 1;
            if (gu.SelectionType == ProcModes.W2L1C0R0) i += 3;

            return GraphModeMatrix[i, j];
        }

        #endregion   

        #region public property

        public FormStartPosition StartPosition
        {
            set { graphBase.StartPosition = value; }
        }

        #endregion
    }
}
