/*
 * Holds the shared state and rules of a detection method: its supported and current measurement
 * types, plate formats, result types and processing modes, plus its detection area, kinetic and
 * shaking settings and its parameter list. The MeasType, PlateFormat, ResultType and ProcessMode
 * setters accept a value only when it shares a bit with the matching supported set, and otherwise
 * throw a localized ArgumentException. The MeasType getter recomputes the PseudoKW, AreaScan and
 * Kinetic flags from the detection area and cycle count on every read. OnLayoutChanged uses those
 * flags to reshape a one-dimensional area to the layout's measurement direction. Layout-dependent
 * members read _lay, which OnLayoutChanged or GetController fill, so one of those must run first.
 * Derived classes supply the commands, timings and technique through the abstract members.
 */
namespace Apex.Device.Methods
{
    using Apex.Device.Filters;
    using Apex.Extensibility;
    using Apex.Extensibility.Data;
    using Apex.Extensibility.Device;
    using Apex.Extensibility.Interfaces;
    using Apex.Extensibility.Layouts;
    using Apex.LabwareLib;
    using static Nordanix.ResourceReader.Resources;
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

    public abstract class DetectMethodBase : MethodBase, IDetectMethod, IMethod, ICollectionItem, ILayoutConsumer, ILabwareConsumer
    {
        /// <summary>
        /// Current layout, used for the measurement direction and for the row and column span in
        /// the kinetic timing properties.
        /// </summary>
        protected ILayout _lay;
        /// <summary>
        /// Not read or written anywhere in this class; MeasTech is abstract and does not use it.
        /// </summary>
        protected MeasureTech _MeasureTech;
        /// <summary>
        /// The chosen measurement type; the MeasType getter adds or clears the derived PseudoKW,
        /// AreaScan and Kinetic bits on it on each read.
        /// </summary>
        protected MeasureTypes _CurrentType;
        /// <summary>
        /// Supported measurement types; a MeasType assignment must share at least one bit with this
        /// set.
        /// </summary>
        protected MeasureTypes _AllTypes;
        /// <summary>
        /// Selected result type, limited by ResultType's setter to bits that overlap _allResTypes.
        /// </summary>
        protected ResultTypes _currResType;
        protected ResultTypes _allResTypes;
        /// <summary>
        /// Capability flags exposed read-only through CanShake, CanKinetic, CanScan and
        /// CanInjectOnly; derived classes set them, for example in LumiTunableMethodV2's MeasType
        /// setter.
        /// </summary>
        protected bool _bCanShake;
        protected bool _bCanKinetic;
        protected bool _bCanScan;
        protected bool _bCanInject;
        protected IShake _Shaking;
        protected Kinetic _Kinetic;
        protected DetectionArea _detectArea;
        protected string _guid;

        /// <summary>
        /// Created and edited timestamps start at the same instant, and Modified is not set here.
        /// </summary>
        public DetectMethodBase(object Parent, string Name, MeasureTypes AllTypes, Kinetic KineticPar, DetectionArea detect, InstrumentBase instr) : base(instr)
        {
            this._parent = Parent;
            this._AllTypes = AllTypes;
            this._name = Name;
            this._Kinetic = KineticPar;
            this._detectArea = detect;
            this._dtModified = this._dtCreated = DateTime.Now;
        }

        /// <summary>
        /// Returns the instrument command strings for one measurement; LumiTunableMethodV2 returns
        /// a single MEAS string built from the position and ordering arguments.
        /// </summary>
        public abstract string[] GetCommands(int x, int y, int ordTempl, int ordKin);

