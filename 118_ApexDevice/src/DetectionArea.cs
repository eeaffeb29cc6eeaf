/*
 * Holds the editable parameters of a rectangular scan area as MethodParameter objects: point
 * counts X and Y, step sizes XRes and YRes, and center positions. Subclasses supply the resolution
 * step and the two recalculation hooks. A change to X, Y, XRes or YRes runs RecalculateBounds and
 * then raises AreaChanged. Labware changes arrive through OnLabwareChanged and new point maximums
 * through MaximumXPoints and MaximumYPoints; both run RecalculateParams before RecalculateBounds,
 * so the bounds are computed after the resolution ranges have been refreshed.
 */
using System;
using Apex.Device.Methods;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using static Nordanix.ResourceReader.Resources;
using Nordanix.Utilities;
using Apex.LabwareLib;

namespace Apex.Device
{
    /// <summary>
    /// Summary description for DetectionArea.
    /// </summary>
    public abstract class DetectionArea : IDetectionArea, ILabwareConsumer
    {
        protected MethodParameter _xCenter;
        protected MethodParameter _yCenter;
        protected MethodParameter _x;
        protected MethodParameter _y;
        protected MethodParameter _xRes;
        protected MethodParameter _yRes;
        protected ILabware _lbw;
        protected IDetectMethod _parent;

        /// <summary>
        /// When false, subclasses clamp the X and Y point limits to the smaller of the two, so the
        /// area stays square in points.
        /// </summary>
        protected bool _allowAsymSelection;

        #region basic methods
        /// <summary>
        /// Step of measurement in resolution parameters
        /// </summary>
        public abstract double ResStep { get; }

        /// <summary>
        /// Recalculate Area available (Maximum z_points, maximums, minimums)
        /// </summary>
        protected abstract void RecalculateBounds();

        /// <summary>
        /// Recalc selectable parameters for area
        /// </summary>
        protected abstract void RecalculateParams();

        #endregion
        #region Constructors
        /// <summary>
        /// Chains to a 1 by 1 area with no parent method; X and Y both start at 1.
        /// </summary>
        public DetectionArea()
            : this(1, 1, null)
        {
        }

        public DetectionArea(int xMax, int yMax, IDetectMethod parent)
            : this(1, xMax, 1, 1, yMax, 1, parent)
        {
        }

        /// <summary>
        /// Fallback point limit; the seven-argument constructor replaces it with the
        /// ScanPointsXMaximum and ScanPointsYMaximum settings, passing 200 as the default.
        /// </summary>
        protected int _maxPointsX = 30;
        protected int _maxPointsY = 30;
        /// <summary>
        /// ResStep is read here, during base construction, so an override must return its value
        /// without relying on fields that a derived constructor sets. XRes and YRes start at one
        /// step and may grow to xMax or yMax steps; with a step of 0.05625 and xMax 10, the XRes
        /// range is 0.05625 to 0.5625.
        /// </summary>
        public DetectionArea(int xMin, int xMax, int x, int yMin, int yMax, int y, IDetectMethod parent)
        {
            _x = new MethodParameter("X", Text.GetText("MethodAreaX"), x, xMin, xMax, 1.0, new ParameterChangedEventHandler(Param_OnChange));

            _y = new MethodParameter("Y", Text.GetText("MethodAreaY"), y, yMin, yMax, 1.0, new ParameterChangedEventHandler(Param_OnChange));

            _xRes = new MethodParameter("XRes", Text.GetText("MethodAreaXRes"), ResStep, ResStep, ResStep * xMax, ResStep, new ParameterChangedEventHandler(Param_OnChange));

            _yRes = new MethodParameter("YRes", Text.GetText("MethodAreaYRes"), ResStep, ResStep, ResStep * yMax, ResStep, new ParameterChangedEventHandler(Param_OnChange));

            _parent = parent;
            _maxPointsX = Int32.Parse(AppSetting.All.Instrument["ScanPointsXMaximum", 200].ToString());
            _maxPointsY = Int32.Parse(AppSetting.All.Instrument["ScanPointsYMaximum", 200].ToString());
            // Each settings value is turned into text and parsed, so a value that is not a valid
            // integer or boolean throws here.
            _allowAsymSelection = Boolean.Parse(AppSetting.All.Instrument["ScanPointsAsymAllowed", true].ToString());

            // The centers are given no change handler, so editing them neither recalculates bounds
            // nor raises AreaChanged.
            _xCenter = new MethodParameter("XCenter", Text.GetText("MethodAreaXCenter"), (float)63.5, 1, 126, ResStep);
            _yCenter = new MethodParameter("YCenter", Text.GetText("MethodAreaYCenter"), (float)42.5, 1, 84, ResStep);
        }

        /// <summary>
        /// Only X and Y are assigned; resolution, centers and parent stay null and the point limits
        /// keep their fallback of 30, so ToString, which reads _yRes, needs those fields set first.
        /// </summary>
        public DetectionArea(MethodParameter x, MethodParameter y)
        {
            _x = x;
            _y = y;
        }
        #endregion
        #region Public properties
        public MethodParameter XCenter
        {
            get { return _xCenter; }
        }

        public MethodParameter YCenter
        {
            get { return _yCenter; }
        }

        public MethodParameter X
        {
            get { return _x; }
        }


        public MethodParameter Y
        {
            get { return _y; }
        }


        public MethodParameter XRes
        {
            get
            {
                return _xRes;
            }
        }


        public MethodParameter YRes
        {
            get
            {
                return _yRes;
            }
        }

        public ILabware Labware
        {
            get { return _lbw; }
        }
        public event EventHandler AreaChanged;
        public IDetectMethod Parent
        {
            get { return _parent; }
        }

        public virtual ProcModes WellModeProcessing
        {
            get
            {
                return ProcModes.Average;
            }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Formats as X by Y with the Y resolution in brackets, for example "10x8[0.05625mm]"; XRes
        /// is not shown.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}x{1}[{2}mm]", _x.Value, _y.Value, _yRes.Value);
        }

        public int MaximumXPoints
        {

            get
            {
                return _maxPointsX;
            }
            set
            {
                // Recalculates only on a real change, and runs params before bounds so the bounds
                // use the refreshed step ranges.
                if (_maxPointsX != value)
                {
                    _maxPointsX = value;
                    RecalculateParams();
                    RecalculateBounds();
                }
            }
        }

        public int MaximumYPoints
        {

            get
            {
                return _maxPointsY;
            }
            set
            {
                if (_maxPointsY != value)
                {
                    _maxPointsY = value;
                    RecalculateParams();
                    RecalculateBounds();
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Called by X, Y, XRes and YRes on change; bounds are refreshed before listeners run, and
        /// the event is raised with null event args.
        /// </summary>
        protected void Param_OnChange()
        {
            RecalculateBounds();
            if (AreaChanged != null)
                AreaChanged(this, null);
        }

        #endregion

        #region ILabwareConsumer member

        public void OnLabwareChanged(ILabware lbw)
        {
            // A null labware keeps the previous one, but both recalculations still run, so the
            // call also works as a plain refresh.
            if (lbw != null)
                _lbw = lbw;
            RecalculateParams();
            RecalculateBounds();
        }

        #endregion

    }
}
