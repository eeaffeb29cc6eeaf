/*
 * Models a heating unit on an instrument. The base class keeps the installed flag and a cached set
 * point, and passes reads and writes to abstract hooks. The fluorometer subclass answers those
 * hooks with text commands sent through the instrument connector, and it rounds the current
 * reading to half degrees.
 */
using System;
using System.Globalization;

using Apex.Device.Communication;
using Apex.Extensibility.Interfaces;

namespace Apex.Device
{
	/// <summary> Summary description for Thermostat. </summary>
	[Serializable]
	public abstract class Temperizer: ITemperizer
	{
        #region constructor

        public Temperizer(InstrumentBase instr, bool installed)
        {
            _instr = instr;
            _installed = installed;
        }
        #endregion constructor

        #region member
        protected InstrumentBase _instr;
		protected float _setTemp;
		protected bool _installed;
		#endregion member

		#region ITemperizer Members

		/// <summary>
		/// Returns NaN when no unit is installed, the device's value while connected, and otherwise
		/// the last value written here.
		/// </summary>
		public float SetTemp
		{
			get 
			{
				 if (!_installed)
                 {
					 return float.NaN;
                 }
                 if (_instr.Connected)
                    return GetSetTemp();
                else
					return _setTemp;
			}
			set 
			{
				if (!_installed)
					return;
				// The value is cached before it is sent, so a disconnected instrument still
				// reports it on read; writes to an uninstalled unit are dropped silently.
				_setTemp = value;
				SetCurrentTemp(value);
			}
		}

		public float Current
		{
			get {return GetCurrentTemp(); }
		}
		/// <summary>
		/// Installed
		/// </summary>
		/// <requirements>2.16.4.4.1</requirements>
		public bool Installed
		{
			get { return _installed; }
		}

		public bool IsReached
		{
			// For the fluorometer, RoundToHalf returns the set value itself once the reading is
			// within 0.5 of it, so the exact comparison can succeed.
			get { return IsTempReached(SetTemp, Current); }
		}

		protected virtual bool IsTempReached(float set, float curr)
		{
			return set == curr;
		}

		/// <summary>
		/// Get the current temperature 
		/// </summary>
		/// <returns>float of temperature value</returns>
		protected abstract float GetCurrentTemp();
		protected abstract void SetCurrentTemp(float temp);
		/// <summary>
		/// Get the set temperature 
		/// </summary>
		/// <returns>float of temperature value</returns>
		protected abstract float GetSetTemp();
		#endregion ITemperizer Members
	}

	/// <summary>
	/// Thermostat of the fluorometer.
	/// </summary>
	[Serializable]
	public class FluoroTemperizer: Temperizer
	{
		#region construction

		public FluoroTemperizer (InstrumentBase instr, bool installed)
			: base(instr, installed)
		{
		}

		#endregion construction

		#region ITemperizer Members

		/// <summary>
		/// Get the curent temperature 
		/// </summary>
		/// <returns>Current Temperature</returns>
		protected override float GetCurrentTemp()
		{
			string s = _instr.Connector.Send(new InstrCmd("TG", 1, 10, null), true);
			// Skips the first two characters of the reply and splits the rest on spaces: the
			// current value comes first and the set point second, if there is one; parse errors
			// propagate to the caller.
			string[] cTemps = s.Substring(2).Split(' ');
			float fT = float.Parse(cTemps[0], new CultureInfo("en-US", false));
			float fTs = 0;
			if (cTemps.Length > 1)
				fTs = float.Parse(cTemps[1], new CultureInfo("en-US", false));
			return RoundToHalf (fT, fTs);
		}

		protected override float GetSetTemp()
		{
			float fTs = 0;
			// Unlike GetCurrentTemp, failures are only traced, and 0 is returned, as it also is
			// when the reply has no second token.
			try
			{
				string s = _instr.Connector.Send(new InstrCmd("TG", 1, 10, null), true);
				string[] cTemps = s.Substring(2).Split(' ');
				if (cTemps.Length > 1)
					fTs = float.Parse(cTemps[1], new CultureInfo("en-US", false));
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("GetSetTemp Error: " + ex.Message);
			}
			return fTs;
		}

		protected override void SetCurrentTemp(float temp)
		{
			if (!_instr.Connected)
				return;
			_instr.Connector.Send(new InstrCmd(
				string.Format(CultureInfo.InvariantCulture, "TS {0}", temp), 1, 10, null), true);
		}
		#endregion temperizer

		public static float RoundToHalf (float f, float s)
		{
			// With a known set point within 0.5, e.g. f 36.8 and s 37, the result is 37; otherwise
			// the fraction rounds to 0, .5 or 1, so with s 0, 36.3 gives 36.5 and 36.2 gives 36.
			if (s > 0 && Math.Abs (f - s) <= .5)
				return s;
			float iPart = (int) f;
			float fPart = f - iPart;
			if (fPart > .75)
				fPart = 1;
			else if (fPart > .25)
				fPart = .5f;
			else
				fPart = 0;
			return iPart + fPart;
		}
	}
}
