/*
 * Implements IDetectMethod as a placeholder method that holds a name, an owner, an instrument
 * type, a measurement technique and a parameter array. Nearly every capability flag, controller
 * and setting returns a fixed default, and most setters discard their value. Only two members do
 * real work. FilterCarriers derives a display string for the filter carrier or cartridge from the
 * parameter values. ToString renders the visible parameters as readable "name: value" lines and
 * calls FilterCarriers for the carrier entry. Both read the shared _param array, which callers
 * fill through Parameters.
 */
using System;
using System.Text;
using System.Resources;


using Nordanix.ResourceReader;
using Apex.Device.Cartridges;

// Measurement Device 
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;

using Apex.Extensibility;

namespace Apex.Device.Methods
{
    public class DummyMethod : IDetectMethod
    {
        /// <summary>
        /// instr is kept as the instrument type text that FilterCarriers and ToString search for
        /// "FluoroNG". parCount fixes the parameter count for the life of the object, because the
        /// array is never reallocated.
        /// </summary>
        public DummyMethod(object parent, string name, string instr, MeasureTech measTech, int parCount)
        {
            _parent = parent;
            _name = name;
            _instrType = instr;
            _measTech = measTech;
            // Only the array is allocated here; this class never assigns its entries. Callers set
            // them through Parameters, which hands out this same array instance. FilterCarriers
            // and ToString both dereference each entry, so the entries must be filled before
            // either is read.
            _param = new MethodParameter[parCount];
        }
        #region IMethod members
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public MeasureTech MeasTech
        {
            get { return _measTech; }
        }

        public MeasureTypes MeasType
        {
            get
            {
                return _measType;
            }
            set
            {
                _measType = value;
            }
        }
        /// <summary>
        /// The result is cached in _filterCart and recomputed only while the cached value is "N/A".
        /// A successful result therefore sticks even if the parameters change later.
        /// </summary>
        public string FilterCarriers
        {
            get
            {
                if (_filterCart == "N/A")
                {
                    // Instrument types containing "FluoroNG" use cartridges, so the coded carrier
                    // value is turned into a cartridge name instead of scanning for slider
                    // positions.
                    if(_instrType.Contains("FluoroNG"))
                    {
                        // this is a Fluoro NG: It has Cartridges -->
                        try                        {
                            string filterName = string.Empty;
                            foreach (MethodParameter mp in _param)
                            {
                                // By C# precedence this matches a parameter named FilterCarrier,
                                // or an unnamed one whose description mentions "carrier". If
                                // several match, the last one wins.
                                if (mp.Name == "FilterCarrier" || mp.Name == string.Empty &&
                                    mp.Description.ToLower().Contains("carrier") )
                                {
                                    filterName = mp.Value.ToString();
                                }
                            }
                            // Any failure here, including a coded name that FromCodedName cannot
                            // resolve, falls to the catch and leaves "N/A", so the lookup is
                            // retried on the next read.
                            _filterCart = Cartridge.FromCodedName(filterName).Name;
                        }
                        catch
                        {
                            _filterCart = "N/A";
                        }
                        return _filterCart;
                    }

                    // Each value is padded with a space on both sides so whole tokens can be
                    // matched below. For values "SL 3" and "SL 12", tested becomes " SL 3  SL 12
                    // ".
                    string tested = string.Empty;
                    foreach (MethodParameter mp in _param)
                    {
                        tested = tested + " " + mp.Value.ToString() + " ";
                    }
                    _filterCart = string.Empty;
                    try
                    {
                        // Positions 1 to 32 are tried in ascending order and joined with "/". In
                        // the example above the result is "SL 3/SL 12", and the padding keeps " SL
                        // 1 " from matching inside "SL 12".
                        for(int i = 1; i < 33; i ++)
                        {
                            if (tested.Contains(" SL " + i.ToString() + " ")
                                && !_filterCart.Contains("SL " + i.ToString() + " "))
                            {
                                if (_filterCart.Length > 0)
                                {
                                    _filterCart = _filterCart + "/";
                                }
                                _filterCart = _filterCart + "SL " + i.ToString();
                            }
                        }
                    }
                    catch
                    {
                    }

                    // When no slider is found, the cache is reset to "N/A" so the next read scans
                    // again.
                    if (_filterCart.Length == 0)
                        _filterCart = "N/A";
                }
                return _filterCart;
            }
        }
        /// <summary>
        /// Returns the live array rather than a copy, so writes by callers change what
        /// FilterCarriers and ToString see.
        /// </summary>
        public MethodParameter[] Parameters
        {
            get { return _param; }
        }

