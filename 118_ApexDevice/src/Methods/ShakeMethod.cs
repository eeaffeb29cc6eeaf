/*
 * Describes a shake step for a preparation method through parameters for shake type, intensity and
 * duration, built once in the constructor and held in the base class's _params array. Duration
 * runs 0 to 18000 in steps of 1 and starts at the interval given. Intensity defaults to High and
 * shake type to Linear. The same duration and intensity objects sit in _params and are returned by
 * Duration and Intensity, so an edit through either one reaches the other. Width and Setup are
 * built fresh on every read.
 */
using System;
using Apex.Extensibility.Interfaces;
using Nordanix.ResourceReader;
using Apex.Extensibility.Device;

namespace Apex.Device.Methods
{
	public class ShakeMethod : PreparationMethodBase, IShake
	{
		MethodParameter _duration;
		MethodParameter _intensity;
		
		public ShakeMethod(int interval, InstrumentBase instr)
			: base(PreparationTypes.Shake, instr)
		{
			this._duration = new MethodParameter("ShakeDuration", Resources.Text.GetText("ShakeDuration"), interval, 0, 18000, 1);
			this._intensity = new MethodParameter("ShakeIntensity", Resources.Text.GetText("ShakeIntensity"),
				ShakeIntensity.High, new object[] { ShakeIntensity.Low, ShakeIntensity.High, ShakeIntensity.Medium });


			// ShakeType must stay at index 0, because Type reads and writes _params[0].
			this._params = new MethodParameter[]
                { 
                    new MethodParameter("ShakeType", Resources.Text.GetText("ShakeType"), ShakeTypes.Linear, 
						new object[] {ShakeTypes.Orbital, ShakeTypes.Linear, ShakeTypes.DoubleOrbital, ShakeTypes.Squared}), 
                    _intensity, 
                    _duration
                };

			Name = Resources.Text.GetText("Shake");

		}

		public ShakeMethod(int interval, InstrumentBase instr, ParameterChangedEventHandler hdlr)
			: base(PreparationTypes.Shake, instr)
		{
			// Only duration and intensity get hdlr; the shake-type parameter is built without it,
			// so changing the type doesn't call the handler.
			this._duration = new MethodParameter("ShakeDuration", Resources.Text.GetText("ShakeDuration"), interval, 0, 18000, 1, hdlr);
			this._intensity = new MethodParameter("ShakeIntensity", Resources.Text.GetText("ShakeIntensity"),
				ShakeIntensity.High, new object[] { ShakeIntensity.Low, ShakeIntensity.High, ShakeIntensity.Medium }, hdlr);


			this._params = new MethodParameter[]
                { 
                    new MethodParameter("ShakeType", Resources.Text.GetText("ShakeType"), ShakeTypes.Linear, 
						new object[] {ShakeTypes.Orbital, ShakeTypes.Linear, ShakeTypes.DoubleOrbital, ShakeTypes.Squared}), 
                    _intensity, 
                    _duration
                };

			Name = Resources.Text.GetText("Shake");

		}
		#region IShake Members

		public bool ShakeOutside
		{
			get
			{
				// Returns false whatever is assigned, since the setter stores nothing.
				return false;
			}
			set
			{
			}
		}

		public bool ContinuousShake
		{
			get;
			set;
		}

		public MethodParameter Width
		{
			get 
			{ 
                // A new parameter is built on each read, with default, minimum and maximum all
                // 200, so the width is fixed and an edit isn't kept for the next read.
                return new MethodParameter ("ShakeWidth", Resources.Text.GetText("ShakeWidth"), 200, 200, 200, 1);
            }
		}

		public MethodParameter Duration
		{
			get { return _duration; }
		}

		public MethodParameter Intensity
		{
			get { return _intensity; }
		}

		public ShakeTypes Type
		{
			get 
			{ 
				return (ShakeTypes)this._params[0].Value;
			}
			set
			{
				this._params[0].Value = value;
			}
		}

		public ShakeTypes AllTypes
		{
			// Read from the instrument's shaker, not from this method's own parameters.
			get { return _instr.Shaker.AllTypes; }
		}

		/// <summary>
		/// Setup - returns the setup phase for this method
		/// </summary>
		public MethodParameter Setup
		{
			get
			{
				// Built anew on each read with Pre as its default, so a change to the returned
				// object is not kept.
				return new MethodParameter("Setup", Resources.Text.GetText("Setup"), ShakeSetup.Pre, new object[] { ShakeSetup.PreAndInterval, ShakeSetup.PreAndInterval, ShakeSetup.Interval }, null);
			}
		}

		#endregion
	}
}
