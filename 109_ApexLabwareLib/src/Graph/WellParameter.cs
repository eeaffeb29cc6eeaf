using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;

namespace Apex.LabwareLib.Graph
{
    #region Enums

    /// <summary>
    /// Graph mode used to visualize the well based layout plate data
    /// </summary>
    public enum GraphModes { grNone, gr2DPoint, gr2DBar, gr2DLine, gr2DArea, gr3DPoint, gr3DBar, gr3DLine, gr3DLineLine, gr3DLineArea, gr3DArea, gr3DScatter }
    /// <summary>
    /// Data to be displayed based on Read information.
    /// </summary>
    public enum DisplayData { None, Dilution, RawPlatedata, RawWelldata, ResultPlatedata,RawImages }
    /// <summary>
    /// ScaleType to visualize wells
    /// </summary>
    public enum ScaleType
    {
        /// <summary>
        /// Default value (Note: Normal in our context is Rainbow and not normal linear scale)
        /// </summary>
        Normal	 //Rainbow colors for value bars inside well (Default=Normal)
	    // *****Set the Display Options for Value Bars			
	    , Alpha	    // Alpha channel copied from the ValueBars and overriden with BorderColor/Color
	    , Fill	    // Fill the well interior with Value bar colors	scale up/down	
	    , FillAlpha    //FillAlpha Fill the well interior with Value bar colors	scale up/down
		
	    // *****Set the Colors of the Value Bars inside the well
	    // (use this to override default colors from ValueScale,
	    //  first two indexes are Topcolor and Botcolor for non-normal scales!!!
	    //  NB: Normal (default) scale does not use valueBar colors)
	    , AlphaColor	// Apply our specified colors to the alpha-channel of the wells
	    , Background	// Paint the wells with the colors we specify (WellBackColor)
	    , BackgroundAlpha	// Paint the well background with value-specific color-intensities like in a value scale
	    // *****Show the value of each well as a filled pie (360 degree = 100% of the value scale)
	    , PieAlpha  // Paint the alpha of this flesh percentage-filled pie (colors = valueScale colors)	
	    // *****EXPERIMENTAL OPTIONS TO PAINT EACH BAR INTO IT'S OWN WELL AREA ********
	    , FillMiddleBar
	    , FillMiddleBarAlpha
	    , FillLeftBar
	    , FillLeftBarAlpha
	    , FillRightBar
	    , FillRightBarAlpha
	    , FillTopBar
	    , FillTopBarAlpha
	    , FillHorizontalBar
	    , FillHorizontalBarAlpha	// (left-right half-wells)

	    // *****Start borderline value paint option
	    // Paint general rainbow border (one color for all wells)
	    // (The value bar colors are used to paint each well individually
	    // if specific colors are not given)
	    // First of all, set the ValueBarDisplayStyle to ValueScale.Edge or
	    // ValueScale.EdgeAlpha
	    // The direction gradient puts hights values on the top and
	    // touches all 4 edges
	    , Edge
	    , EdgeAlpha	// Alpha variant of the Edge option (lesser value = more transparent)
    }

    #endregion

    /// <summary>
    /// Well, data and cycle ranges used to build a graph of the plate data
    /// </summary>
    public class WellParameter
    {
        /// <summary>
        /// Chart type for this selection; grNone unless a constructor or the setter picks another
        /// mode.
        /// </summary>
        private GraphModes _mode;
        private int _methodNr;
        /// <summary>
        /// Well, data and cycle ranges are created up front so the properties never return null
        /// unless a caller assigns null.
        /// </summary>
        private XYPosition _well = new XYPosition();
        private XYPosition _data = new XYPosition();
        private CycleInfo _cycle = new CycleInfo();
        /// <summary>
        /// The default unit is OD.
        /// </summary>
        private ResultTypes _valueUnits = ResultTypes.OD;

        /// <summary>
        /// Defaults to a single-well, single-cycle, single-data-point selection at position 1,1
        /// with no graph mode.
        /// </summary>
        public WellParameter()
            : this(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, GraphModes.grNone)
        {
        }

        /// <summary>
        /// Well and cycle range only; the data range defaults to 1,1 to 1,1 and the mode to grNone.
        /// </summary>
        public WellParameter(int startX, int startY, int endX, int endY, int startCycle, int endCycle)
            : this(startX, startY, endX, endY, startCycle, endCycle, 1, 1, 1, 1, GraphModes.grNone)
        {
        }

        public WellParameter(int startX, int startY, int endX, int endY, int startCycle, int endCycle, GraphModes mode)
            : this(startX, startY, endX, endY, startCycle, endCycle, 1, 1, 1, 1, mode)
        {
        }

        /// <summary>
        /// Full well, cycle and data ranges with grNone as the mode.
        /// </summary>
        public WellParameter(int startX, int startY, int endX, int endY, int startCycle, int endCycle, int startDataX, int startDataY, int endDataX, int endDataY)
            : this(startX, startY, endX, endY, startCycle, endCycle, startDataX, startDataY, endDataX, endDataY, GraphModes.grNone)
        {
        }

        /// <summary>
        /// All other constructors chain here. Values are stored as given: start is not checked
        /// against end, and zero or negative positions are not rejected.
        /// </summary>
        public WellParameter(int startX, int startY, int endX, int endY, int startCycle, int endCycle, int startDataX, int startDataY, int endDataX, int endDataY, GraphModes mode)
        {
            _well.Start_X = startX;
            _well.Start_Y = startY;
            _well.End_X = endX;
            _well.End_Y = endY;

            _data.Start_X = startDataX;
            _data.Start_Y = startDataY;
            _data.End_X = endDataX;
            _data.End_Y = endDataY;

            _cycle.Start = startCycle;
            _cycle.End = endCycle;

            _mode = mode;
            // MethodNr starts at 0 whatever the constructor arguments are; only the setter changes
            // it.
            _methodNr = 0;
        }

        public ResultTypes ValueUnits
        {
            get { return _valueUnits; }
            set { _valueUnits = value; }
        }

        public GraphModes GraphMode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// The setter replaces the range object, so instances shared with other callers stop
        /// tracking this one.
        /// </summary>
        public XYPosition Well
        {
            get { return _well; }
            set { _well = value; }
        }

        public XYPosition Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public CycleInfo Cycle
        {
            get { return _cycle; }
            set { _cycle = value; }
        }

        /// <summary>
        /// Set only through this property; no constructor takes it.
        /// </summary>
        public int MethodNr
        {
            get { return _methodNr; }
            set { _methodNr = value; }
        }
    }
}
