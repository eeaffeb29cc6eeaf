/*
 * Runs the instrument's shaker by sending one text command, "SHAKE <mode> <intensity> <steps>
 * <duration>", over the instrument connector. The mode text comes from the selected shake type.
 * Intensity and steps come from a lookup table for the plate format, type and intensity, and each
 * value can then be replaced by an application setting for that combination. Shake sends either
 * blocking or asynchronously; after an asynchronous send it sets _shakes, and OnShakeResponse
 * clears it when the command's response arrives. StopShaking checks IsShaking before asking the
 * connector to stop.
 */
using System;
using System.Threading;
using System.Diagnostics;
using Apex.Device;
using Apex.Device.Communication;
using Nordanix.Utilities;

namespace Apex.Device
{
	[Serializable]
	public class FluoroShaker : Shaker
	{
		/// <summary>
		/// The constructor advertises all four shake types by OR-ing them into one flag value. The
		/// selection starts as Linear at Medium intensity, which is the same row the table methods
		/// use for unknown values.
		/// </summary>
		public FluoroShaker(InstrumentBase instr, bool installed)
			: base( instr, installed )
		{
			_alltypes = Apex.Extensibility.Interfaces.ShakeTypes.Orbital | Apex.Extensibility.Interfaces.ShakeTypes.Linear | Apex.Extensibility.Interfaces.ShakeTypes.Double | Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360;
			_type = Apex.Extensibility.Interfaces.ShakeTypes.Linear;
			_intensity = Apex.Extensibility.Interfaces.ShakeIntensity.Medium;
		}

		public override float EstimTime
		{
			get
			{
				// The estimate is the configured duration plus a fixed 7. For example, a duration
				// of 30 gives 37.
				return (float)(_duration + 7);
			}
		}
		
		public override void Shake(bool async)
		{
			// When the instrument is not connected, the method returns without sending anything
			// and without setting _shakes.
			if (!_instr.Connected) return;

			// The third argument is 2.5 times the estimate, truncated to an int. For a duration of
			// 30 that is 37 × 2.5 = 92.5, which becomes 92. OnShakeResponse is attached as the
			// response handler for this command.
			InstrCmd ic = new InstrCmd(GetInstrumentCommand(), 1, (int)(EstimTime*2.5), new CmdResponseEventHandler(OnShakeResponse));
			// The second argument is true only for a synchronous shake, so a blocking call passes
			// true and an asynchronous call passes false.
			_instr.Connector.Send(ic, !async);
			// Only the asynchronous path marks the shaker as busy. The flag is set after Send
			// returns and is cleared by OnShakeResponse.
			if (async) _shakes = true;
		}

		public override void StopShaking()
		{
			if (IsShaking)
			{
				// Stopping goes through the connector as a whole rather than through this command.
				// The calling thread then sleeps for 500 ms before returning.
				_instr.Connector.Stop();
				Thread.Sleep(500);
			}
		}

		public override string GetInstrumentCommand()
		{
            string shtype;
            // Double and any value not listed share Linear's mode string through the default
            // label. Only Orbital and Clockwise360 get their own strings.
            switch (_type)
            {
                default:
                case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
                case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
                    shtype = "O 2";
                    break;
                case Apex.Extensibility.Interfaces.ShakeTypes.Orbital:
                    shtype = "X 0";
                    break;
                case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
                    shtype = "O 0";
                    break;
            }

			int intens, steps;
			// Intensity and steps depend on the plate format as well as the type, so the same type
			// and intensity can send different numbers on different plates.
			GetFWParams( out intens, out steps ); 
					
			// With Linear, P96, Medium, a duration of 30 and no setting overrides, the text is
			// "SHAKE O 2 3 50 30".
			return string.Format( "SHAKE {0} {1} {2} {3}", shtype, intens, steps, _duration );
		}

		// get intensity and steps for fw command
		private void GetFWParams( out int intens, out int steps )
		{
            // SBS128 and any format not listed use the P96 table through the default label.
            switch ( _pltFmt ) 
            {
                default:
                case Apex.Extensibility.Interfaces.PlateFormats.P96:
                case Apex.Extensibility.Interfaces.PlateFormats.SBS128:
                    GetP96Steps( out intens, out steps );
                    break;
                case Apex.Extensibility.Interfaces.PlateFormats.P6:
                    GetP6Steps( out intens, out steps );
                    break;
                case Apex.Extensibility.Interfaces.PlateFormats.P12:
                    GetP12Steps( out intens, out steps );
                    break;
                case Apex.Extensibility.Interfaces.PlateFormats.P24:
                    GetP24Steps( out intens, out steps );
                    break;
                case Apex.Extensibility.Interfaces.PlateFormats.P48:
                    GetP48Steps( out intens, out steps );
                    break;
                case Apex.Extensibility.Interfaces.PlateFormats.P384:
                    GetP384Steps( out intens, out steps );
                    break;
                case Apex.Extensibility.Interfaces.PlateFormats.P1536:
                    GetP1536Steps( out intens, out steps );
                    break;
            }

			// override Default config
            string param = string.Format("Shaker{0}{1}{2}Intensity", _pltFmt, _type, _intensity);
            // Convert.ToInt32 parses whatever the setting returns, so setting text that is not
            // numeric throws here. That exception reaches GetInstrumentCommand and Shake before
            // anything is sent.
            intens = Convert.ToInt32(AppSetting.All.Instrument[param, intens] );
            param = string.Format("Shaker{0}{1}{2}Steps", _pltFmt, _type, _intensity);
            steps = Convert.ToInt32(AppSetting.All.Instrument[param, steps] );
		}

