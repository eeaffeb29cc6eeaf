/*
 * Describes one instrument-level preparation step as a method. The constructor picks the parameter
 * list, display name and image for the given type, and allows plate formats P12, P24 and P48 and
 * modes Well, Plate and Scan. PrepMethodController reads the parameters by index and sets
 * PlateFormat and ProcessMode from the layout; both setters throw ArgumentException for values
 * outside the allowed sets. GetController asks the instrument for the matching controller.
 */
using Apex.Device.Communication;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using System;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Preparation are instrument (device) methods that are not sample specific.
    /// </summary>
    public class PreparationMethodBase : MethodBase, IPrepareMethod
    {
        /// <summary>
        /// Fixed at construction; controllers branch on it through PrepType.
        /// </summary>
        protected PreparationTypes _prepType;
        #region constructors

        /// <summary>
        /// Creates one of the predefined preparation methods.
        /// </summary>
        /// <param name="type">The preparation method you want.</param>
        //------------------------------------------------------------------------------------
        public PreparationMethodBase(PreparationTypes type, InstrumentBase instr)
            : base(instr)
        {
            _prepType = type;
            // Parameter order is relied on by PrepMethodController, which reads by index: Wait
            // uses [0] as the countdown, Temper uses [0] as the setpoint and [1] as the wait flag,
            // and Pause uses [0] as the notes text.
            switch (type)
            {
                case PreparationTypes.Wait:
                    _params = new MethodParameter[]{new MethodParameter("WaitTime", Nordanix.ResourceReader.Resources.Text.GetText("MethodWaitTime"), 5f, 0, 3600, .1)};
                    Name = Nordanix.ResourceReader.Resources.Text.GetText("Wait");
                    _imageName = "WaitImage";
                    break;
                case PreparationTypes.Temper:
                    _params = new MethodParameter[]{
                        new MethodParameter("SetTemp", Nordanix.ResourceReader.Resources.Text.GetText("MethodSetTemperature"), 37, 0, 45, 1),
                        new MethodParameter("Wait2Reach", Nordanix.ResourceReader.Resources.Text.GetText("MethodWait2ReachTemperature"), false, new object[]{false, true})};
                    Name = Nordanix.ResourceReader.Resources.Text.GetText("SetTemperature");
                    _imageName = "TemperizeImage";
                    break;
                case PreparationTypes.Eject:
                    _params = new MethodParameter[0];
                    Name = Nordanix.ResourceReader.Resources.Text.GetText("Eject");
                    _imageName = "InstrumentEjectImage";
                    break;
                case PreparationTypes.Load:
                    _params = new MethodParameter[0];
                    Name = Nordanix.ResourceReader.Resources.Text.GetText("Load");
                    _imageName = "InstrumentLoadImage";
                    break;
                case PreparationTypes.Pause:
                    _params = new MethodParameter[]{new MethodParameter("PauseNotes", Nordanix.ResourceReader.Resources.Text.GetText("MethodPauseNotes"), "", new object[0])};
                    Name = Nordanix.ResourceReader.Resources.Text.GetText("Pause");
                    _imageName = "PauseImage";
                    break;
                // Shake sets only its image here; this switch assigns it no parameters and no
                // name.
                case PreparationTypes.Shake:
                    _imageName = "ShakeImage";
                    break;
            }
            // Both allowed sets are bit flags, tested by the PlateFormat and ProcessMode setters.
            _AllFormats = PlateFormats.P12 | PlateFormats.P24 | PlateFormats.P48;
            _allmodes = ProcModes.Well | ProcModes.Plate | ProcModes.Scan;
        }
        #endregion

        #region IPrepareMethod Members

        public PreparationTypes PrepType
        {
            get { return _prepType; }
        }
        #endregion

        #region IMethod Members

        public virtual IMethodController GetController(IInstrument instr, ILayout lt)
        {
            // The instrument chooses the controller. The cast throws InvalidCastException if the
            // returned object is not a PrepMethodController.
            return (PrepMethodController)instr.GetMethodController(this, lt);
        }

        //---------------------------------------------------------------
        public PlateFormats AllFormats
        {
            get
            {
                return _AllFormats;
            }
        }

        //---------------------------------------------------------------
        public virtual PlateFormats PlateFormat
        {
            get
            {
                return _CurrentFormat;
            }
            set
            {
                // Any overlap with the allowed flags is enough. P24 passes and None always throws,
                // while a combination such as P12 | P48 also passes because it shares bits.
                if ((_AllFormats & value) != PlateFormats.None)
                {
                    _CurrentFormat = value;
                    return;
                }
                throw new System.ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("PreparationMethod_UnsupportedPlateformat"));
            }
        }

        //---------------------------------------------------------------
        public virtual ProcModes ProcessMode
        {
            get
            {
                return _mode;
            }
            set
            {
                // Uses the same overlap test for modes. PrepMethodController swallows this
                // exception, so an unsupported measurement direction leaves the previous mode in
                // place.
                if ((this._allmodes & value) != ProcModes.None)
                {
                    _mode = value;
                    return;
                }
                throw new System.ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("PreparationMethod_UnsupportedProcessingMode"));
            }
        }

        //---------------------------------------------------------------
        public ProcModes AllModes
        {
            get
            {
                return _allmodes;
            }
        }

        //---------------------------------------------------------------
        public MethodParameter[] Parameters
        {
            get
            {
                return _params;
            }
        }

        public bool IsComplete
        {
            get
            {
                return false;
            }
            set
            {
                
            }
        }

        public System.DateTime DateCreated
        {
            get
            {
                return new System.DateTime();
            }
            set
            {
                
            }
        }

        public int UserCreated
        {
            get
            {
                return 0;
            }
            set
            {
                
            }
        }

        public int UserEdited
        {
            get
            {
                return 0;
            }
            set
            {
                
            }
        }

        public System.DateTime DateEdited
        {
            get
            {
                return new System.DateTime();
            }
            set
            {
                
            }
        }

        public bool IsSaved
        {
            get
            {
                return false;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Stays "NoImage" only when the constructor's switch matches no case.
        /// </summary>
        private string _imageName = "NoImage";
        public virtual string ImageName
        {
            get { return _imageName; }
        }

        public bool Modified
        {
            get
            {
                return false;
            }
        }

        public void Print()
        {
            
        }

        public void Edit()
        {
            
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public void Delete()
        {
            
        }

        public object Parent
        {
            get
            {
                return null;
            }
        }

        public void Save()
        {
            
        }

        // A preparation step measures nothing, so it has no technique, type or value names.
        public MeasureTech MeasTech => MeasureTech.Undefined;
        public MeasureTypes MeasType => 0;
        public string[] NamesForValues => new string[0];

        #endregion
    }
}