        public DateTime DateCreated
        {
            get { return _created; }
            set { _created = value; }
        }

        public DateTime DateEdited
        {
            get { return _edited; }
            set { _edited = value; }
        }
        public int UserEdited
        {
            get
            {
                return _userEdited;
            }
            set
            {
                _userEdited = value;
            }
        }
        public int UserCreated
        {
            get
            {
                return _userCreated;
            }
            set
            {
                _userCreated = value;
            }
        }

        public object Parent
        {
            get { return _parent; }
        }
        public string GUID
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Most members from here on return fixed values (new default enums, false, null or empty)
        /// and their setters discard the value. IsSaved and SupportsGeneralUsage are the exceptions
        /// and report true.
        /// </summary>
        public MeasureTypes AllTypes
        {
            get { return new MeasureTypes(); }
        }
        public PlateFormats AllFormats
        {
            get { return new PlateFormats(); }
        }

        public ResultTypes ResultType
        {
            get { return new ResultTypes(); }
            set { }
        }

        public ResultTypes AllResultTypes
        {
            get { return new ResultTypes(); }
        }

        public int ValuesPerWell { get { return 0; } }
        public string[] NamesForValues { get { return new string[1] { string.Empty }; } }

        public bool CanShake
        {
            get { return false; }
        }
        public bool CanKinetic
        {
            get { return false; }
        }
        public bool IsKinetic
        {
            get { return false; }
        }

        public bool CanScan
        {
            get { return false; }
        }
        public bool CanInjectOnly
        {
            get { return false; }
        }
        public bool CanSingle
        {
            get { return false; }
        }
        public bool CanWavelengthScan
        {
            get { return false; }
        }
        public bool CanMembraneScan
        {
            get { return false; }
        }

        public bool IsSingle
        {
            get
            {
                return false;
            }
        }

        public bool IsWavelengthScan
        {
            get
            {
                return false;
            }
        }

        public bool IsScan
        {
            get
            {
                return false;
            }
        }

        public IShake Shaking
        {
            get
            {
                return null;
            }
        }
        public IKinetic Kinetic
        {
            get
            {
                return null;
            }
        }
        public IDetectionArea DetectionArea
        {
            get
            {
                return null;
            }
        }

        public IMethodController GetController(IInstrument instr, ILayout lt)
        {
            return null;
        }

        public MethodParameter GetCustomProperty(string name)
        {
            return null;
        }

        public PlateFormats PlateFormat
        {
            get { return new PlateFormats();}
            set {  }
        }

        public ProcModes ProcessMode
        {
            get
            {
                return new ProcModes();
            }
            set
            {
            }
        }
        public ProcModes AllModes
        {
            get
            {
                return new ProcModes();
            }
        }

        /// <summary>
        /// IsSaved always reports true and Modified always false. Save, Edit, Print and Delete have
        /// empty bodies.
        /// </summary>
        public bool IsSaved
        {
            get { return true; }
            set { }
        }

        public bool IsComplete
        {
            get { return false; }
            set { }
        }

        public string ImageName 
        {
            get { return string.Empty; }
        }

        [OperationDescription(4, "DeleteCommand",
            "DetectionMethodDeleteImage", "DeleteMethodToolTip", "C")]
        public void Delete()
        {
            // called upon the deletion of the item 

        }
        public bool Modified
        {
            get { return false; }
        }

        public void Save()
        {
        }
        public void Edit()
        {
        }

        public void Print()
        {
            return;
        }

