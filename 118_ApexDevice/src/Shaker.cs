using Nordanix.ResourceReader;

using Apex.Device.Communication;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.LabwareLib;
using System;

namespace Apex.Device
{
	/// <summary>
	/// Summary description for Shaker.
	/// </summary>
	[Serializable]
	public abstract class Shaker: IShaker, ILabwareConsumer
	{
		#region constructor
		protected Shaker(InstrumentBase instr, bool installed)
		{
			_instr = instr;
			_installed = installed;
			_durationParam = new MethodParameter("ShakeDuration", Resources.Text.GetText("ShakeDuration"), 5, 0, 18000, 1);
			// The default type is set directly, bypassing the Type setter's check against
			// _alltypes.
			_type = ShakeTypes.Orbital;
		}
		#endregion constructor

		#region Abstracts
		/// <summary>
		/// Start shaking.
		/// </summary>
		/// <param name="async">true: shake in background</param>
		public abstract void Shake(bool async);
        /// <summary>
        /// Estimated time 
        /// </summary>
		public abstract float EstimTime { get; }
		/// <summary>
		/// Shortcut for GetInstrumentCommand
		/// </summary>
		/// <returns></returns>
		public abstract string GetInstrumentCommand();
		/// <summary>
		/// Stop Shaking.
		/// </summary>
		public abstract void StopShaking();
        #endregion Abstracts

        #region Member
        protected InstrumentBase _instr;
		protected bool _installed;
		protected ShakeTypes _type;
		protected ShakeTypes _alltypes;
		[NonSerialized]
		protected MethodParameter _durationParam;
		protected int _duration;
        protected ShakeIntensity _intensity;
		protected bool _shakes;
		// Specifies Plate Format to calculate shaker inertia coefficient.
		protected PlateFormats _pltFmt = PlateFormats.P384;
		#endregion Member

		#region IShaker
		/// <summary>
		/// Installed
		/// </summary>
		/// <requirements>2.16.4.4.1</requirements>
		public bool Installed
		{
			get { return _installed; }
		}
		/// <summary>
		/// Current shake type
		/// </summary>
		/// <requirements>2.16.4.9</requirements>
		public ShakeTypes Type
		{
			get { return _type; }
			set
			{
				// A type is accepted only if its flag is set in _alltypes; since _alltypes is
				// never assigned here, a subclass must set it, or every assignment throws.
				if ((_alltypes & value) != 0)
					_type = value;
				else
					throw new ArgumentException(Resources.Text.GetText("ShakeTypeNotSupported"));
			}
		}
        /// <summary>
        /// Types of shake supported by shaker
        /// </summary>
        public ShakeTypes AllTypes
        {
            get { return _alltypes; }
        }
        /// <summary>
        /// Shake duration in seconds
        /// </summary>
        public int Duration
		{
			get { return _duration; }
			set
			{
				// _durationParam is not serialized, so after deserialization it is null and must
				// be rebuilt with the same limits as in the constructor.
				if (_durationParam == null)
					_durationParam = new MethodParameter("ShakeDuration", Resources.Text.GetText("ShakeDuration"), 5, 0, 18000, 1);
				try
				{
					// The parameter validates the range 0 to 18000 seconds; _duration is only
					// updated after that check passes, so a rejected value leaves the old duration
					// in place.
					_durationParam.Value = value;
					_duration = value;
				}
				catch (ArgumentOutOfRangeException)
				{
					// The range error is rethrown as an ApplicationException carrying the
					// localized message with the allowed minimum and maximum.
					throw new ApplicationException(
                        string.Format(Resources.Text.GetText("EnterValueBetweenToolTip"), _durationParam.Min, _durationParam.Max));
				}
			}
		}

        /// <summary>
        /// Intensity of shaking.
        /// </summary>
        public ShakeIntensity Intensity
        {
            get { return _intensity; }
            set { _intensity = value; }
        }
        /// <summary>
		/// Is the shake activated?
		/// </summary>
		public bool IsShaking
		{
			get { return _shakes; }
		}
		/// <summary>
		/// Called when the labware changes
		/// </summary>
		/// <param name="lbw"></param>
		public virtual void OnLabwareChanged(ILabware lbw)
		{
			System.Diagnostics.Trace.WriteLine("Shaker::OnLabwareChanged");
			// A null labware keeps the previous plate format, which starts as 384 wells.
			if (lbw != null)
				_pltFmt = Labware.GetPlateFormat(lbw);
		}
		#endregion IShaker

        public bool OutsideShaking { get; set; }

    }
}