        /// <summary>
        /// A null layout keeps the stored one, and the stored layout is dereferenced below, so a
        /// layout must have been stored by an earlier call or by GetController.
        /// </summary>
        public virtual void OnLayoutChanged(ILayout lyt)
        {
            Trace.WriteLine("DetectionMethodBase::OnLayoutChanged()");
            if (lyt != null)
            {
                this._lay = lyt;
            }
            // Assigning through ProcessMode validates the layout's direction against the allowed
            // modes and throws if it is not among them.
            this.ProcessMode = this._lay.MeasurementDirection;
            // Only a one-dimensional area is reshaped. The getter sets PseudoKW exactly when one
            // side is 1 and the other is greater than 1.
            if ((this.MeasType & MeasureTypes.PseudoKW) == MeasureTypes.PseudoKW)
            {
                switch (this.ProcessMode)
                {
                    // Row processing keeps the points along X. For example, an area of X=1, Y=4
                    // becomes X=4, Y=1.
                    case ProcModes.Row:
                        if ((int) this.DetectionArea.Y > 1)
                        {
                            this.DetectionArea.X.Value = this.DetectionArea.Y.Value;
                            this.DetectionArea.Y.Value = 1;
                        }
                        return;

                    // Column and well processing keep the points along Y. For example, an area of
                    // X=4, Y=1 becomes X=1, Y=4.
                    case ProcModes.Column:
                    case ProcModes.Well:
                        if ((int) this.DetectionArea.X > 1)
                        {
                            this.DetectionArea.Y.Value = this.DetectionArea.X.Value;
                            this.DetectionArea.X.Value = 1;
                        }
                        return;

                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// No-op in this class; derived classes may override it.
        /// </summary>
        public virtual void Save()
        {
        }

        /// <summary>
        /// Only refreshes the parameters and writes them to the trace output. A parameter without
        /// legal values shows its Min and Max, while one with legal values lists each of them
        /// instead.
        /// </summary>
        [OperationDescriptionAttribute(2, "EditCommand", "DetectionMethodEditImage", "EditMethodToolTip", "B")]
        public void Edit()
        {
            this.Refresh();
            Trace.WriteLine("[MethodParameters]");
            foreach (MethodParameter methodParameter in this.Parameters)
            {
                Trace.WriteLine("Name: " + methodParameter.Description);
                Trace.WriteLine("Value: " + methodParameter.Value);
                if (methodParameter.LegalValues.Count == 0)
                {
                    Trace.WriteLine("Min: " + methodParameter.Min.ToString());
                    Trace.WriteLine("Max: " + methodParameter.Max.ToString());
                    continue;
                }
                Trace.WriteLine("\t[LegalValues]");
                foreach (object obj in methodParameter.LegalValues)
                {
                    Trace.WriteLine("\tVal: " + obj);
                }
            }
            Trace.WriteLine("[KineticParameters]");
            // Only Interval and NrCycles of the kinetic settings are traced, and their legal
            // values are not listed.
            MethodParameter interval = this.Kinetic.Interval;
            Trace.WriteLine("Name: " + interval.Description);
            Trace.WriteLine("Value: " + interval.Value);
            if (interval.LegalValues.Count == 0)
            {
                Trace.WriteLine("Min: " + interval.Min);
                Trace.WriteLine("Max: " + interval.Max.ToString());
            }
            interval = this.Kinetic.NrCycles;
            Trace.WriteLine("Name: " + interval.Description);
            Trace.WriteLine("Value: " + interval.Value);
            if (interval.LegalValues.Count == 0)
            {
                Trace.WriteLine("Min: " + interval.Min.ToString());
                Trace.WriteLine("Max: " + interval.Max.ToString());
            }
        }

        /// <summary>
        /// Cuts the value text before its first " SL". For example, a value whose text is "520 SL
        /// 2" gives "Em520nm", and a plain 520 gives the same name.
        /// </summary>
        protected string GetEmWLValueName(MethodParameter emWL)
        {
            int index = emWL.Value.ToString().IndexOf(" SL");
            if (index == -1)
            {
                return $"Em{emWL.Value}nm";
            }
            return $"Em{emWL.Value.ToString().Substring(0, index)}nm";
        }

        /// <summary>
        /// Same cut as GetEmWLValueName but with an "Ex" prefix.
        /// </summary>
        protected string GetExWLValueName(MethodParameter emWL)
        {
            int index = emWL.Value.ToString().IndexOf(" SL");
            if (index == -1)
            {
                return $"Ex{emWL.Value}nm";
            }
            return $"Ex{emWL.Value.ToString().Substring(0, index)}nm";
        }

        /// <summary>
        /// Copies the method's shaking settings onto the instrument's shaker and returns that
        /// shaker's estimated time. This overwrites the shaker's current settings as a side effect.
        /// </summary>
        protected float GetShakingTime()
        {
            // With a zero duration or no instrument, the shaker is left untouched and 0 is
            // returned.
            if (((int) this.Shaking.Duration > 0) && (this._instr != null))
            {
                this._instr.Shaker.Type = this.Shaking.Type;
                this._instr.Shaker.Intensity = (ShakeIntensity) ((int) this.Shaking.Intensity.Value);
                this._instr.Shaker.Duration = (int) this.Shaking.Duration;
                return this._instr.Shaker.EstimTime;
            }
            return 0f;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. The first match is returned, and null when
        /// no name matches.
        /// </summary>
        public MethodParameter GetMethodParameter(string name)
        {
            foreach (MethodParameter parameter in this._params)
            {
                if (parameter.Name.Equals(name))
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Base timing constants for the kinetic estimate; derived classes override them as needed.
        /// </summary>
        public virtual double KineticLastRowTime
        {
            get
            {
                return 1.5;
            }
        }

        public virtual double KineticAddInitTime
        {
            get
            {
                return 0.0;
            }
        }

        public virtual double KineticAddCycleInitTime
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// In column mode the result depends on the layout's column span, otherwise on its row
        /// span. A span of more than one row or column gives 0, and a single row or column gives
        /// the fixed value. _lay must be set before this is read.
        /// </summary>
        public virtual double KineticParkPlateTime
        {
            get
            {
                if (this.ProcessMode == ProcModes.Column)
                {
                    if ((this._lay.MaxCol - this._lay.MinCol) > 0)
                    {
                        return 0.0;
                    }
                    return 7.5799999237060547;
                }
                if ((this._lay.MaxRow - this._lay.MinRow) > 0)
                {
                    return 0.0;
                }
                return 6.130000114440918;
            }
        }

        /// <summary>
        /// Builds a slash-separated list of the carrier labels found in ToString's text.
        /// </summary>
        public virtual string FilterCarriers
        {
            get
            {
                string str = "";
                // Checks carrier numbers 1 through 32.
                for (int i = 1; i < 0x21; i++)
                {
                    // The trailing "\r" keeps " SL 1" from matching inside " SL 10". Text holding
                    // " SL 2\r" and " SL 5\r" yields "SL 2/SL 5", and no match yields an empty
                    // string.
                    if (this.ToString().Contains(" SL " + i + "\r"))
                    {
                        if (str.Length > 0)
                        {
                            str = str + "/";
                        }
                        str = str + "SL " + i;
                    }
                }
                return str;
            }
        }

        public string GUID
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        public void Print()
        {
        }

        [OperationDescriptionAttribute(3, "CopyCommand", "DetectionMethodCopyImage", "CopyDetectionMethodToolTip", "B")]
        public void Copy()
        {
        }

        [OperationDescriptionAttribute(1, "SignItCommand", "DetectionMethodSignItImage", "SignItMethodToolTip", "A")]
        public void SignIt(string name)
        {
        }

        /// <summary>
        /// Removes this method from its parent by name. The parent must implement IDetectMethods,
        /// or the cast throws InvalidCastException.
        /// </summary>
        [OperationDescriptionAttribute(4, "DeleteCommand", "DetectionMethodDeleteImage", "DeleteMethodToolTip", "C")]
        public void Delete()
        {
            ((IDetectMethods) this._parent).Delete(this._name, null);
        }

        /// <summary>
        /// Takes a space-separated list and uses only its third token, divided by 1,000,000, as the
        /// new value of every parameter named IntegrationTime.
        /// </summary>
        public virtual void SetLWOptimizationParams(string parameters)
        {
            // A null or empty input falls back to this default, whose third token 50000 gives
            // 0.05.
            if (string.IsNullOrEmpty(parameters))
            {
                parameters = "0 0 50000 0 0 0 0";
            }
            // Fewer than three tokens throws IndexOutOfRangeException, and a non-numeric third
            // token throws from double.Parse, which uses the current culture.
            string[] strArray = parameters.Split(new char[] {' '});
            double num = double.Parse(strArray[2]) / 1000000.0;
            foreach (MethodParameter parameter in this.Parameters)
            {
                if (parameter.Name == "IntegrationTime")
                {
                    parameter.Value = num;
                }
            }
        }

        public virtual void Refresh()
        {
        }

        /// <summary>
        /// The getter writes the derived flags back into _CurrentType, so reading the property
        /// changes the stored value.
        /// </summary>
        public virtual Apex.Extensibility.Interfaces.MeasureTypes MeasType
        {
            get
            {
                // Examples: a 3x1 or 1x3 area sets PseudoKW, a 3x3 area sets AreaScan, and a 1x1
                // area clears both.
                if ((((int) this._detectArea.X > 1) && (this._detectArea.Y == 1)) || ((this._detectArea.X == 1) && ((int) this._detectArea.Y > 1)))
                {
                    this._CurrentType |= MeasureTypes.PseudoKW;
                }
                else
                {
                    this._CurrentType &= ~MeasureTypes.PseudoKW;
                    if ((int) this._detectArea.Y > 1)
                    {
                        this._CurrentType |= MeasureTypes.AreaScan;
                    }
                    else
                    {
                        this._CurrentType &= ~MeasureTypes.AreaScan;
                    }
                }
                // More than one kinetic cycle adds the Kinetic flag, and one cycle clears it.
                if ((int) this._Kinetic.NrCycles > 1)
                {
                    this._CurrentType |= MeasureTypes.Kinetic;
                }
                else
                {
                    this._CurrentType &= ~MeasureTypes.Kinetic;
                }
                return this._CurrentType;
            }
            set
            {
                // The value passes if any one of its bits is supported, not all of them; a zero
                // value always fails.
                if ((this._AllTypes & value) != 0)
                {
                    // The derived flags and HiSpeed are stripped because the getter recomputes the
                    // derived flags from the area and cycles.
                    value &= ~MeasureTypes.PseudoKW;
                    value &= ~MeasureTypes.AreaScan;
                    value &= ~MeasureTypes.Kinetic;
                    value &= ~MeasureTypes.HiSpeed;
                    this._CurrentType = value;
                }
                else
                {
                    throw new ArgumentException(Text.GetText("DetectionMethod_Unsupporteddetectionmethodtype"));
                }
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Modified is raised only on a real change of name, and nothing in this class
                // resets it.
                if (this._name != value)
                {
                    this._modified = true;
                }
                this._name = value;
            }
        }

        public bool Modified
        {
            get
            {
                return this._modified;
            }
        }

        public abstract Apex.Extensibility.Interfaces.MeasureTech MeasTech { get; }

        public object Parent
        {
            get
            {
                return this._parent;
            }
        }

        public Apex.Extensibility.Interfaces.MeasureTypes AllTypes
        {
            get
            {
                return this._AllTypes;
            }
        }

        public Apex.Extensibility.Interfaces.PlateFormats AllFormats
        {
            get
            {
                return this._AllFormats;
            }
        }

        public virtual Apex.Extensibility.Interfaces.PlateFormats PlateFormat
        {
            get
            {
                return this._CurrentFormat;
            }
            set
            {
                // Same rule as MeasType: any overlapping bit is enough, and zero is always
                // rejected.
                if ((this._AllFormats & value) != 0)
                {
                    this._CurrentFormat = value;
                }
                else
                {
                    throw new ArgumentException(Text.GetText("DeviceFluoroError13"));
                }
            }
        }

        public Apex.Extensibility.Interfaces.ResultTypes ResultType
        {
            get
            {
                return this._currResType;
            }
            set
            {
                if ((this._allResTypes & value) != 0)
                {
                    this._currResType = value;
                }
                else
                {
                    throw new ArgumentException(Text.GetText("UnsupportedResType"));
                }
            }
        }

        public Apex.Extensibility.Interfaces.ResultTypes AllResultTypes
        {
            get
            {
                return this._allResTypes;
            }
        }

        public Apex.Extensibility.Interfaces.ProcModes AllModes
        {
            get
            {
                return this._allmodes;
            }
        }

        public virtual Apex.Extensibility.Interfaces.ProcModes ProcessMode
        {
            get
            {
                return this._mode;
            }
            set
            {
                // Same overlap rule as the other setters; OnLayoutChanged relies on it when it
                // copies the layout's direction.
                if ((this._allmodes & value) != 0)
                {
                    this._mode = value;
                }
                else
                {
                    throw new ArgumentException(Text.GetText("UnsupportedProcMode"));
                }
            }
        }

        public bool IsSaved
        {
            get
            {
                return this._saved;
            }
            set
            {
                this._saved = value;
            }
        }

        /// <summary>
        /// Requires both the kinetic capability and more than one cycle.
        /// </summary>
        public bool IsKinetic
        {
            get
            {
                return (this.CanKinetic && ((int) this._Kinetic.NrCycles > 1));
            }
        }

        /// <summary>
        /// A wavelength scan is never an area scan. Otherwise an area scan needs the scan
        /// capability and more than one point in X or Y.
        /// </summary>
        public virtual bool IsScan
        {
            get
            {
                if (!this.IsWavelengthScan && this.CanScan)
                {
                    if (((int) this._detectArea.X > 1) || ((int) this._detectArea.Y > 1))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only when none of kinetic, area scan and wavelength scan applies.
        /// </summary>
        public virtual bool IsSingle
        {
            get
            {
                return !(this.IsKinetic || this.IsScan || this.IsWavelengthScan);
            }
        }

        public virtual bool IsWavelengthScan
        {
            get
            {
                return false;
            }
        }

        public virtual bool CanWavelengthScan
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsMultiWavelengthScan
        {
            get
            {
                return false;
            }
        }

        public virtual bool CanMultiWavelengthScan
        {
            get
            {
                return false;
            }
        }

        public virtual bool CanSingle
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanMembraneScan
        {
            get
            {
                return false;
            }
        }

        public bool CanShake
        {
            get
            {
                return this._bCanShake;
            }
        }

        public bool CanKinetic
        {
            get
            {
                return this._bCanKinetic;
            }
        }

        public bool CanScan
        {
            get
            {
                return this._bCanScan;
            }
        }

        public bool CanInjectOnly
        {
            get
            {
                return this._bCanInject;
            }
        }

        public abstract float InitTime { get; }

        public abstract float WellTime { get; }

        public abstract float RowTime { get; }

        public abstract float ColTime { get; }

        public DateTime DateCreated
        {
            get
            {
                return this._dtCreated;
            }
            set
            {
                this._dtCreated = value;
            }
        }

        public DateTime DateEdited
        {
            get
            {
                return this._dtModified;
            }
            set
            {
                this._dtModified = value;
            }
        }

        public int UserCreated
        {
            get
            {
                return this._userCreated;
            }
            set
            {
                this._userCreated = value;
            }
        }

        public int UserEdited
        {
            get
            {
                return this._userEdited;
            }
            set
            {
                this._userEdited = value;
            }
        }

        /// <summary>
        /// For example, a Luminescence technique gives "MeasureTechLuminescence".
        /// </summary>
        public virtual string ImageName
        {
            get
            {
                return ("MeasureTech" + this.MeasTech.ToString());
            }
        }

        public virtual bool SupportsGeneralUsage
        {
            get
            {
                return true;
            }
        }

        public bool IsComplete
        {
            get
            {
                return this._complete;
            }
            set
            {
                this._complete = value;
            }
        }

        public virtual Apex.Extensibility.Interfaces.IPmtGain PmtGain
        {
            get
            {
                return null;
            }
        }

        public IShake Shaking
        {
            get
            {
                return this._Shaking;
            }
        }

        public Apex.Extensibility.Interfaces.IKinetic Kinetic
        {
            get
            {
                return this._Kinetic;
            }
        }

        public Apex.Extensibility.Device.MethodParameter[] Parameters
        {
            get
            {
                return this._params;
            }
        }

        public Apex.Extensibility.Interfaces.IDetectionArea DetectionArea
        {
            get
            {
                return this._detectArea;
            }
        }

        public abstract Apex.Device.Filters.FilterMeasureTech FilterTech { get; }
        /// <summary>
        /// If the instrument's controller also provides a layout, that layout replaces _lay so
        /// later timing members use it. A controller that does not implement IMethodController
        /// makes the cast throw.
        /// </summary>
        public virtual Apex.Extensibility.Interfaces.IMethodController GetController(Apex.Extensibility.Interfaces.IInstrument instr, Apex.Extensibility.Interfaces.ILayout lt)
        {
            object controller = instr.GetMethodController(this, lt);
            if (controller is Apex.Extensibility.Layouts.ILayoutProvider)
            {
                this._lay = ((Apex.Extensibility.Layouts.ILayoutProvider)controller).Layout;
            }
            return ((Apex.Extensibility.Interfaces.IMethodController) controller);
        }

        public virtual int ValuesPerWell
        {
            get
            {
                return 1;
            }
        }

        public virtual string[] NamesForValues
        {
            get
            {
                return new string[] {"MeasurementValue"};
            }
        }

        /// <summary>
        /// The base implementation leaves d unchanged and marks every value as OK.
        /// </summary>
        public virtual Apex.Extensibility.Data.WellStatus JudgeValue(ref double d)
        {
            return WellStatus.OK;
        }

        /// <summary>
        /// A null labware is ignored. Otherwise the derived plate format goes through PlateFormat's
        /// setter, which throws if the format is not in AllFormats.
        /// </summary>
        public virtual void OnLabwareChanged(Apex.Extensibility.Interfaces.ILabware lbw)
        {
            if (lbw != null)
            {
                this.PlateFormat = Labware.GetPlateFormat(lbw);
            }
        }
    }
}