        /// <summary>
        /// Builds one "name: value" line per shown parameter, each ended by a carriage return.
        /// Hidden or protocol-editable parameters are skipped. Any exception anywhere replaces the
        /// whole text with "N/A".
        /// </summary>
        public override string ToString()
        {
            StringBuilder res = new StringBuilder();
            // Set when a true FlyMode parameter is met. FlyModeOptimized is listed only if it
            // comes after such a parameter in the array, so parameter order matters.
            bool excitationFlyModeEnabled = false;

            try
            {
                for (int i = 0; i < _param.Length; ++i)
                {
                    if (_param[i].Hidden || _param[i].ProtocolEditable)
                        continue;
                    // Formating of the displayed values: For booleans some have to be hided
                    string paramValue = string.Empty;
                    string paramName = MethodParameter.GetReadableParameterName(_param[i]);
                    bool noName = _param[i].Name == string.Empty;
                    // Boolean-looking values are compared as text, ignoring case. False values are
                    // left out entirely, and true values print the localized "Enabled" text.
                    if (_param[i].Value.ToString().ToLower() == bool.TrueString.ToLower() ||
                        _param[i].Value.ToString().ToLower() == bool.FalseString.ToLower())
                    {
                        // A true FlyMode, or an unnamed parameter described as "if activated the
                        // instrument", is not printed itself: paramValue stays empty and only the
                        // flag is set.
                        if (_param[i].Value.ToString().ToLower() != bool.TrueString.ToLower())
                            continue;
                        // formate hided parameters
                        if (_param[i].Name == "FlyMode" || noName && _param[i].Description.ToLower().Contains("if activated the instrument"))
                            excitationFlyModeEnabled = true;
                        else
                            paramValue = Resources.Text.GetText("Enabled");
                    }
                    else
                    {
                        if (!excitationFlyModeEnabled && (_param[i].Name == "FlyModeOptimized" ||
                            noName && _param[i].Description.ToLower().Contains("on the fly optimization")))
                            continue;
                        // The carrier entry shows the FilterCarriers text. It is labelled
                        // Cartridge for FluoroNG instrument types and Slider for all others.
                        if (_param[i].Name == "FilterCarrier" || noName && 
                            _param[i].Description == "Filter Carrier")
                        {
                            paramValue = FilterCarriers;
                            if (_instrType.Contains("FluoroNG"))
                                paramName = Resources.Text.GetText("Cartridge");
                            else
                            paramName = Resources.Text.GetText("Slider");
                        }
                        else if (_param[i].Name.ToLower().Contains("time") || _param[i].Name.ToLower().Contains("delay") || _param[i].Name.Contains("PulseLength")
                            || noName && (_param[i].Description.ToLower().Contains("time") || _param[i].Description.ToLower().Contains("delay") ||
                            _param[i].Description.ToLower().Contains("pulse length")))
                        {
                            // Parameters whose name or description suggests a time, delay or pulse
                            // length are parsed as seconds and scaled to a readable unit. 2 gives
                            // "2.00 s", 0.0025 gives "2.50 ms" and 0.000004 gives "4 µs". Anything
                            // under one microsecond, including 0, is printed unscaled as "0.00". A
                            // value that does not parse throws and turns the whole result into
                            // "N/A".
                            double time = double.Parse(_param[i].Value.ToString());
                            if (time >= 1)
                                paramValue = time.ToString("0.00") + " s"; 
                            else if (time * 1E3 >= 1)
                                paramValue = (time * 1E3).ToString("0.00") + " ms"; 
                            else if (time * 1E6 >= 1)
                                paramValue = (time * 1E6).ToString("0") + " µs";
                            else 
                                paramValue = time.ToString("0.00");
                        }
                        else
                        {
                            paramValue = _param[i].Value.ToString();
                        }
                    }
                    // Empty values, such as a set FlyMode flag, produce no line.
                    if (paramValue != string.Empty)
                    {
                        res.AppendFormat("{0}: {1}", paramName, paramValue);
                        res.AppendFormat("\r");
                    }
                }
            }
            catch (Exception e)
            {
                // The partial text is discarded so callers never receive a half-built list.
                res = new StringBuilder();
                res.Append("N/A");
            }

            return res.ToString();
        }

        public bool SupportsGeneralUsage
        {
            get
            {
                return true;
            }

        }

        public virtual IPmtGain PmtGain
        {
            get { return null; }
        }
        /// <summary>
        /// This initial value is overwritten by the constructor.
        /// </summary>
        private MeasureTech _measTech = MeasureTech.Absorbance;
        private MeasureTypes _measType;

        private MethodParameter[] _param;
        #endregion

        private DateTime _created = DateTime.Now;
        private DateTime _edited = DateTime.Now;
        /// <summary>
        /// "N/A" marks the cache as not yet computed; see FilterCarriers.
        /// </summary>
        private string _filterCart = "N/A";
        private string _name;
        private int _userCreated;
        private int _userEdited;
        private object _parent;
        private string _guid = string.Empty;
        private string _instrType = string.Empty;
    }
}