		/// <summary>
		/// In the 6-well table, as in every table below, intensity is always 3 and only steps vary.
		/// Double and unknown types use the Linear row, and unknown intensities use Medium. Steps
		/// rise from Low to High, and Clockwise360 has the largest counts (500 to 700).
		/// </summary>
		private void GetP6Steps( out int intens, out int steps )
		{
			switch (_type)
			{
				case Apex.Extensibility.Interfaces.ShakeTypes.Orbital: 
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 150;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 120;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 100;
							break;
					}
					break;
				default:
				case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
				case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 200;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 180;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 150;
							break;
					}

					break;
				case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 700;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 600;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 500;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// In the 12-well table, steps are lower than in the 6-well table for every type: Orbital
		/// 70/100/120, Linear 100/130/150 and Clockwise360 400/450/500, for Low/Medium/High.
		/// </summary>
		private void GetP12Steps( out int intens, out int steps )
		{
			switch (_type)
			{
				case Apex.Extensibility.Interfaces.ShakeTypes.Orbital: 
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 120;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 100;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 70;
							break;
					}
					break;
				default:
				case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
				case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 150;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 130;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 100;
							break;
					}

					break;
				case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 500;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 450;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 400;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// The 24-well table gives Orbital 50/80/100, Linear 80/100/150 and Clockwise360
		/// 300/350/400, for Low/Medium/High.
		/// </summary>
		private void GetP24Steps( out int intens, out int steps )
		{
			switch (_type)
			{
				case Apex.Extensibility.Interfaces.ShakeTypes.Orbital: 
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 100;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 80;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 50;
							break;
					}
					break;
				default:
				case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
				case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 150;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 100;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 80;
							break;
					}
					break;
				case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 400;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 350;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 300;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// The 48-well table holds exactly the same values as the 24-well table, so changing one
		/// does not change the other.
		/// </summary>
		private void GetP48Steps( out int intens, out int steps )
		{
			switch (_type)
			{
				case Apex.Extensibility.Interfaces.ShakeTypes.Orbital: 
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 100;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 80;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 50;
							break;
					}
					break;
				default:
				case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
				case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 150;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 100;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 80;
							break;
					}
					break;
				case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 400;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 350;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 300;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// The 96-well table is also used for SBS128 and unknown formats. Linear Low and Orbital
		/// Low both give 25, while Clockwise360 gives 200/250/300.
		/// </summary>
		private void GetP96Steps( out int intens, out int steps )
		{
			switch (_type)
			{
				case Apex.Extensibility.Interfaces.ShakeTypes.Orbital: 
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 50;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 40;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 25;
							break;
					}
					break;
				default:
				case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
				case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 80;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 50;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 25;
							break;
					}

					break;
				case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 300;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 250;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 200;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// In the 384-well table, Orbital drops to 15/20/25 and Linear to 25/40/50, while
		/// Clockwise360 keeps the same 200/250/300 as 96-well.
		/// </summary>
		private void GetP384Steps( out int intens, out int steps )
		{
			switch (_type)
			{
				case Apex.Extensibility.Interfaces.ShakeTypes.Orbital: 
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 25;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 20;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 15;
							break;
					}
					break;
				default:
				case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
				case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 50;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 40;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 25;
							break;
					}

					break;
				case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 300;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 250;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 200;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// The 1536-well table repeats the 384-well values entry for entry.
		/// </summary>
		private void GetP1536Steps( out int intens, out int steps )
		{
			switch (_type)
			{
				case Apex.Extensibility.Interfaces.ShakeTypes.Orbital: 
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 25;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 20;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 15;
							break;
					}
					break;
				default:
				case Apex.Extensibility.Interfaces.ShakeTypes.Double: // orbital+linear
				case Apex.Extensibility.Interfaces.ShakeTypes.Linear:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 50;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 40;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 25;
							break;
					}

					break;
				case Apex.Extensibility.Interfaces.ShakeTypes.Clockwise360:
					switch (_intensity)
					{
						case Apex.Extensibility.Interfaces.ShakeIntensity.High:
							intens = 3;
							steps = 300;
							break;
						default:
						case Apex.Extensibility.Interfaces.ShakeIntensity.Medium:
							intens = 3;
							steps = 250;
							break;
						case Apex.Extensibility.Interfaces.ShakeIntensity.Low:
							intens = 3;
							steps = 200;
							break;
					}
					break;
			}
		}

		/// <summary>
		/// This handler is attached to every shake command, synchronous or not. It clears _shakes
		/// so that the asynchronous busy state ends when the response arrives.
		/// </summary>
		protected void OnShakeResponse( CmdResponseEventArgs args )
		{
			Trace.WriteLine("OnShakeResponse()" );
			_shakes = false;
		}
	}
}
