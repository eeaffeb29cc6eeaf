/*
 * Turns reader settings, hardware info and NVRAM-backed hardware properties into ordered lists of
 * text commands for a plate reader, each mostly a '!' keyword with appended parameters and a '>'
 * response terminator. A read sequence starts with three clears, then plate geometry and read
 * order, then numbered CONFIG blocks (read head, detector, light source, maps, injector and shake
 * settings), then numbered ACTION steps ending in DONE. GetReadCommands resets the injection-map
 * flags and the per-action read counters, and it builds configs before actions, because building a
 * config can clear a flag that the action builders then check. Formatting each action fills the
 * read counters that GetNumberOfReadsBeforeAction later reports. Separate public builders produce
 * injector wash, prime and reverse sequences (with an IsPreVersion10400 variant), a shake-only
 * sequence and calibration sequences.
 */
namespace SoftMaxPro.ReadersSpecL
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.IO;
	using System.Linq;
	using SoftMaxPro.NaNUtility;
	using SoftMaxPro.Readers;
	using SoftMaxPro.Readers.SettingsModel;
	using SoftMaxPro.ReadersSpecL.Properties;
	using SoftMaxPro.ReadersSpecLSettings;
	using SoftMaxPro.ReadersSpecLSettings.Interface;


	#region definitions
	/// <summary>
	/// This class builds the command list for the spectra max L micro plate reader.
	/// </summary>
	public class SpecLCommandBuilder
	{
		/// <summary>
		/// Capacity of the per-action read counters. Actions are numbered from 1 and stored at
		/// index number - 1, so an action numbered above 10 that records a read count throws
		/// IndexOutOfRangeException.
		/// </summary>
		private const int MaxNumberOfActions = 10;

		/// <summary>
		/// Fixed at construction. It flips the plate geometry in GetPlateInfoCommand and picks L or
		/// P in the read-order string. It is also passed to the hex map generator and to the
		/// carriage offset lookups.
		/// </summary>
		private DrawerOrientation _mReadPlateOrientation;
		/// <summary>
		/// Templates for the generic reader commands, filled by ConstructCommandList and handed out
		/// only as clones through GetReaderCommand.
		/// </summary>
		private Dictionary<ReaderCommandEnum, ReaderCommand> mReaderCommands;
		/// <summary>
		/// Reads produced by each action, indexed by action number - 1. The Get...ActionParam
		/// helpers and SaveNumberOfReads write it, and GetReadCommands recreates it empty at the
		/// start of each run.
		/// </summary>
		private int[] _mReadsPerAction = new int[MaxNumberOfActions];
		/// <summary>
		/// Index of the first read that belongs to each action, which is the running total of the
		/// reads of all earlier actions. The generic action builders fill it by prefix sum; the
		/// luminescence kinetic builders write it directly.
		/// </summary>
		private int[] _mReadsBeforeAction = new int[MaxNumberOfActions];

		/// <summary>
		/// Gets the settings
		/// </summary>
		public SpectraMaxLSettings Settings { get; private set; }

		/// <summary>
		/// Gets the hardware info
		/// </summary>
		public SpecLHardwareInfo HardwareInfo { get; private set; }

		/// <summary>
		/// Source of the values read through SpecLNvramEnum keys (offsets, speeds, volumes,
		/// integration times) while commands are formatted.
		/// </summary>
		private SpecLHardwareProperties HardwareProperties { get; set; }

		#endregion
		#region contructors & initializers
		/// <summary>
		/// Initializes a new instance of the <see cref="SpecLCommandBuilder"/> class.
		/// </summary>
		public SpecLCommandBuilder(ISMPReaderSettings settings, SpecLHardwareInfo hardwareInfo, SpecLHardwareProperties hardwareProperties, DrawerOrientation plateOrientation)
		{
			// The command dictionary is built first and does not depend on the arguments. The cast
			// requires settings to be a SpectraMaxLSettings; any other ISMPReaderSettings throws
			// InvalidCastException here.
			ConstructCommandList();
			Settings = (SpectraMaxLSettings)settings;
			HardwareInfo = hardwareInfo;
			HardwareProperties = hardwareProperties;
			_mReadPlateOrientation = plateOrientation;
		}

		#endregion
		#region public functions

		/// <summary>
		/// Gets the reader command enumerated type.
		/// </summary>
		/// <param name="commandEnum">
		/// The enumerated reader command type.
		/// </param>
		/// <returns>
		/// The requested reader command.
		/// </returns>
		public ReaderCommand GetReaderCommand(ReaderCommandEnum commandEnum)
		{
			// Hands out a clone of the stored template rather than the template itself. An enum
			// value absent from the dictionary throws KeyNotFoundException.
			return (ReaderCommand)mReaderCommands[commandEnum].Clone();
		}
		/// <summary>
		/// These five getters return the same static instance on every call, unlike the builders
		/// further down, which create a new ReaderCommand each time. Appending to the CommandString
		/// of a returned instance would change it for every later caller.
		/// </summary>
		public static ReaderCommand GetProbeCommand()
		{
			return ProbeCommand;
		}
		public static ReaderCommand GetHardwareCommand()
		{
			return HardwareCommand;
		}
		public static ReaderCommand GetStatusCommand()
		{
			return StatusCommand;
		}
		public static ReaderCommand GetExecuteCommand()
		{
			return ExecuteCommand;
		}
		public static ReaderCommand GetAbortCommand()
		{
			return AbortCommand;
		}
		/// <summary>
		/// From here on each builder returns a new ReaderCommand, so callers append their
		/// parameters to CommandString directly. The second argument is the response timeout in
		/// milliseconds, and '&gt;' marks the end of a response.
		/// </summary>
		public static ReaderCommand GetQueueCommand()
		{
			return new ReaderCommand("!QUEUE", 5000, TerminatingChar);
		}
		public static ReaderCommand GetConfigCommand()
		{
			return new ReaderCommand("!CONFIG", 5000, TerminatingChar);
		}
		public ReaderCommand GetNvramCommand()
		{
			return new ReaderCommand("!NVRAM", 10000, TerminatingChar);
		}
		public static ReaderCommand ReadHeadCommand()
		{
			return new ReaderCommand("!READHEAD", 10000, TerminatingChar);
		}
		public static ReaderCommand ReadOrderCommand()
		{
			return new ReaderCommand("!READORDER", 10000, TerminatingChar);
		}
		public static ReaderCommand PlateInfoCommand()
		{
			return new ReaderCommand("!PLATEINFO", 10000, TerminatingChar);
		}
		public static ReaderCommand DetectorSettingsCommand()
		{
			return new ReaderCommand("!DETECTORSETTINGS", 10000, TerminatingChar);
		}
		public static ReaderCommand LightSourceCommand()
		{
			return new ReaderCommand("!LIGHTSOURCE", 10000, TerminatingChar);
		}
		public static ReaderCommand InjectorCommand()
		{
			return new ReaderCommand("!INJECTOR", 10000, TerminatingChar);
		}
		public static ReaderCommand InjectorOffsetsCommand()
		{
			return new ReaderCommand("!INJECTOROFFSETS", 10000, TerminatingChar);
		}
		public static ReaderCommand InjectorSettingsCommand()
		{
			return new ReaderCommand("!INJECTORSETTINGS", 10000, TerminatingChar);
		}
		public static ReaderCommand ShakeSettingsCommand()
		{
			return new ReaderCommand("!SHAKESETTINGS", 10000, TerminatingChar);
		}
		public static ReaderCommand MapCommand()
		{
			return new ReaderCommand("!MAP", 10000, TerminatingChar);
		}
		public static ReaderCommand ApertureCommand()
		{
			return new ReaderCommand("!APERTURE", 10000, TerminatingChar);
		}
		public static ReaderCommand ResetCommand()
		{
			return new ReaderCommand("!RESET", 10000, TerminatingChar);
		}
		public static ReaderCommand TransferCommand()
		{
			return new ReaderCommand("!TRANSFER", 25000, TerminatingChar);
		}
		public static ReaderCommand UserNumCommand()
		{
			return new ReaderCommand("!usernum", 5000, TerminatingChar);
		}

		public ReaderCommand GetVersionCommand()
		{
			return new ReaderCommand("!VERSION", 5000, TerminatingChar);
		}

		/// <summary>
		/// Base for every ACTION line. The builders append ' {sequence} {TYPE} {parameters}' to it.
		/// </summary>
		private static ReaderCommand ActionCommand()
		{
			return new ReaderCommand("!ACTION", 5000, TerminatingChar); //long enough to query for action status
		}

		public ReaderCommand GetTemperatureCommand()
		{
			return new ReaderCommand("!TEMP", 5000, TerminatingChar);
		}
		public ReaderCommand GetBarcodeCommand()
		{
			return new ReaderCommand("!BARCODE", 5000, TerminatingChar); // 5s should be enough for a user to scan a barcode
		}
		/// <summary>
		/// Carries no command text, only the timeout and the '&gt;' terminator.
		/// </summary>
		public static ReaderCommand EmptyCommand()
		{
			return new ReaderCommand("", 5000, TerminatingChar);
		}
		public static ReaderCommand SerialNumberCommand()
		{
			return new ReaderCommand("!SERIALNUMBER", 5000, TerminatingChar);
		}
		/// <summary>
		/// actionNo is 1-based, so action 3 reads index 2. A number beyond the array length returns
		/// 0, and so does any action before a read has been built, because the arrays are then all
		/// zero.
		/// </summary>
		public int GetNumberOfReadsBeforeAction(int actionNo)
		{
			if (_mReadsBeforeAction.Length < actionNo)
			{
				return 0;
			}

			return _mReadsBeforeAction[(actionNo - 1)];
		}

		/// <summary>
		/// Entry point for a measurement run. Luminescence Kinetic and FastKinetic reads go to
		/// dedicated builders. Every other mode and type takes the generic path, which emits the
		/// fixed config numbers 1, 2 and 3 before the actions.
		/// </summary>
		public Collection<ReaderCommand> GetReadCommands()
		{
			// intialize read/inject config status
			PInjectMapIsValid = true;
			// Both flags start true and are cleared only while building config blocks whose
			// injection map turns out empty. The counters are recreated so no counts from an
			// earlier run carry over.
			MInjectMapIsValid = true;
			_mReadsPerAction = new int[MaxNumberOfActions];
			_mReadsBeforeAction = new int[MaxNumberOfActions];

			if (Settings.ReadModeSpecL == ReadModeSpecL.Luminescence)
			{
				if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
				{
					return GetLumiKineticReadCommands();
				}

				if (Settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
				{
					return GetLumiFastKineticReadCommands();
				}
			}

			// Order matters here. GetAllConfigCommands runs before GetAllActionCommands because
			// building the P and M configs is what clears PInjectMapIsValid or MInjectMapIsValid,
			// and the action builders skip any injection step whose flag is false.
			var readCommands = GetClearAllCommands();
			AddCommandToList(readCommands, GetPlateInfoCommand());
			AddCommandToList(readCommands, GetReadOrderCommand());
			AddCommandsToList(readCommands, GetAllConfigCommands());
			AddCommandsToList(readCommands, GetAllActionCommands());

			return readCommands;
		}

		/// <summary>
		/// This method constructs the luminescence kinetic read commands: plate info, read order, config, map and action commands.
		/// </summary>
		/// <returns>list of commands</returns>
		/// <exception cref="InvalidDataException"></exception>
		private Collection<ReaderCommand> GetLumiKineticReadCommands()
		{
			// CalculateSpecLNumberOfReads(true) gives the kinetic read count. Fewer than two reads
			// is rejected with InvalidDataException before any command is built.
			var numReads = Settings.CalculateSpecLNumberOfReads(true);
			if (numReads <= 1)
			{
				throw new InvalidDataException(Resources.ErrorAtLeastTwoReadsRequiredForKinetic);
			}

			var commands = GetClearAllCommands();
			AddCommandToList(commands, GetPlateInfoCommand());
			AddCommandToList(commands, GetReadOrderCommand());

			// Unlike the generic path, configs and actions are numbered in the order they are
			// emitted. With shake and pre-injection the shake config is 1, P is 2 and M is 3; with
			// neither, the M config is 1.
			var actionSequenceNumber = 0;
			var configNumber = 0;
			if (Settings.AutomixSettings.ShakeBeforeRead)
			{
				// The shake config holds only a CONFIG line and SHAKESETTINGS, without the read
				// head and detector lines, and its SHAKE action follows it at once.
				commands.Add(GetConfigNumberCommand(++configNumber));
				commands.Add(GetShakeSettingsCommand(SpecLConfigType.Shake));
				var command = ActionCommand();
				command.CommandString += string.Format(" {0} SHAKE {1}", ++actionSequenceNumber, configNumber);
				commands.Add(command);
			}

			//configure PInj
			var configNumPInj = 0;
			// configNumPInj stays 0 without pre-injection, and it is used only in branches guarded
			// by DoPreInject.
			if (Settings.DoPreInject)
			{
				configNumPInj = ++configNumber;
				AddCommandsToList(commands, GetConfigCommandsForPInjRead(configNumPInj));
			}

			//configure MInj
			var configNumMInj = ++configNumber;
			// The M config is always built because it carries the READ map, and it throws if the
			// read area is empty.
			AddCommandsToList(commands, GetConfigCommandsForMInjRead(configNumMInj));

			var numberOfReads = 0;
			if (Settings.DoPreInject || Settings.DoMeasureInject)
			{
				var oneWay = false;
				// The measurement time is converted to milliseconds and printed with F0, so 0.5 s
				// prints 500. The interval stays in seconds. Every read shakes before it (EVERY)
				// when ShakeBeforeRead is set.
				var measurementTime = ((SpectraMaxLTimeBasedSettings)Settings.TimeBasedSettings).MainMeasurementTimeInSeconds * 1000;
				var readInterval = Settings.TimeBasedSettings.TimeIntervalInSeconds;
				var shakeString = Settings.AutomixSettings.ShakeBeforeRead ? "EVERY" : "NO";
				if (Settings.DoPreInject)
				{
					//1) baseline reads
					if (Settings.BaselinePReads > 0)
					{
						// Baseline before the P injection: a plain READ on the P config with 0 in
						// the injection-delay field. numberOfReads holds the running read total,
						// so each action's first read index is saved with that action.
						var actionNum = ++actionSequenceNumber;
						var reads = Settings.BaselinePReads;
						var readsParams = string.Format(" {0} READ {1} {2} 0 {3:F0}", actionNum, configNumPInj, reads, measurementTime) +
							string.Format(" 0 {0:F0} {1}", readInterval, shakeString);
						var actionCommand = ActionCommand();
						actionCommand.CommandString += readsParams;
						commands.Add(actionCommand);
						SaveNumberOfReads(actionNum, reads, numberOfReads);
						numberOfReads += reads;
					}

					//2) 
					var pinjAction = ++actionSequenceNumber;
					// The INJ_READ after the P injection takes BaselineMReads reads when a
					// measurement injection follows and at least one baseline M read is set, and 1
					// read otherwise. For example, BaselineMReads 4 with DoMeasureInject gives 4
					// reads.
					var numPReads = !Settings.DoMeasureInject || (Settings.BaselineMReads < 1) ? 1 : Settings.BaselineMReads; //this number is to countercat the injection skip at the end
					var injectorSettings = Settings.InjectionSettings.PInjectorSettings;
					// The injection delay goes from seconds to milliseconds. Shake-after-injection
					// is YES only when the P injector shake time is positive.
					var injDelay = injectorSettings.InjectionDelay * 1000;
					var injVolume = injectorSettings.InjectorVolume;
					var shakeAfterInj = injectorSettings.ShakeTime > 0 ? "YES" : "NO";
					// Field order: sequence, INJ_READ, config, reads, 0, measurement ms, delay ms,
					// volume, shake-after, interval in seconds, shake-before.
					var readsParams1 = string.Format(" {0} INJ_READ {1} {2} 0 {3:F0}", pinjAction, configNumPInj, numPReads, measurementTime) +
									string.Format(" {0:F0} {1} {2} {3:F0} {4}", injDelay, injVolume, shakeAfterInj, readInterval, shakeString);
					var command1 = ActionCommand();
					command1.CommandString += readsParams1;
					commands.Add(command1);

					// oneWay marks a pre-injection without a measurement injection. In that case
					// the final READ takes one read fewer than numReads.
					oneWay = !Settings.DoMeasureInject;
					// Example: 3 baseline reads followed by 1 INJ_READ read saves reads-before 0
					// for the baseline action and 3 for this action, which leaves the total at 4.
					SaveNumberOfReads(pinjAction, numPReads, numberOfReads);
					numberOfReads += numPReads;
				}

				if (Settings.DoMeasureInject)
				{
					var minjAction = ++actionSequenceNumber;
					// The M INJ_READ takes the full kinetic count and ends the counting, so
					// numberOfReads is not advanced after it.
					var numMReads = numReads;
					var injectorSettings = Settings.InjectionSettings.MInjectorSettings;
					var minjDelay = injectorSettings.InjectionDelay; // M inject delay is always same as the plate can't move forward
					var injDelay = minjDelay * 1000;
					var injVolume = injectorSettings.InjectorVolume;
					var shakeAfterInj = injectorSettings.ShakeTime > 0 ? "YES" : "NO";
					var readsParams2 = string.Format(" {0} INJ_READ {1} {2} 0 {3:F0}", minjAction, configNumMInj, numMReads, measurementTime) +
									string.Format(" {0:F0} {1} {2} {3:F0} {4}", injDelay, injVolume, shakeAfterInj, readInterval, shakeString);
					var command2 = ActionCommand();
					command2.CommandString += readsParams2;

					commands.Add(command2);
					SaveNumberOfReads(minjAction, numMReads, numberOfReads);
				}
				else
				{
					// Without a measurement injection, the remaining reads are a plain READ on the
					// M config. For example, numReads 20 with oneWay gives 19 reads here.
					var minjAction = ++actionSequenceNumber;
					var numMReads = numReads;
					if (oneWay) { numMReads--; } //take one away because we just read baseline M

					var readsParams3 = string.Format(" {0} READ {1} {2} 0 {3:F0}", minjAction, configNumMInj, numMReads, measurementTime) +
									   string.Format(" 0 {0:F0} {1}", readInterval, shakeString);
					var command = ActionCommand();
					command.CommandString += readsParams3;

					commands.Add(command);
					SaveNumberOfReads(minjAction, numMReads, numberOfReads);
				}
			}
			else
			{
				// No injection at all: one generic READ action on the M config. GetReadActionParam
				// records its read count, and its reads-before is 0.
				var readAction = ++actionSequenceNumber;
				commands.Add(GetActionCommand(readAction, SpecLActionType.Read, configNumMInj));
				_mReadsBeforeAction[(readAction - 1)] = 0;
			}

			// Every sequence ends with a DONE action numbered one past the last step.
			var cmd = ActionCommand();
			cmd.CommandString += string.Format(" {0} DONE", ++actionSequenceNumber);
			commands.Add(cmd);

			return commands;
		}

		/// <summary>
		/// Records both counters for a 1-based action number. The caller advances its running total
		/// afterwards.
		/// </summary>
		private void SaveNumberOfReads(int thisActionNo, int numReads, int numberOfReads)
		{
			_mReadsPerAction[(thisActionNo - 1)] = numReads;
			_mReadsBeforeAction[(thisActionNo - 1)] = numberOfReads;
		}

		/// <summary>
		/// This method constructs the luminescence fast kinetic read commands: plate info, read order, config, map and action commands.
		/// </summary>
		/// <returns>list of commands</returns>
		/// <exception cref="InvalidDataException"></exception>
		private Collection<ReaderCommand> GetLumiFastKineticReadCommands()
		{
			// Uses the same config layout and numbering as GetLumiKineticReadCommands, but it has
			// no minimum read count and sends 0 as the read interval. The differences lie in the
			// injection actions.
			var commands = GetClearAllCommands();
			AddCommandToList(commands, GetPlateInfoCommand());
			AddCommandToList(commands, GetReadOrderCommand());

			var actionSequenceNumber = 0;
			var configNumber = 0;
			if (Settings.AutomixSettings.ShakeBeforeRead)
			{
				commands.Add(GetConfigNumberCommand(++configNumber));
				commands.Add(GetShakeSettingsCommand(SpecLConfigType.Shake));
				var command = ActionCommand();
				command.CommandString += string.Format(" {0} SHAKE {1}", ++actionSequenceNumber, configNumber);
				commands.Add(command);
			}

			//configure PInj
			var configNumPInj = 0;
			if (Settings.DoPreInject)
			{
				configNumPInj = ++configNumber;
				AddCommandsToList(commands, GetConfigCommandsForPInjRead(configNumPInj));
			}

			//configure MInj
			var configNumMInj = ++configNumber;
			AddCommandsToList(commands, GetConfigCommandsForMInjRead(configNumMInj));

			var numberOfReads = 0;
			if (Settings.DoPreInject || Settings.DoMeasureInject)
			{
				// measurementTime stays in seconds for the READ_INJ injection point below, while
				// measurementTimeMs is the per-read time sent to the reader.
				var measurementTime = ((SpectraMaxLTimeBasedSettings)Settings.TimeBasedSettings).MainMeasurementTimeInSeconds; //in seconds
				var measurementTimeMs = measurementTime * 1000;
				var shakeString = Settings.AutomixSettings.ShakeBeforeRead ? "EVERY" : "NO";
				if (Settings.DoPreInject)
				{
					//1) baseline reads
					if (Settings.BaselinePReads > 0)
					{
						// Baseline READ on the P config, with both the injection-delay field and
						// the interval field at 0.
						var actionNum = ++actionSequenceNumber;
						var reads = Settings.BaselinePReads;
						var readsParams = string.Format(" {0} READ {1} {2} 0 {3:F0}", actionNum, configNumPInj, reads, measurementTimeMs) +
											string.Format(" 0 0 {0}", shakeString);
						var actionCommand = ActionCommand();
						actionCommand.CommandString += readsParams;
						commands.Add(actionCommand);
						SaveNumberOfReads(actionNum, reads, numberOfReads);
						numberOfReads += reads;
					}

					//2) 
					var pinjAction = ++actionSequenceNumber;
					// One read after the P injection when a measurement injection follows, and
					// NumberOfTimeSamples reads otherwise. For example, 200 samples without an M
					// injection gives 200.
					var numPReads = Settings.DoMeasureInject ? 1 : Settings.TimeBasedSettings.NumberOfTimeSamples;
					var injectorSettings = Settings.InjectionSettings.PInjectorSettings;
					var injDelay = injectorSettings.InjectionDelay * 1000;
					var injVolume = injectorSettings.InjectorVolume;
					var shakeAfterInj = injectorSettings.ShakeTime > 0 ? "YES" : "NO";
					// Same INJ_READ layout as the kinetic builder, except the interval field is
					// fixed at 0.
					var readsParams1 = string.Format(" {0} INJ_READ {1} {2} 0 {3:F0}", pinjAction, configNumPInj, numPReads, measurementTimeMs) +
									   string.Format(" {0:F0} {1} {2} 0 {3}", injDelay, injVolume, shakeAfterInj, shakeString);
					var command1 = ActionCommand();
					command1.CommandString += readsParams1;
					commands.Add(command1);

					SaveNumberOfReads(pinjAction, numPReads, numberOfReads);
					numberOfReads += numPReads;
				}

				if (Settings.DoMeasureInject)
				{
					var minjAction = ++actionSequenceNumber;
					// A READ_INJ action reads a baseline, injects during that same action, then
					// keeps reading. When a pre-injection ran, one baseline read is dropped, and
					// the count is clamped at 0.
					var baselineMReads = Settings.BaselineMReads;
					if (Settings.DoPreInject)
					{
						baselineMReads--; //injection of plate happens
					}
					if (baselineMReads < 0)
					{
						baselineMReads = 0; //in case division gives -ve number
					}
					// Example: 100 time samples and BaselineMReads 5 with pre-injection give 4
					// baseline reads and 104 reads in total.
					var numMReads = Settings.TimeBasedSettings.NumberOfTimeSamples + baselineMReads;
					// The injection point in milliseconds is the baseline read count times the
					// read time plus 0.02 s per read. For example, 0.1 s reads and 4 baseline
					// reads give (0.1 + 0.02) x 4 x 1000 = 480.
					var interval = (measurementTime + 0.02) * baselineMReads * 1000;

					// Field order: sequence, READ_INJ, config, reads, 0, read ms, injection point
					// ms, M injector volume. There are no shake or interval fields.
					var readsParams2 = string.Format(" {0} READ_INJ {1} {2} 0 {3:F0} {4:F0} {5}", minjAction, configNumMInj, numMReads, measurementTimeMs, interval, Settings.InjectionSettings.MInjectorSettings.InjectorVolume);
					var command2 = ActionCommand();
					command2.CommandString += readsParams2;
					commands.Add(command2);

					SaveNumberOfReads(minjAction, numMReads, numberOfReads);
				}
			}
			else
			{
				// No injection: a generic READ on the M config, with reads-before set to the
				// total, which is still zero.
				var readAction = ++actionSequenceNumber;
				commands.Add(GetActionCommand(readAction, SpecLActionType.Read, configNumMInj));
				_mReadsBeforeAction[(readAction - 1)] = numberOfReads;
			}

			var cmd = ActionCommand();
			cmd.CommandString += string.Format(" {0} DONE", ++actionSequenceNumber);
			commands.Add(cmd);

			return commands;
		}

		/// <summary>
		/// This method constructs all action commands based on the ReadMode and ReadType settings.
		/// </summary>
		/// <returns>the list of commands </returns>
		public Collection<ReaderCommand> GetAllActionCommands()
		{
			// Every mode other than Luminescence uses the dual-wave action builder.
			if (Settings.ReadModeSpecL != ReadModeSpecL.Luminescence)
			{
				return GetAllActionCommandsLumiDualWave();
			}

			return GetAllActionCommandsLumi();
		}

		/// <summary>
		/// Builds the generic luminescence action list against the fixed config numbers from
		/// GetAllConfigCommands: 1 for P, 2 for M and the read, 3 for the shake. Actions are
		/// numbered from 1, with a pre-shake when ShakeBeforeRead is set and the type is not
		/// Kinetic. An injection step is included only while its map flag is still true. The
		/// Kinetic and FastKinetic cases, which GetReadCommands routes elsewhere, build their list
		/// and then throw InvalidDataException.
		/// </summary>
		private Collection<ReaderCommand> GetAllActionCommandsLumi()
		{
			var commands = new Collection<ReaderCommand>();
			var actionSequenceNumber = 1;
			if (Settings.ReadTypeSpecL != ReadTypeSpecL.Kinetic && Settings.AutomixSettings.ShakeBeforeRead)
			{
				AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.Shake, 3));
			}

			switch (Settings.ReadTypeSpecL)
			{
				case ReadTypeSpecL.Endpoint:
					// Endpoint: an optional P injection, then on config 2 either an injecting read
					// or a plain read, then DONE.
					if (PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjP, 1));
					}

					if (MInjectMapIsValid && Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjRead, 2));
					}
					else
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.Read, 2));
					}

					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					break;

				case ReadTypeSpecL.DualRead:
					// DualRead reads twice, first on config 1 (which uses the pre-measurement
					// time) and then on config 2. Each read is an INJ_READ when its injection is
					// enabled and mapped.
					if (PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjRead, 1));
					}
					else
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.Read, 1));
					}

					if (MInjectMapIsValid && Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjRead, 2));
					}
					else
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.Read, 2));
					}

					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					break;

				case ReadTypeSpecL.Kinetic:
					//if doing kinetic w/ injection and without measurements then read baseline w/ PK config                                
					if (Settings.DoPreInject)
					{
						if (Settings.BaselinePReads > 0)
						{
							AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.ReadBaseline, 1));
						}
					}
					else
					{
						if (Settings.DoMeasureInject && Settings.BaselineMReads > 0)
						{
							AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.ReadBaseline, 2));
						}
					}

					if (PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjRead, 1));
					}

					if (MInjectMapIsValid && Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjRead, 2));
					}

					if (!Settings.DoPreInject && !Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.Read, 2));
					}

					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					throw new InvalidDataException("Code execution error: we should not be here");

				case ReadTypeSpecL.FastKinetic:
					if (Settings.DoPreInject)
					{
						if (Settings.BaselinePReads > 0)
						{
							AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.ReadBaseline, 1));
						}
					}

					if (!PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjRead, 1));
					}

					if (!MInjectMapIsValid && Settings.DoMeasureInject)
					{
						if (Settings.BaselineMReads > 0)
						{
							AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.ReadInj, 2));
						}
					}

					AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.Read, 2));
					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					throw new InvalidDataException("Code execution error: we should not be here");

				default:
					throw new InvalidDataException("Unknown ReadType - we should not get here");
			}

			// Rebuilds the reads-before counters from the per-action counts written while each
			// action was formatted.
			CalculatedAccumulatedReadsBeforeActions();

			return commands;
		}

		/// <summary>
		/// Prefix sum over all ten slots. Per-action counts 1, 10, 5, 0 ... give reads-before 0, 1,
		/// 11, 16, 16 .... Shake, InjP, InjM and Done actions record no count, so they add whatever
		/// their slot holds, which is 0 after GetReadCommands resets the arrays.
		/// </summary>
		private void CalculatedAccumulatedReadsBeforeActions()
		{
			//now let's calculate the action order 
			var startingRead = 0;
			for (var i = 0; i < MaxNumberOfActions; i++) // 10 is max number of actions
			{
				_mReadsBeforeAction[i] = startingRead;
				startingRead += _mReadsPerAction[i];
			}
		}

		/// <summary>
		/// Action list for non-luminescence modes, on the same fixed config numbers. Reads go
		/// through GetDualWaveActionParam. Kinetic injects with DualWaveInjRead, and the other
		/// types use separate InjP and InjM steps.
		/// </summary>
		private Collection<ReaderCommand> GetAllActionCommandsLumiDualWave()
		{
			var commands = new Collection<ReaderCommand>();
			var actionSequenceNumber = 1;
			if (Settings.ReadTypeSpecL != ReadTypeSpecL.Kinetic && Settings.AutomixSettings.ShakeBeforeRead)
			{
				AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.Shake, 3));
			}

			switch (Settings.ReadTypeSpecL)
			{
				case ReadTypeSpecL.Endpoint:
					if (PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjP, 1));
					}

					if (MInjectMapIsValid && Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjM, 2));
					}

					// Endpoint takes a single dual-wave read on config 1 after any injections.
					AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWave, 1));
					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					break;

				case ReadTypeSpecL.DualRead:
					if (PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjP, 1));
					}

					// DualRead takes a first dual-wave read on config 1 before the M injection and
					// a second one on config 2 after it.
					AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWave, 1));
					if (MInjectMapIsValid && Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjM, 2));
					}

					AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWave, 2));
					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					break;

				case ReadTypeSpecL.Kinetic:

					//if doing kinetic w/ injection and without measurements then read baseline w/ PK config                                
					if (Settings.DoPreInject)
					{
						if (Settings.BaselinePReads > 0)
						{
							AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWaveBaseline, 1));
						}
					}
					else if (Settings.DoMeasureInject && Settings.BaselineMReads > 0)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWaveBaseline, 2));
					}

					if (PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWaveInjRead, 1));
					}

					if (MInjectMapIsValid && Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWaveInjRead, 2));
					}
					if (!Settings.DoPreInject && !Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWave, 2));
					}

					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					break;

				case ReadTypeSpecL.FastKinetic:
					// FastKinetic runs baseline P, P injection, baseline M, M injection and the
					// final dual-wave read in that order. Every step is optional except the final
					// read.
					if (Settings.DoPreInject && Settings.BaselinePReads > 0)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWaveBaseline, 1));
					}

					if (PInjectMapIsValid && Settings.DoPreInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjP, 1));
					}

					if (Settings.DoMeasureInject && Settings.BaselineMReads > 0)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWaveBaseline, 2));
					}

					if (MInjectMapIsValid && Settings.DoMeasureInject)
					{
						AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.InjM, 2));
					}

					AddCommandToList(commands, GetActionCommand(actionSequenceNumber++, SpecLActionType.DualWave, 2));
					AddCommandToList(commands, GetActionCommand(actionSequenceNumber, SpecLActionType.Done, 0));
					break;

				default:
					throw new InvalidDataException("Unknown ReadType - we should not get here");
			}

			CalculatedAccumulatedReadsBeforeActions();

			return commands;
		}

		/// <summary>
		/// Dispatches to the parameter formatter for the action type and appends the result to a
		/// fresh ACTION command; the read formatters also record the action's read count. A type
		/// missing from the switch leaves the parameters empty, which gives a bare !ACTION.
		/// </summary>
		private ReaderCommand GetActionCommand(int actionSeq, SpecLActionType actionType, int configNo)
		{
			var param = string.Empty;
			switch (actionType)
			{
				case SpecLActionType.Shake:
					param = string.Format(" {0} SHAKE {1}", actionSeq, configNo);
					break;
				case SpecLActionType.Read:
					param = GetReadActionParam(actionSeq, configNo);
					break;
				case SpecLActionType.ReadBaseline:
					param = GetReadBaselineActionParam(actionSeq, configNo);
					break;
				case SpecLActionType.InjP:
					param = GetInjectActionParam(actionSeq, configNo);
					break;
				case SpecLActionType.InjM:
					param = GetMInjectActionParam(actionSeq, configNo);
					break;
				case SpecLActionType.Done:
					param = string.Format(" {0} DONE", actionSeq);
					break;

				case SpecLActionType.InjRead:
				case SpecLActionType.ReadInj:
					param = GetReadInjectActionParam(actionSeq, actionType, configNo);
					break;

				case SpecLActionType.DualWave:
				case SpecLActionType.DualWaveBaseline:
					param = GetDualWaveActionParam(actionSeq, actionType, configNo);
					break;

				case SpecLActionType.DualWaveInjRead:
					param = GetDualWaveInjReadActionParam(actionSeq, actionType, configNo);
					break;
			}

			var command = ActionCommand();
			command.CommandString += param;
			return command;
		}

		/// <summary>
		/// Formats a READ action as ' seq READ config reads 0 readMs delayMs intervalS shake'.
		/// </summary>
		private string GetReadActionParam(int actionSeq, int configNo)
		{
			// Records the generic read count. Both DualRead reads get the same count, because each
			// call computes it the same way.
			var numReads = Settings.CalculateSpecLNumberOfReads(true);
			_mReadsPerAction[actionSeq - 1] = numReads;

			double readTime;
			var timeSettings = Settings.TimeBasedSettings as SpectraMaxLTimeBasedSettings;
			// DualRead's first read (config 1) uses the pre-measurement time, and every other read
			// uses the main time. Milliseconds are truncated to int, so 0.25 s becomes 250.
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.DualRead && configNo == 1)
			{
				readTime = timeSettings.PreMeasurementTimeInSeconds;
			}
			else
			{
				readTime = timeSettings.MainMeasurementTimeInSeconds;
			}

			int readIntTime = (int)(1000 * readTime);

			var commandParam = string.Format(" {0} {1} {2} {3} {4} {5}", actionSeq, "READ", configNo, numReads, 0, readIntTime);

			#region add InjectionDelay (msec), readInterval, shakebefroeRead
			var injectionSettings = Settings.InjectionSettings;
			double injectionDelay = 0;
			// For DualRead, the P injector delay applies to action 1 only. Every other read takes
			// the M injector delay when a measurement injection is enabled.
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.DualRead && actionSeq == 1)
			{
				if (Settings.DoPreInject)
				{
					injectionDelay = injectionSettings.PInjectorSettings.InjectionDelay;
				}
			}
			else
			{
				if (Settings.DoMeasureInject)
				{
					injectionDelay = injectionSettings.MInjectorSettings.InjectionDelay;
				}
			}

			int readInjectionDelay = (int)(1000 * injectionDelay);

			int readInterval = 0;
			var shakeBeforeRead = "No";

			// Interval and shake mode are set only for Kinetic, and EVERY takes precedence over
			// ONCE when both automix flags are set. Other read types send interval 0 and 'No' from
			// this method.
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
			{
				readInterval = (int)Settings.TimeBasedSettings.TimeIntervalInSeconds;
				if (Settings.AutomixSettings.ShakeBeforeKineticReads)
				{
					shakeBeforeRead = "EVERY";
				}
				else if (Settings.AutomixSettings.ShakeBeforeRead)
				{
					shakeBeforeRead = "ONCE";
				}
			}

			commandParam = commandParam + string.Format(" {0} {1} {2}", readInjectionDelay, readInterval, shakeBeforeRead);
			#endregion

			return commandParam;
		}

		/// <summary>
		/// Formats a baseline READ. Config 1 takes BaselinePReads and any other config takes
		/// BaselineMReads. The injection delay is 0, and unlike GetReadActionParam the shake mode
		/// is set for every read type.
		/// </summary>
		private string GetReadBaselineActionParam(int actionSeq, int configNo)
		{
			var numReads = configNo == 1 ? Settings.BaselinePReads : Settings.BaselineMReads;
			_mReadsPerAction[actionSeq - 1] = numReads;

			var readTime = ((SpectraMaxLTimeBasedSettings)Settings.TimeBasedSettings).MainMeasurementTimeInSeconds;
			var readIntTime = (int)(1000 * readTime);

			var commandParam = string.Format(" {0} {1} {2} {3} {4} {5}", actionSeq, "READ", configNo, numReads, 0, readIntTime);

			#region add InjectionDelay (msec), readInterval, shakebefroeRead
			var injectionDelay = 0;

			var readInterval = 0;
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
			{
				readInterval = (int)Settings.TimeBasedSettings.TimeIntervalInSeconds;
			}

			var shakeBeforeRead = "No";
			if (Settings.AutomixSettings.ShakeBeforeKineticReads)
			{
				shakeBeforeRead = "EVERY";
			}
			else if (Settings.AutomixSettings.ShakeBeforeRead)
			{
				shakeBeforeRead = "ONCE";
			}

			commandParam = commandParam + string.Format(" {0} {1} {2}", injectionDelay, readInterval, shakeBeforeRead);
			#endregion

			return commandParam;
		}

		/// <summary>
		/// Formats a P injection without a read. The delay stays in seconds and uses '#.00', so 1.5
		/// prints 1.50 and 0 prints .00. Shake-after is YES only on config 1 with a positive P
		/// shake time.
		/// </summary>
		private string GetInjectActionParam(int actionSeq, int configNo)
		{
			var injectionSettings = Settings.InjectionSettings;
			double injectionDelay = 0;
			if (Settings.DoPreInject)
			{
				injectionDelay = injectionSettings.PInjectorSettings.InjectionDelay;
			}

			var injectionVolume = Settings.InjectionSettings.PInjectorSettings.InjectorVolume;
			var shakeAfterInjection = configNo == 1 && injectionSettings.PInjectorSettings.ShakeTime > 0 ? "YES" : "NO";

			const string SimultaneousReads = "NO";
			var commandParam = string.Format(" {0} {1} {2} {3:#.00} {4} {5} 0 {6}", actionSeq, "INJECT", configNo, injectionDelay, injectionVolume, shakeAfterInjection, SimultaneousReads);

			return commandParam;
		}

		/// <summary>
		/// Formats an M injection. The delay is truncated to whole seconds and printed without
		/// decimals, so 1.7 prints 1.
		/// </summary>
		private string GetMInjectActionParam(int actionSeq, int configNo)
		{
			var injectionSettings = Settings.InjectionSettings;
			var injectionDelay = 0;

			if (Settings.DoMeasureInject)
			{
				injectionDelay = (int)injectionSettings.MInjectorSettings.InjectionDelay;
			}

			var injectionVolume = Settings.InjectionSettings.MInjectorSettings.InjectorVolume;
			// The shake decision here reads the M injector's shake time.
			var shakeAfterInjection = injectionSettings.MInjectorSettings.ShakeTime > 0 ? "YES" : "NO";

			const string SimultaneousReads = "NO";
			var commandParam = string.Format(" {0} {1} {2} {3} {4} {5} 0 {6}", actionSeq, "INJECT", configNo, injectionDelay, injectionVolume, shakeAfterInjection, SimultaneousReads);
			return commandParam;
		}

		/// <summary>
		/// Formats INJ_READ and READ_INJ actions. It adjusts the read count, read time, delay and
		/// volume by read type and config, and records the read count before formatting.
		/// </summary>
		private string GetReadInjectActionParam(int actionSeq, SpecLActionType actionType, int configNo)
		{
			var actionTypeString = actionType == SpecLActionType.InjRead ? "INJ_READ" : "READ_INJ";
			var numReads = Settings.CalculateSpecLNumberOfReads(true);
			// A P INJ_READ followed by a measurement injection takes BaselineMReads reads in
			// Kinetic and 1 read in FastKinetic. In other read types it keeps the generic count.
			if (actionType == SpecLActionType.InjRead)
			{
				if (configNo == 1 && Settings.DoMeasureInject)
				{
					if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
					{
						numReads = Settings.BaselineMReads;
					}
					else if (Settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic)
					{
						numReads = 1;
					}
				}
			}
			else
			{
				// A FastKinetic READ_INJ on config 2 adds the baseline reads minus one, for
				// example 100 + 5 - 1 = 104.
				if (Settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic && configNo == 2 && Settings.DoMeasureInject)
				{
					numReads += Settings.BaselineMReads - 1;
				}
			}

			// Every result, including a zero or negative baseline, is raised to at least 1 read.
			if (numReads < 1)
			{
				numReads = 1;
			}

			_mReadsPerAction[actionSeq - 1] = numReads;

			double readTime;
			var timeSettings = Settings.TimeBasedSettings as SpectraMaxLTimeBasedSettings;
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.DualRead && configNo == 1)
			{
				readTime = timeSettings.PreMeasurementTimeInSeconds;
			}
			else
			{
				readTime = timeSettings.MainMeasurementTimeInSeconds;
			}

			int readIntTime = (int)(1000 * readTime);

			var readInjectParam = string.Format(" {0} {1} {2} {3} {4} {5}", actionSeq, actionTypeString, configNo, numReads, 0, readIntTime);

			#region add InjectionDelay (msec), injectionVolume, shakeAfterInjection, readInterval and shakeBeforeRead
			var injectionSettings = Settings.InjectionSettings;
			double injectionDelay = 0;

			// For a FastKinetic READ_INJ, the delay is the injection point in seconds,
			// BaselineMReads x (readTime + 0.02); for example 5 x 0.12 = 0.6 s. Otherwise the P
			// delay is used for config 1 or DualRead action 1, and the M delay for the rest, each
			// only if that injection is enabled.
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic && actionType == SpecLActionType.ReadInj)
			{
				if (Settings.DoMeasureInject)
				{
					injectionDelay = Settings.BaselineMReads * (readTime + 0.02);
				}
			}
			else
			{
				if ((Settings.ReadTypeSpecL == ReadTypeSpecL.DualRead && actionSeq == 1) || configNo == 1)
				{
					if (Settings.DoPreInject)
					{
						injectionDelay = injectionSettings.PInjectorSettings.InjectionDelay;
					}
				}
				else
				{
					if (Settings.DoMeasureInject)
					{
						injectionDelay = injectionSettings.MInjectorSettings.InjectionDelay;
					}
				}
			}

			// The delay is scaled to milliseconds before truncating. For example, 1.56 becomes
			// 1560 ms.
			var injDelay = (int)(1000 * injectionDelay);

			int injectionVolume;
			// The volume follows the same split: the P volume for DualRead action 1 and for config
			// 1, and the M volume otherwise.
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.DualRead && actionSeq == 1)
			{
				injectionVolume = injectionSettings.PInjectorSettings.InjectorVolume;
			}
			else
			{
				injectionVolume = configNo == 1
								? injectionSettings.PInjectorSettings.InjectorVolume
								: injectionSettings.MInjectorSettings.InjectorVolume;
			}

			// READ_INJ appends only the delay and the volume. INJ_READ also appends shake-after,
			// interval and shake-before.
			if (actionType != SpecLActionType.InjRead)
			{
				readInjectParam += string.Format(" {0} {1}", injDelay, injectionVolume);
			}
			else
			{
				var shakeAfterInjection = (configNo == 1 ? injectionSettings.PInjectorSettings.ShakeTime : injectionSettings.MInjectorSettings.ShakeTime) > 0 ? "YES" : "NO";

				int readInterval = 0;
				var shakeBeforeRead = "No";
				// As in GetReadActionParam, the interval and shake-before fields are set only for
				// Kinetic.
				if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
				{
					readInterval = (int)Settings.TimeBasedSettings.TimeIntervalInSeconds;
					if (Settings.AutomixSettings.ShakeBeforeKineticReads)
					{
						shakeBeforeRead = "EVERY";
					}
					else if (Settings.AutomixSettings.ShakeBeforeRead)
					{
						shakeBeforeRead = "ONCE";
					}
				}

				readInjectParam += string.Format(" {0} {1} {2} {3} {4}", injDelay, injectionVolume, shakeAfterInjection, readInterval, shakeBeforeRead);
			}
			#endregion

			return readInjectParam;
		}

		/// <summary>
		/// Formats INJ_READ for the dual-wave Kinetic path using the main measurement time. A P
		/// injection followed by an M injection in Kinetic takes BaselineMReads reads, raised to at
		/// least 1.
		/// </summary>
		private string GetDualWaveInjReadActionParam(int actionSeq, SpecLActionType actionType, int configNo)
		{
			var numReads = Settings.CalculateSpecLNumberOfReads(true);
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
			{
				if (configNo == 1 && Settings.DoMeasureInject)
				{
					numReads = Settings.BaselineMReads;
				}
			}

			if (numReads < 1)
			{
				numReads = 1;
			}

			_mReadsPerAction[actionSeq - 1] = numReads;

			double readTime;
			var timeSettings = Settings.TimeBasedSettings as SpectraMaxLTimeBasedSettings;
			readTime = timeSettings.MainMeasurementTimeInSeconds;
			int readIntTime = (int)(1000 * readTime);

			var readInjectParam = string.Format(" {0} {1} {2} {3} {4} {5}", actionSeq, "INJ_READ", configNo, numReads, 0, readIntTime);

			#region add InjectionDelay (msec), injectionVolume, shakeAfterInjection, readInterval and shakeBeforeRead
			var injectionSettings = Settings.InjectionSettings;
			double injectionDelay = 0;

			// The delay is taken from the injector that matches the config number. It stays 0 when
			// that injection is disabled, and for any config other than 1 or 2.
			if (Settings.DoPreInject && configNo == 1)
			{
				injectionDelay = injectionSettings.PInjectorSettings.InjectionDelay;
			}
			else if (Settings.DoMeasureInject && configNo == 2)
			{
				injectionDelay = injectionSettings.MInjectorSettings.InjectionDelay;
			}

			var injDelay = (int)(1000 * injectionDelay);

			int injectionVolume;

			injectionVolume = configNo == 1
							? injectionSettings.PInjectorSettings.InjectorVolume
							: injectionSettings.MInjectorSettings.InjectorVolume;

			var shakeAfterInjection = (configNo == 1 ? injectionSettings.PInjectorSettings.ShakeTime : injectionSettings.MInjectorSettings.ShakeTime) > 0 ? "YES" : "NO";

			int readInterval = 0;
			var shakeBeforeRead = "No";
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
			{
				readInterval = (int)Settings.TimeBasedSettings.TimeIntervalInSeconds;
				if (Settings.AutomixSettings.ShakeBeforeKineticReads)
				{
					shakeBeforeRead = "EVERY";
				}
				else if (Settings.AutomixSettings.ShakeBeforeRead)
				{
					shakeBeforeRead = "ONCE";
				}
			}

			readInjectParam += string.Format(" {0} {1} {2} {3} {4}", injDelay, injectionVolume, shakeAfterInjection, readInterval, shakeBeforeRead);
			#endregion

			return readInjectParam;
		}

		/// <summary>
		/// Formats dual-wave reads and their baselines. Kinetic sends the action as READ and other
		/// types send DUAL_WAVE; the injection-delay field is always 0.
		/// </summary>
		private string GetDualWaveActionParam(int actionSeq, SpecLActionType actionType, int configNo)
		{
			var actionString = Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic ? "READ" : "DUAL_WAVE";
			var numReads = Settings.CalculateSpecLNumberOfReads(true);
			// In Kinetic and FastKinetic, a baseline action takes BaselinePReads on config 1 or
			// BaselineMReads on config 2 when the matching injection is enabled. Otherwise it
			// keeps the generic count.
			if ((Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic) || (Settings.ReadTypeSpecL == ReadTypeSpecL.FastKinetic))
			{
				if (actionType == SpecLActionType.DualWaveBaseline || actionType == SpecLActionType.ReadBaseline)
				{
					if (Settings.DoPreInject && configNo == 1)
					{
						numReads = Settings.BaselinePReads;
					}

					if (Settings.DoMeasureInject && configNo == 2)
					{
						numReads = Settings.BaselineMReads;
					}
				}
			}

			if (numReads < 1)
			{
				numReads = 1;
			}

			_mReadsPerAction[actionSeq - 1] = numReads;

			double readTime;
			var timeSettings = Settings.TimeBasedSettings as SpectraMaxLTimeBasedSettings;
			switch (Settings.ReadTypeSpecL)
			{
				case ReadTypeSpecL.Endpoint:
				case ReadTypeSpecL.Kinetic:
				case ReadTypeSpecL.FastKinetic:
					readTime = timeSettings.MainMeasurementTimeInSeconds;
					break;
				case ReadTypeSpecL.DualRead:
					// DualRead uses the pre-measurement time for config 1. An unknown read type
					// throws.
					readTime = configNo == 1 ? timeSettings.PreMeasurementTimeInSeconds : timeSettings.MainMeasurementTimeInSeconds;
					break;
				default:
					throw new InvalidDataException("Unknow ReadType - we should not get here");
			}

			int readIntTime = (int)(readTime * 1000);

			var commandParam = string.Format(" {0} {1} {2} {3} {4} {5}", actionSeq, actionString, configNo, numReads, 0, readIntTime);

			#region add readInterval
			var readInterval = 0;
			var shakeBeforeRead = "No";
			if (Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic)
			{
				readInterval = (int)timeSettings.TimeIntervalInSeconds;
				if (Settings.AutomixSettings.ShakeBeforeKineticReads)
				{
					shakeBeforeRead = "EVERY";
				}
				else if (Settings.AutomixSettings.ShakeBeforeRead)
				{
					shakeBeforeRead = "ONCE";
				}
			}

			commandParam = commandParam + string.Format(" {0} {1} {2}", 0, readInterval, shakeBeforeRead);
			#endregion

			return commandParam;
		}

		/// <summary>
		/// Fixed numbering used by the generic action builders: config 1 for the P injection, 2 for
		/// the M injection and the read map, 3 for the pre-read shake, which is emitted only when
		/// ShakeBeforeRead is set. Config 1 is emitted even without pre-injection and then holds
		/// only the basic lines.
		/// </summary>
		public Collection<ReaderCommand> GetAllConfigCommands()
		{
			var commands = GetConfigCommandsForPInjRead(1);
			AddCommandsToList(commands, GetConfigCommandsForMInjRead(2));

			if (Settings.AutomixSettings.ShakeBeforeRead)
			{
				AddCommandsToList(commands, GetConfigCommandsForShake(3));
			}

			return commands;
		}

		/// <summary>
		/// Builds a P config: the basic lines, then, when pre-injecting, injector type, offsets,
		/// settings, the shake settings (dropped when the P shake time is 0) and the PINJECTION
		/// map. An empty map clears PInjectMapIsValid instead of adding a map line.
		/// </summary>
		public Collection<ReaderCommand> GetConfigCommandsForPInjRead(int configNo)
		{
			var commands = GetBasicConfigCommands(configNo);

			if (!Settings.DoPreInject)
			{
				return commands;
			}

			AddCommandsToList(commands, GetInjectorCommands(SpecLConfigType.InjP));
			AddCommandToList(commands, GetShakeSettingsCommand(SpecLConfigType.InjP));
			var pInjMapCmd = GetMapCommand(SpecLConfigType.InjP);
			if (pInjMapCmd == null)
			{
				PInjectMapIsValid = false;
			}
			else
			{
				AddCommandToList(commands, pInjMapCmd);
			}

			return commands;
		}

		/// <summary>
		/// Builds the read config: the basic lines, the READ map, and, when a measurement injection
		/// is enabled, the M injector lines, shake settings and MINJECTION map. An empty M map
		/// clears MInjectMapIsValid.
		/// </summary>
		public Collection<ReaderCommand> GetConfigCommandsForMInjRead(int configNo)
		{
			var commands = GetBasicConfigCommands(configNo);

			var readMapCmd = GetMapCommand(SpecLConfigType.Read); //read Command is special in that it doesn't allow empty map
			if (readMapCmd == null)
			{
				throw new InvalidDataException("Error: ReadArea is empty.");
			}

			AddCommandToList(commands, readMapCmd);

			if (Settings.DoMeasureInject)
			{
				AddCommandsToList(commands, GetInjectorCommands(SpecLConfigType.InjM));
				AddCommandToList(commands, GetShakeSettingsCommand(SpecLConfigType.InjM));
				var mInjMapCmd = GetMapCommand(SpecLConfigType.InjM);
				if (mInjMapCmd == null)
				{
					MInjectMapIsValid = false;
				}
				else
				{
					AddCommandToList(commands, mInjMapCmd);
				}
			}

			return commands;
		}

		/// <summary>
		/// A shake-only config: the basic lines plus the shake settings, which are dropped when the
		/// mix duration truncates to 0.
		/// </summary>
		public Collection<ReaderCommand> GetConfigCommandsForShake(int configNo)
		{
			var commands = GetBasicConfigCommands(configNo);
			AddCommandToList(commands, GetShakeSettingsCommand(SpecLConfigType.Shake));
			return commands;
		}

		/// <summary>
		/// Injector type, offsets and settings, in that order. The settings use the injector's
		/// configured speed and INJECT mode.
		/// </summary>
		private Collection<ReaderCommand> GetInjectorCommands(SpecLConfigType enMapType)
		{
			var commands = new Collection<ReaderCommand>();
			AddCommandToList(commands, GetInjectorTypeCommand(enMapType));
			AddCommandToList(commands, GetInjectorOffsetsCommand(enMapType));
			AddCommandToList(commands, GetInjectorSettingsCommand(enMapType, "INJECT", false));
			return commands;
		}

		/// <summary>
		/// With one PMT the detector is the LUMIC position. With more, it is the primary PMT from
		/// SpecLReadHelper, plus the next index when GetPrimaryPmt returns 2 in Luminescence mode.
		/// Names are upper-cased.
		/// </summary>
		private ReaderCommand GetInjectorTypeCommand(SpecLConfigType enMapType)
		{
			string mapType = (enMapType == SpecLConfigType.InjP ? "P" : "M");
			var pmtIndex = 0;
			string detectorNames;
			if (HardwareInfo.NumberOfInstalledPmts <= 1)
			{
				pmtIndex = HardwareInfo.GetPmtPosition("LUMIC");
				detectorNames = string.Format(" {0}", HardwareInfo.GetPmtName(pmtIndex).ToUpper());
			}
			else
			{
				int readHead = SpecLReadHelper.GetPrimaryPmt(Settings, HardwareInfo, out pmtIndex);
				detectorNames = string.Format(" {0}", HardwareInfo.GetPmtName(pmtIndex).ToUpper());
				if (Settings.ReadModeSpecL == ReadModeSpecL.Luminescence && readHead == 2)
				{
					detectorNames += " " + HardwareInfo.GetPmtName(pmtIndex + 1).ToUpper();
				}
			}

			var command = InjectorCommand();
			command.CommandString += string.Format(" {0} {1}", mapType, detectorNames);
			return command;
		}

		/// <summary>
		/// Only the P injector reads its X/Y offsets from NVRAM; the M injector sends 0 0.
		/// </summary>
		private ReaderCommand GetInjectorOffsetsCommand(SpecLConfigType enMapType)
		{
			double offsetX = 0.0;
			double offsetY = 0.0;

			if (enMapType == SpecLConfigType.InjP)
			{
				offsetX = HardwareProperties.GetPropertyValue(SpecLNvramEnum.injlumipoffx);
				offsetY = HardwareProperties.GetPropertyValue(SpecLNvramEnum.injlumipoffy);
			}

			var command = InjectorOffsetsCommand();
			command.CommandString += string.Format(" {0} {1}", offsetX, offsetY);
			return command;
		}

		/// <summary>
		/// Priming uses the NVRAM prime speed for either injector. Otherwise the speed comes from
		/// the P or M injector settings. injOrWash becomes the last field.
		/// </summary>
		private ReaderCommand GetInjectorSettingsCommand(SpecLConfigType enMapType, string injOrWash, bool isPrime)
		{
			double injSpeed;
			if (isPrime)
			{
				injSpeed = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primespeed);
			}
			else
			{
				injSpeed = enMapType == SpecLConfigType.InjP
					? Settings.InjectionSettings.PInjectorSettings.InjectionSpeed
					: Settings.InjectionSettings.MInjectorSettings.InjectionSpeed;
			}

			var command = InjectorSettingsCommand();
			command.CommandString += string.Format(" {0} {1}", injSpeed, injOrWash);
			return command;
		}

		/// <summary>
		/// Uses the caller's speed for the P injector but the NVRAM prime speed for the M injector.
		/// </summary>
		private ReaderCommand GetPrimeInjectorSettingsCommand(SpecLConfigType enMapType, int injSpeed)
		{
			var primeSpeed = enMapType == SpecLConfigType.InjP ? injSpeed : HardwareProperties.GetPropertyValue(SpecLNvramEnum.primespeed);
			var command = InjectorSettingsCommand();
			command.CommandString += string.Format(" {0} INJECT", primeSpeed);
			return command;
		}

		/// <summary>
		/// Returns null when there is no shake time, and AddCommandToList and AddCommandsToList
		/// discard that null. For the Shake config the mix duration is truncated to int, so 0.9
		/// gives 0 and no command. Orbital mixing omits the diameter field.
		/// </summary>
		private ReaderCommand GetShakeSettingsCommand(SpecLConfigType enMapType)
		{
			int shakeTime = 0;
			switch (enMapType)
			{
				case SpecLConfigType.InjP:
					shakeTime = Settings.InjectionSettings.PInjectorSettings.ShakeTime;
					break;

				case SpecLConfigType.InjM:
					shakeTime = Settings.InjectionSettings.MInjectorSettings.ShakeTime;
					break;

				case SpecLConfigType.Shake:
					if (Settings.AutomixSettings.ShakeBeforeRead)
					{
						shakeTime = (int)(Settings.AutomixSettings.MixDuration);
					}

					break;
			}

			if (shakeTime == 0)
			{
				return null;
			}

			string shakeType = Settings.AutomixSettings.GetShakeName();
			int shakeSpeed = Settings.AutomixSettings.MixSpeed;
			int shakeDiameter = Settings.AutomixSettings.MixDiameter;
			var command = ShakeSettingsCommand();
			if (Settings.AutomixSettings.MixType == AutomixType.Orbital)
			{
				command.CommandString += string.Format(" {0} {1} {2}", shakeTime, shakeType, shakeSpeed);
			}
			else
			{
				command.CommandString += string.Format(" {0} {1} {2} {3}", shakeTime, shakeType, shakeSpeed, shakeDiameter);
			}
			return command;
		}

		/// <summary>
		/// Turns the well selection for the map type into hex through SpecLMapGenerator, using the
		/// plate rows, columns and drawer orientation. A null or empty hex string returns null,
		/// which callers treat as an empty map.
		/// </summary>
		private ReaderCommand GetMapCommand(SpecLConfigType enMapType)
		{
			var mapName = string.Empty;
			SpectraMaxLWellSelections wellSelection;

			switch (enMapType)
			{
				case SpecLConfigType.Read:
					mapName = "READ";
					wellSelection = (SpectraMaxLWellSelections)Settings.ReadAreaSettings;
					break;

				case SpecLConfigType.InjP:
					mapName = "PINJECTION";
					wellSelection = (SpectraMaxLWellSelections)Settings.InjectionSettings.PInjectorMap;
					break;

				case SpecLConfigType.InjM:
					mapName = "MINJECTION";
					wellSelection = (SpectraMaxLWellSelections)Settings.InjectionSettings.MInjectorMap;
					break;

				default:
					wellSelection = null;
					break;
			}

			var mapStringInHex = SpecLMapGenerator.GetMapInHex(Settings.PlateNumberOfRows, Settings.PlateNumberOfColumns, wellSelection, _mReadPlateOrientation);
			if (string.IsNullOrEmpty(mapStringInHex))
			{
				return null;
			}

			var command = MapCommand();
			command.CommandString += string.Format(" {0} {1}", mapName, mapStringInHex);
			return command;
		}

		/// <summary>
		/// Every config begins with its CONFIG number, the read head, the detector sensitivity and
		/// a NONE light source.
		/// </summary>
		private Collection<ReaderCommand> GetBasicConfigCommands(int configNo)
		{
			return new Collection<ReaderCommand>
			{
				GetConfigNumberCommand(configNo),
				GetReadHeadCommand(),
				GetDetectorSettingsCommand(),
				GetLightSourceCommand(LightSource.None, 0)
			};
		}

		private static ReaderCommand GetConfigNumberCommand(int cmdSeq)
		{
			var command = GetConfigCommand();
			command.CommandString += string.Format(" {0}", cmdSeq);
			return command;
		}

		/// <summary>
		/// With one PMT the head is always ' LumiC'. Otherwise GetPrimaryPmt returns how many
		/// consecutive PMT names to list, starting at its out index; for example 2 from index 3
		/// lists PMTs 3 and 4.
		/// </summary>
		private ReaderCommand GetReadHeadCommand()
		{
			var command = ReadHeadCommand();
			if (HardwareInfo.NumberOfInstalledPmts <= 1)
			{
				command.CommandString += " LumiC";
			}
			else
			{
				int pmtIndex;
				var numberOfPmts = SpecLReadHelper.GetPrimaryPmt(Settings, HardwareInfo, out pmtIndex);
				for (var i = 0; i < numberOfPmts; i++)
				{
					command.CommandString += string.Format(" {0}", HardwareInfo.GetPmtName(pmtIndex + i));
				}
			}

			return command;
		}

		private ReaderCommand GetReadHeadCommand(int pmtIndex)
		{
			var command = ReadHeadCommand();
			command.CommandString += string.Format(" {0}", HardwareInfo.GetPmtName(pmtIndex));
			return command;
		}

		/// <summary>
		/// Lists every installed PMT among indexes 0 to 5.
		/// </summary>
		private ReaderCommand GetAllReadHeadsCommand()
		{
			var command = ReadHeadCommand();
			for (int i = 0; i < 6; i++)
			{
				if (HardwareInfo.HasPmt(i))
				{
					command.CommandString += string.Format(" {0}", HardwareInfo.GetPmtName(i));
				}
			}

			return command;
		}

		/// <summary>
		/// Low maps to LOW, Automatic to AUTO and every other mode to PLAT, followed by ' 1 0'.
		/// </summary>
		private ReaderCommand GetDetectorSettingsCommand()
		{
			var command = DetectorSettingsCommand();
			string sensLevelString;


			if (Settings.SensitivitySettings.PmtMode == PmtModes.Low)
			{
				sensLevelString = "LOW";
			}
			else if (Settings.SensitivitySettings.PmtMode == PmtModes.Automatic)
			{
				sensLevelString = "AUTO"; //NOTE that this mode is not given from the reader GUI; we are using 'platinum mode' as the default mode
			}
			else
			{
				sensLevelString = "PLAT";
			}

			command.CommandString += string.Format(" {0} 1 0", sensLevelString);
			return command;
		}

		/// <summary>
		/// NONE and LAMP are sent as words. Any other source is sent as its LED name, with the
		/// intensity read from NVRAM for that PMT and LED index.
		/// </summary>
		private ReaderCommand GetLightSourceCommand(LightSource source, int pmtIndex)
		{
			var command = LightSourceCommand();
			string sourceString;
			if (source == LightSource.None)
			{
				sourceString = "NONE";
			}
			else if (source == LightSource.Lamp)
			{
				sourceString = "LAMP";
			}
			else
			{
				int ledIndex = SpecLHardwareInfo.GetLedIndex(source);
				var ledName = HardwareInfo.GetLedName(ledIndex);
				var ledIntensity = HardwareProperties.GetLedPropertyValue(SpecLNvramEnum.intensLedLumi, pmtIndex, ledIndex);
				sourceString = string.Format(" {0} {1}", ledName, ledIntensity);
			}
			command.CommandString += string.Format(" {0}", sourceString);
			return command;
		}

		/// <summary>
		/// Clears the queue, the actions and all configs. Every multi-command sequence in this
		/// class starts with these three lines except GetPerformShakeCommands.
		/// </summary>
		public static Collection<ReaderCommand> GetClearAllCommands()
		{
			var commands = new Collection<ReaderCommand>();

			var cmd = GetQueueCommand();
			cmd.CommandString += " CLEAR";
			commands.Add(cmd);

			var cmd2 = ActionCommand();
			cmd2.CommandString += " CLEAR";
			commands.Add(cmd2);

			var cmd3 = GetConfigCommand();
			cmd3.CommandString += " CLEAR ALL";
			commands.Add(cmd3);

			return commands;
		}

		/// <summary>
		/// In landscape, X is the first well's X and Y is negated. In portrait the axes swap, rows
		/// and columns swap, and Y moves to the last column; for example 14.38 + 9 x (12 - 1) =
		/// 113.38. The carriage offsets for the detecting PMT are then added. '#.00' omits a
		/// leading zero, so 0.5 prints .50.
		/// </summary>
		public ReaderCommand GetPlateInfoCommand()
		{
			var plate = Settings.Plate;
			double xOffset;
			double yOffset;
			string plateParam;
			if (_mReadPlateOrientation == DrawerOrientation.Landscape)
			{
				xOffset = plate.CenterOfFirstWellX;
				yOffset = plate.CenterOfFirstWellY * -1;
				plateParam = string.Format("{0} {1} {2:#.00}", plate.NumberOfRows, plate.NumberOfCols,
										  plate.DistanceBetweenWellsX);
			}
			else //portrait
			{
				xOffset = plate.CenterOfFirstWellY;
				yOffset = plate.CenterOfFirstWellX + plate.DistanceBetweenWellsX * (plate.NumberOfCols - 1);
				plateParam = string.Format("{0} {1} {2:#.00}", plate.NumberOfCols, plate.NumberOfRows,
										  plate.DistanceBetweenWellsX);
			}

			int pmtIndex;
			if (HardwareInfo.NumberOfInstalledPmts <= 1)
			{
				pmtIndex = HardwareInfo.GetPmtPosition("LUMIC");
			}
			else
			{
				SpecLReadHelper.GetPrimaryPmt(Settings, HardwareInfo, out pmtIndex);
			}
			xOffset += HardwareProperties.GetCarriageXOffset(_mReadPlateOrientation, pmtIndex);
			yOffset += HardwareProperties.GetCarriageYOffset(_mReadPlateOrientation, pmtIndex);
			var command = PlateInfoCommand();
			command.CommandString += string.Format(" {0:#.00} {1:#.00} {2}", xOffset, yOffset, plateParam);
			return command;
		}

		/// <summary>
		/// The read order is ' {pmtCount}{pmtChar}{L|P}{filters}{PL|WL}'; for example one PMT,
		/// landscape, endpoint gives ' 1' + char + 'L1WL'. With several PMTs it throws when no PMT
		/// is found or the filters fail the compatibility check, and a filter count of 2 gives '2'.
		/// </summary>
		public ReaderCommand GetReadOrderCommand()
		{
			var command = ReadOrderCommand();
			string orderstring;

			if (HardwareInfo.NumberOfInstalledPmts <= 1)
			{
				var pmtFirstIndex = HardwareInfo.GetFirstPmtIndex();
				if (pmtFirstIndex < 0)
				{
					throw new InvalidDataException(Resources.ErrorNoPmtInstalled);
				}

				orderstring = " 1";
				orderstring += GetPmtNameChar(pmtFirstIndex);  
				orderstring += _mReadPlateOrientation == DrawerOrientation.Landscape ? "L" : "P";
				orderstring += "1"; // one well only
                orderstring += Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic ? "PL" : "WL"; // PL for plate kinetic read; WL for wellscan read (endpoint and spectrum)
			}
			else
			{
				int pmtIndex;
				int usedPmt = SpecLReadHelper.GetPrimaryPmt(Settings, HardwareInfo, out pmtIndex);
				if (pmtIndex < 0)
				{
					throw new InvalidDataException(Resources.ErrorNoPmtInstalled);
				}

				orderstring = string.Format(" {0}", usedPmt);
				orderstring += GetPmtNameChar(pmtIndex); 
				orderstring += _mReadPlateOrientation == DrawerOrientation.Landscape ? "L" : "P";
				int filterCount;
				if (!SpecLReadHelper.CheckFiltersAreCompatible(Settings, HardwareInfo, usedPmt, pmtIndex, out filterCount))
				{
					throw new InvalidDataException(Resources.ErrorNoFiltersDualWavelengthNotSupported);
				}
				orderstring += (filterCount == 2) ? "2" : "1";
                orderstring += Settings.ReadTypeSpecL == ReadTypeSpecL.Kinetic ? "PL" : "WL"; // PL for plate kinetic read; WL for wellscan read (endpoint and spectrum
			}

			command.CommandString += orderstring;
			return command;
		}

		/// <summary>
		/// Takes the fifth character of the PMT name, so a name shorter than five characters throws
		/// ArgumentOutOfRangeException. A null HardwareInfo is replaced by a default instance.
		/// </summary>
		private string GetPmtNameChar(int pmtindex)
		{
			if (HardwareInfo == null)
			{
				HardwareInfo = new SpecLHardwareInfo();
			}

			var pmtName = HardwareInfo.GetPmtName(pmtindex);
			var pmtChar = pmtName.Substring(4, 1);
			return pmtChar;
		}

		/// <summary>
		/// Builds an injector wash sequence over the injectors selected by index, with a
		/// single-detector variant when IsPreVersion10400 is set. The total volume is the prime
		/// volume plus 100 per injection, for example 250 + 3 x 100 = 550. emptyLines adds a second
		/// INJECT with the negated prime volume, and plate info, map and read order follow the
		/// actions.
		/// </summary>
		public Collection<ReaderCommand> GetWashInjectorCommands(SpecLConfigType enMapType, bool[] selectedInjectors, int numInjections, bool useWash, bool emptyLines)
		{
			// A null Settings is replaced with defaults so the shared helpers have a settings
			// object to read.
			if (Settings == null)
			{
				Settings = new SpectraMaxLSettings();
			}

			if (HardwareInfo.IsPreVersion10400)
			{
				return GetWashInjectorCommandsForOldFirmware(enMapType, HardwareInfo.GetPmtPosition("LumiC"), numInjections, useWash, emptyLines);
			}
			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));

			var injCmd = InjectorCommand();
			var mapType = enMapType == SpecLConfigType.InjP ? "P" : "M";
			injCmd.CommandString += string.Format(" {0} {1}", mapType, GetDetectorNames(selectedInjectors));
			commands.Add(injCmd);

			var injOrWash = useWash ? "WASH" : "INJECT";
			commands.Add(GetInjectorSettingsCommand(enMapType, injOrWash, true));

			var actionNum = 0;
			double pumpDelay = HardwareProperties.GetPropertyValue(SpecLNvramEnum.pumpdelay);
			double primeVol = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primevol);
			double totalInjVol = primeVol + (numInjections * 100);
			var washCmd = ActionCommand();
			var commandParam = string.Format(" {0} INJECT 1 0 {1} NO {2} YES", ++actionNum, totalInjVol, pumpDelay);
			washCmd.CommandString += commandParam;
			commands.Add(washCmd);
			if (emptyLines)
			{
				var extractCmd = ActionCommand();
				commandParam = string.Format(" {0} INJECT 1 0 -{1} NO 0 NO", ++actionNum, primeVol);
				extractCmd.CommandString += commandParam;
				commands.Add(extractCmd);
			}

			AddDoneCommand(++actionNum, commands);
			AddPlateInfoCommand(commands);
			AddMapCommand(mapType, commands);
			AddReadOrderCommand("6AL1WL", commands);
			return commands;
		}

		/// <summary>
		/// Reads indexes 0 to 5, so selectedInjectors needs at least six entries. Names are joined
		/// by spaces with the trailing space trimmed, and no selection gives an empty string.
		/// </summary>
		private string GetDetectorNames(bool[] selectedInjectors)
		{
			var detectorNames = "";
			for (var i = 0; i < 6; i++)
			{
				if (selectedInjectors[i])
				{
					detectorNames += string.Format("{0} ", HardwareInfo.GetPmtName(i));
				}
			}

			return detectorNames.TrimEnd();
		}

		private static void AddDoneCommand(int actionNum, Collection<ReaderCommand> commands)
		{
			var doneCommand = ActionCommand();
			doneCommand.CommandString += string.Format(" {0} DONE", actionNum);
			commands.Add(doneCommand);
		}

		/// <summary>
		/// Places the plate at the primepos1x/primepos1y NVRAM values.
		/// </summary>
		private void AddPlateInfoCommand(Collection<ReaderCommand> commands)
		{
			var xOffset = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primepos1x);
			var yOffset = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primepos1y);
			var plateInfoCommand = PlateInfoCommand();
			plateInfoCommand.CommandString += string.Format(" {0} {1} 2 3 36", xOffset, yOffset);
			commands.Add(plateInfoCommand);
		}

		/// <summary>
		/// Produces, for example, 'PINJECTION fff fff' for the P injector.
		/// </summary>
		private static void AddMapCommand(string injType, Collection<ReaderCommand> commands)
		{
			var mapCommand = MapCommand();
			mapCommand.CommandString += string.Format(" {0}INJECTION fff fff", injType);
			commands.Add(mapCommand);
		}

		private static void AddReadOrderCommand(string readOrderString, Collection<ReaderCommand> commands)
		{
			var readOrderCommand = ReadOrderCommand();
			readOrderCommand.CommandString += " " + readOrderString;
			commands.Add(readOrderCommand);
		}

		/// <summary>
		/// Prime sequence: like the wash sequence, but the volume is 100 per injection without the
		/// prime volume, and GetPrimeInjectorSettingsCommand picks the speed.
		/// </summary>
		public Collection<ReaderCommand> GetPrimeInjectorCommands(SpecLConfigType enMapType, bool[] selectedInjectors, int numInjections, int primeSpeed)
		{
			if (Settings == null)
			{
				Settings = new SpectraMaxLSettings();
			}


			if (HardwareInfo.IsPreVersion10400)
			{
				return GetPrimeInjectorCommandsForOldFirmware(enMapType, HardwareInfo.GetPmtPosition("LumiC"), numInjections, primeSpeed);
			}
			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));

			var injCmd = InjectorCommand();
			var mapType = enMapType == SpecLConfigType.InjP ? "P" : "M";
			injCmd.CommandString += string.Format(" {0} {1}", mapType, GetDetectorNames(selectedInjectors));
			commands.Add(injCmd);
			commands.Add(GetPrimeInjectorSettingsCommand(enMapType, primeSpeed));

			var actionNum = 0;
			var totalInjVol = numInjections * 100;
			var numInjCmd = ActionCommand();
			double pumpDelay = HardwareProperties.GetPropertyValue(SpecLNvramEnum.pumpdelay);
			var commandParam = string.Format(" {0} INJECT 1 0 {1} NO {2} YES", ++actionNum, totalInjVol, pumpDelay);
			numInjCmd.CommandString += commandParam;
			commands.Add(numInjCmd);
			AddDoneCommand(++actionNum, commands);

			AddPlateInfoCommand(commands);
			AddMapCommand(mapType, commands);
			AddReadOrderCommand("6AL1WL", commands);
			return commands;
		}

		/// <summary>
		/// Reverse sequence: the volume is -100 per injection (3 gives -300), it uses the NVRAM
		/// prime speed, and it sends 0 where the wash sequence puts the pump delay.
		/// </summary>
		public Collection<ReaderCommand> GetReverseInjectorCommands(SpecLConfigType enMapType, bool[] selectedInjectors, int numInjections)
		{
			if (Settings == null)
			{
				Settings = new SpectraMaxLSettings();
			}

			if (HardwareInfo.IsPreVersion10400)
			{
				return GetReverseInjectorCommandsForOldFirmware(enMapType, HardwareInfo.GetPmtPosition("LumiC"), numInjections);
			}
			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));

			var injCmd = InjectorCommand();
			var mapType = enMapType == SpecLConfigType.InjP ? "P" : "M";
			injCmd.CommandString += string.Format(" {0} {1}", mapType, GetDetectorNames(selectedInjectors));
			commands.Add(injCmd);
			commands.Add(GetInjectorSettingsCommand(enMapType, "INJECT", true));

			var actionNum = 0;
			var totalExtractVol = numInjections * -100;
			var reverseCmd = ActionCommand();
			var commandParam = string.Format(" {0} INJECT 1 0 {1} NO 0 NO", ++actionNum, totalExtractVol);
			reverseCmd.CommandString += commandParam;
			commands.Add(reverseCmd);
			AddDoneCommand(++actionNum, commands);

			AddPlateInfoCommand(commands);
			AddMapCommand(mapType, commands);
			AddReadOrderCommand("6AL1WL", commands);
			return commands;
		}

		/// <summary>
		/// IsPreVersion10400 variant: one detector at the given PMT index, plate info at the
		/// primepos1x/primepos1y values, and read order 1CL1WL. Actions start at 1.
		/// </summary>
		private Collection<ReaderCommand> GetWashInjectorCommandsForOldFirmware(SpecLConfigType enMapType, int pmtIndex, int numInjections, bool useWash, bool emptyLines)
		{
			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));

			//injector type command
			commands.Add(GetOldFwInjectorCommand(enMapType, pmtIndex));

			var injOrWash = useWash ? "WASH" : "INJECT";
			commands.Add(GetInjectorSettingsCommand(enMapType, injOrWash, true));

			int actionNum = 1;
			double primeVol = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primevol);
			commands.Add(GetOldFwInjectCommand(actionNum, numInjections, primeVol));

			// A negative prime volume is raised to 0 before the minus sign is written.
			if (emptyLines)
			{
				if (primeVol < 0)
				{
					primeVol = 0; //weird to be -ve
				}

				var extractVol = ActionCommand();
				var commandParam = string.Format(" {0} INJECT 1 0 -{1} NO 0 NO", ++actionNum, primeVol);
				extractVol.CommandString += commandParam;
				commands.Add(extractVol);
			}

			AddDoneCommand(++actionNum, commands);
			commands.Add(GetOldFwPlateInfoCmd());
			commands.Add(GetOldFwMapCommand(enMapType));
			AddReadOrderCommand("1CL1WL", commands);
			return commands;
		}

		/// <summary>
		/// The volume is primeVol + 100 x numInjections, so a negative numInjections gives a
		/// negative volume; for example -3 with 0 prime gives -300.
		/// </summary>
		private ReaderCommand GetOldFwInjectCommand(int actionNum, int numInjections, double primeVol)
		{
			var offset = primeVol + (numInjections * 100);
			var pumpDelay = HardwareProperties.GetPropertyValue(SpecLNvramEnum.pumpdelay);
			var command = ActionCommand();
			var commandParam = string.Format(" {0} INJECT 1 0 {1} NO {2} YES", actionNum, offset, pumpDelay);
			command.CommandString += commandParam;
			return command;
		}

		private ReaderCommand GetOldFwPlateInfoCmd()
		{
			var x = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primepos1x);
			var y = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primepos1y);
			var plateInfo = PlateInfoCommand();
			var commandParam = string.Format(" {0} {1} 1 1 1", x, y);
			plateInfo.CommandString += commandParam;
			return plateInfo;
		}

		private static ReaderCommand GetOldFwMapCommand(SpecLConfigType enMapType)
		{
			var map = MapCommand();
			var mapType = enMapType == SpecLConfigType.InjP ? "P" : "M";
			var commandParam = string.Format(" {0}INJECTION 1", mapType);
			map.CommandString += commandParam;
			return map;
		}

		private ReaderCommand GetOldFwInjectorCommand(SpecLConfigType enMapType, int pmtIndex)
		{
			var command = InjectorCommand();
			var mapType = (enMapType == SpecLConfigType.InjP ? "P" : "M");
			var detectorNames = string.Format(" {0} {1}", mapType, HardwareInfo.GetPmtName(pmtIndex));
			command.CommandString += detectorNames;
			return command;
		}

		/// <summary>
		/// The P injector uses the caller's speed and the M injector the NVRAM prime speed. The
		/// volume is 100 per injection.
		/// </summary>
		private Collection<ReaderCommand> GetPrimeInjectorCommandsForOldFirmware(SpecLConfigType enMapType, int pmtIndex, int numInjections, int primeSpeed)
		{
			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));

			//injector type command
			commands.Add(GetOldFwInjectorCommand(enMapType, pmtIndex));

			//inj settings command
			var injSpeed = InjectorSettingsCommand();
			var primeSpd = enMapType == SpecLConfigType.InjP ? primeSpeed : HardwareProperties.GetPropertyValue(SpecLNvramEnum.primespeed);
			var commandParam = string.Format(" {0} INJECT", primeSpd);
			injSpeed.CommandString += commandParam;
			commands.Add(injSpeed);

			var actionNum = 1;
			commands.Add(GetOldFwInjectCommand(actionNum, numInjections, 0));

			AddDoneCommand(++actionNum, commands);
			commands.Add(GetOldFwPlateInfoCmd());
			commands.Add(GetOldFwMapCommand(enMapType));
			AddReadOrderCommand("1CL1WL", commands);
			return commands;
		}

		/// <summary>
		/// Passes -numInjections so GetOldFwInjectCommand writes a negative volume.
		/// </summary>
		private Collection<ReaderCommand> GetReverseInjectorCommandsForOldFirmware(SpecLConfigType enMapType, int pmtIndex, int numInjections)
		{
			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));

			//injector type command
			commands.Add(GetOldFwInjectorCommand(enMapType, pmtIndex));

			//inj settings command
			var injSpeed = InjectorSettingsCommand();
			var primeSpeed = HardwareProperties.GetPropertyValue(SpecLNvramEnum.primespeed);
			var commandParam = string.Format(" {0} INJECT", primeSpeed);
			injSpeed.CommandString += commandParam;
			commands.Add(injSpeed);

			var actionNum = 1;
			commands.Add(GetOldFwInjectCommand(actionNum, -1 * numInjections, 0));

			AddDoneCommand(++actionNum, commands);
			commands.Add(GetOldFwPlateInfoCmd());
			commands.Add(GetOldFwMapCommand(enMapType));
			AddReadOrderCommand("1CL1WL", commands);
			return commands;
		}

		/// <summary>
		/// Builds a standalone shake-then-read sequence without the clear commands. The duration
		/// goes to milliseconds (2.5 becomes 2500), the mix type is written by its enum name, and
		/// the diameter is empty for orbital mixing. zeroPlateXy writes a zero plate origin;
		/// otherwise the landscape carriage offsets for the LUMIC position are used, and '#0.00'
		/// keeps the leading zero.
		/// </summary>
		public Collection<ReaderCommand> GetPerformShakeCommands(AutomixType mixType, double duration, int diameter, int speed, bool zeroPlateXy)
		{
			var commands = new Collection<ReaderCommand>();
			commands.Add(GetConfigNumberCommand(1));
			var diameterString = mixType == AutomixType.Orbital ? "" : string.Format("{0}", diameter);
			var param = string.Format(" {0} {1} {2} {3}", (int)(duration * 1000), mixType, speed, diameterString);
			commands.Add(CommandCombineWithParamString(ShakeSettingsCommand(), param));
			commands.Add(GetLightSourceCommand(LightSource.None, 0));
			int pmtIndex;
			SpecLReadHelper.GetPrimaryPmt(Settings, HardwareInfo, out pmtIndex);
			commands.Add(CommandCombineWithParamString(ReadHeadCommand(), string.Format(" {0}", HardwareInfo.GetPmtName(pmtIndex))));
			commands.Add(CommandCombineWithParamString(DetectorSettingsCommand(), " LOW 1 0"));
			commands.Add(CommandCombineWithParamString(ActionCommand(), " 1 SHAKE 1"));
			commands.Add(CommandCombineWithParamString(ActionCommand(), " 2 READ 1 1 0 100 0 0 NO"));
			commands.Add(CommandCombineWithParamString(ActionCommand(), " 3 DONE"));

			if (zeroPlateXy)
			{
				double offsetX = 0.0;
				double offsetY = 0.0;
				param = string.Format(" {0:#0.00} {1:#0.00} 8 12 19", offsetX, offsetY);
				commands.Add(CommandCombineWithParamString(PlateInfoCommand(), param));
			}
			else
			{
				pmtIndex = HardwareInfo.GetPmtPosition("LUMIC");
				double offsetX = HardwareProperties.GetCarriageXOffset(DrawerOrientation.Landscape, pmtIndex);
				double offsetY = HardwareProperties.GetCarriageYOffset(DrawerOrientation.Landscape, pmtIndex);
				param = string.Format(" {0:#0.00} {1:#0.00} 8 12 19", offsetX, offsetY);
				commands.Add(CommandCombineWithParamString(PlateInfoCommand(), param));
			}
			commands.Add(CommandCombineWithParamString(MapCommand(), " READ 000 080 000 000 000 000 000 00"));
			commands.Add(CommandCombineWithParamString(ReadOrderCommand(), " 1CL1WL"));
			return commands;
		}

		/// <summary>
		/// Appends to the given command and returns the same instance. Callers pass freshly built
		/// commands here, never one of the shared static ones.
		/// </summary>
		private ReaderCommand CommandCombineWithParamString(ReaderCommand command, string commandParam)
		{
			command.CommandString += commandParam;
			return command;
		}

		/// <summary>
		/// Dark-current sequence: LED1 at intensity 0, the given PMT, PLAT 0 0 detector settings
		/// and the caldarkinttime integration time. Plate info comes from the xalign/yalign values,
		/// and the read order is ' 1{char}L1WL'.
		/// </summary>
		public Collection<ReaderCommand> GetKinstDarkCurrentOffsetCommands(int pmtIndex, int numberReadings)
		{
			if (Settings == null)
			{
				Settings = new SpectraMaxLSettings();
			}

			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));
			commands.Add(CommandCombineWithParamString(LightSourceCommand(), " LED1 0"));
			commands.Add(GetReadHeadCommand(pmtIndex));
			commands.Add(CommandCombineWithParamString(DetectorSettingsCommand(), " PLAT 0 0"));
			var calibrateIntTime = HardwareProperties.GetPropertyValue(SpecLNvramEnum.caldarkinttime);
			commands.Add(CommandCombineWithParamString(ActionCommand(), string.Format(" 1 READ 1 {0} 0 {1} 0 0 No", numberReadings, calibrateIntTime)));
			commands.Add(CommandCombineWithParamString(ActionCommand(), " 2 DONE"));
			var x = HardwareProperties.GetPropertyValue(SpecLNvramEnum.xalign);
			var y = HardwareProperties.GetPropertyValue(SpecLNvramEnum.yalign);
			commands.Add(CommandCombineWithParamString(PlateInfoCommand(), string.Format(" {0:#.00} {1:#.00} 1 1 1", x, y)));
			commands.Add(CommandCombineWithParamString(MapCommand(), " READ 1"));
			var pmtChar = GetPmtNameChar(pmtIndex);  
			commands.Add(CommandCombineWithParamString(ReadOrderCommand(), string.Format(" 1{0}L1WL", pmtChar)));
			return commands;
		}

		/// <summary>
		/// Like the dark-current sequence, but it lights LED {ledNumber} at the given intensity,
		/// uses calledinttime, and positions the plate with GetCalibrateXOffset and
		/// GetCalibrateYOffset.
		/// </summary>
		public Collection<ReaderCommand> GetKinstLedDarkCurrentCommands(int pmtIndex, int numberReadings, int ledNumber, int ledIntensity)
		{
			if (Settings == null)
			{
				Settings = new SpectraMaxLSettings();
			}

			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));
			commands.Add(CommandCombineWithParamString(LightSourceCommand(), string.Format(" LED{0} {1}", ledNumber, ledIntensity)));
			commands.Add(GetReadHeadCommand(pmtIndex));
			commands.Add(CommandCombineWithParamString(DetectorSettingsCommand(), " PLAT 0 0"));
			var calibrateIntTime = HardwareProperties.GetPropertyValue(SpecLNvramEnum.calledinttime);
			commands.Add(CommandCombineWithParamString(ActionCommand(), string.Format(" 1 READ 1 {0} 0 {1} 0 0 No", numberReadings, calibrateIntTime)));
			commands.Add(CommandCombineWithParamString(ActionCommand(), " 2 DONE"));
			var x = GetCalibrateXOffset(pmtIndex);
			var y = GetCalibrateYOffset(pmtIndex);
			commands.Add(CommandCombineWithParamString(PlateInfoCommand(), string.Format(" {0:#.00} {1:#.00} 1 1 1", x, y)));
			commands.Add(CommandCombineWithParamString(MapCommand(), " READ 1"));
			var pmtChar = GetPmtNameChar(pmtIndex);       
			commands.Add(CommandCombineWithParamString(ReadOrderCommand(), string.Format(" 1{0}L1WL", pmtChar)));
			return commands;
		}

		/// <summary>
		/// Sets the light source by casting ledIndex to LightSource; unless the result is None or
		/// Lamp, GetLightSourceCommand goes through the LED lookup. Uses LOW detector sensitivity.
		/// </summary>
		public Collection<ReaderCommand> GetKinstLedLowVoltageCommands(int pmtIndex, int numberReadings, int ledIndex)
		{
			if (Settings == null)
			{
				Settings = new SpectraMaxLSettings();
			}

			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));
			commands.Add(GetLightSourceCommand((LightSource)ledIndex, pmtIndex));
			commands.Add(GetReadHeadCommand(pmtIndex));
			commands.Add(CommandCombineWithParamString(DetectorSettingsCommand(), " LOW 0 0"));
			var calibrateIntTime = HardwareProperties.GetPropertyValue(SpecLNvramEnum.calledinttime);
			commands.Add(CommandCombineWithParamString(ActionCommand(), string.Format(" 1 READ 1 {0} 0 {1} 0 0 No", numberReadings, calibrateIntTime)));
			commands.Add(CommandCombineWithParamString(ActionCommand(), " 2 DONE"));
			var x = GetCalibrateXOffset(pmtIndex);
			var y = GetCalibrateYOffset(pmtIndex);
			commands.Add(CommandCombineWithParamString(PlateInfoCommand(), string.Format(" {0:#.00} {1:#.00} 1 1 1", x, y)));
			commands.Add(CommandCombineWithParamString(MapCommand(), " READ 1"));
			var pmtChar = GetPmtNameChar(pmtIndex);            
			commands.Add(CommandCombineWithParamString(ReadOrderCommand(), string.Format(" 1{0}L1WL", pmtChar)));
			return commands;
		}

		/// <summary>
		/// A single LIGHTSOURCE command, without the clear commands.
		/// </summary>
		public Collection<ReaderCommand> GetLedIntensityCommands(int ledNumber, int ledIntensity)
		{
			var commands = new Collection<ReaderCommand>();
			commands.Add(CommandCombineWithParamString(LightSourceCommand(), string.Format(" LED{0} {1}", ledNumber, ledIntensity)));
			return commands;
		}

		/// <summary>
		/// Reads with every installed PMT. The plate origin sums xalign/yalign, the first well of a
		/// default plate descriptor, a1xland/a1yland and the PMT's opticX/opticY, with the well's Y
		/// subtracted. The read order repeats the PMT count, so 2 PMTs give ' 2' + char + 'L2WL'.
		/// </summary>
		public Collection<ReaderCommand> GetCustomCalibrationCommands(int pmtIndex, int numberOfPmts, int numberReadings)
		{
			var commands = GetClearAllCommands();
			commands.Add(GetConfigNumberCommand(1));
			commands.Add(GetLightSourceCommand(LightSource.None, -1));
			commands.Add(GetAllReadHeadsCommand());
			commands.Add(CommandCombineWithParamString(DetectorSettingsCommand(), " PLAT 0 0"));
			var calibrateIntTime = HardwareProperties.GetPropertyValue(SpecLNvramEnum.calledinttime);
			var param = string.Format(" 1 DUAL_WAVE 1 {0} 0 {1} 0 0 No", numberReadings, calibrateIntTime);
			commands.Add(CommandCombineWithParamString(ActionCommand(), param));
			commands.Add(CommandCombineWithParamString(ActionCommand(), " 2 DONE"));
			var wellDista650 = new SpectraMaxLPlateDescriptor();
			if (!wellDista650.Microplate.MicroplateID.Equals("5000"))
			{
				var dest = wellDista650.GetMicroplateById(96, "5000");
			}
			double x = HardwareProperties.GetPropertyValue(SpecLNvramEnum.xalign) +
				wellDista650.CenterOfFirstWellX +
				HardwareProperties.GetPropertyValue(SpecLNvramEnum.a1xland) +
				HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.opticX, pmtIndex);

			double y = HardwareProperties.GetPropertyValue(SpecLNvramEnum.yalign) -
				wellDista650.CenterOfFirstWellY +
				HardwareProperties.GetPropertyValue(SpecLNvramEnum.a1yland) +
				HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.opticY, pmtIndex);
			commands.Add(CommandCombineWithParamString(PlateInfoCommand(), string.Format(" {0:#.00} {1:#.00} 8 12 9", x, y)));
			commands.Add(CommandCombineWithParamString(MapCommand(), " READ 000 402 000 000 000 000 402 000 "));
			var pmtChar = GetPmtNameChar(pmtIndex);    
			var readOrderString = string.Format(" {0}{1}L{2}WL", numberOfPmts, pmtChar, numberOfPmts);
			commands.Add(CommandCombineWithParamString(ReadOrderCommand(), readOrderString));
			return commands;
		}

		/// <summary>
		/// Sum of the PMT's opticX and the calledx and xalign NVRAM values.
		/// </summary>
		private double GetCalibrateXOffset(int pmtIndex)
		{
			return HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.opticX, pmtIndex) + HardwareProperties.GetPropertyValue(SpecLNvramEnum.calledx) + HardwareProperties.GetPropertyValue(SpecLNvramEnum.xalign);
		}

		private double GetCalibrateYOffset(int pmtIndex)
		{
			return HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.opticY, pmtIndex) + HardwareProperties.GetPropertyValue(SpecLNvramEnum.calledy) + HardwareProperties.GetPropertyValue(SpecLNvramEnum.yalign);
		}

		#endregion
		#region non-public functions and fields

		/// <summary>
		/// Every command uses '&gt;' as its response terminator.
		/// </summary>
		private static readonly char[] TerminatingChar = { '>' };

		// programmatic commands
		private static readonly ReaderCommand ProbeCommand = new ReaderCommand("!", 500, TerminatingChar);
		private static readonly ReaderCommand StatusCommand = new ReaderCommand("!STATUS", 5000, TerminatingChar);// 5 secs to have some redundance and catch lost commands. 
		private static readonly ReaderCommand HardwareCommand = new ReaderCommand("!HARDWARE", 10000, TerminatingChar);// 10s to see if any issues with long responses. 
		private static readonly ReaderCommand ExecuteCommand = new ReaderCommand("!EXECUTE", 10000, TerminatingChar); // allow 10 seconds, no need to wait for returning back to queue control
		private static readonly ReaderCommand AbortCommand = new ReaderCommand("!ABORT", 10000, TerminatingChar);

		/// <summary>
		/// Adds ten templates keyed by command type; Add throws if a key is repeated. Queue and
		/// UserNumber pass an extra constructor argument of 2.
		/// </summary>
		private void ConstructCommandList()
		{
			char[] terminateChar = { '>' };
			mReaderCommands = new Dictionary<ReaderCommandEnum, ReaderCommand>();
			mReaderCommands.Add(ReaderCommandEnum.Calibration, new ReaderCommand("!CALIBRATE", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.Cancel, new ReaderCommand("!CANCEL", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.Clear, new ReaderCommand("!CLEAR", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.Close, new ReaderCommand("!CLOSE", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.EmissionWavelength, new ReaderCommand("!EMWAVELENGTH", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.ExcitationWavelength, new ReaderCommand("!EXWAVELENGTH", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.Open, new ReaderCommand("!OPEN", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.Queue, new ReaderCommand("!QUEUE", 5000, terminateChar, 2));
			mReaderCommands.Add(ReaderCommandEnum.Shake, new ReaderCommand("!SHAKE", 10000, terminateChar));
			mReaderCommands.Add(ReaderCommandEnum.UserNumber, new ReaderCommand("!USER_NUMBER", 10000, terminateChar, 2));
		}

		/// <summary>
		/// Adds the commands to list.
		/// </summary>
		/// <param name="commands">
		/// The commands.
		/// </param>
		/// <param name="commandsToAdd">
		/// The commands to add.
		/// </param>
		private static void AddCommandsToList(Collection<ReaderCommand> commands, Collection<ReaderCommand> commandsToAdd)
		{
			// Null lists are ignored and null entries in commandsToAdd are skipped, so builders
			// can pass optional commands without checking them first.
			if (commands == null || commandsToAdd == null)
			{
				return;
			}

			foreach (var command in commandsToAdd.Where(command => command != null))
			{
				commands.Add(command);
			}
		}

		/// <summary>
		/// Drops null commands, such as shake settings with no shake time.
		/// </summary>
		private static void AddCommandToList(Collection<ReaderCommand> commands, ReaderCommand command)
		{
			if (commands == null || command == null)
			{
				return;
			}

			commands.Add(command);
		}

		/// <summary>
		/// Stays true until GetConfigCommandsForPInjRead finds an empty P injection map;
		/// GetReadCommands resets it.
		/// </summary>
		public bool PInjectMapIsValid { get; private set; } = true;

		/// <summary>
		/// Stays true until GetConfigCommandsForMInjRead finds an empty M injection map;
		/// GetReadCommands resets it.
		/// </summary>
		public bool MInjectMapIsValid { get; private set; } = true;

		#endregion
	}
}
