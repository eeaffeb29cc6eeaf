/*
 * Drives the SpectraMax Plus384 reader: it builds the ordered command sequences for plate, cuvette
 * and path-check reads from the command templates in mReaderCommands, and creates or converts the
 * matching plate or cuvette settings. Carriage speed control depends on firmware version and date,
 * and the result is cached until the reader disconnects. Settings objects built here show carriage
 * speed only when that check passes, and GetCarriageSpeedCommand gives no command otherwise. Y
 * positions for well-scan reads are worked out from the current scan point and the plate geometry.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.DeviceInterface;
using GALRARIX.Utilities;
// using SoftMaxPro.Readers.Dispenser; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Readers.ReaderCommandResponse; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Readers.SettingsModel;
// using SoftMaxPro.Readers.SharedReaderModels; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.ReaderWriter; (nothing of it is used, and no part holds such a namespace)
// using SoftMaxPro.Util; (nothing of it is used, and no part holds such a namespace)
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace SoftMaxPro.Readers
{
	public class SpectraMaxPlus384Model : MaxlineModel
	{
		/// <summary>
		/// Null means the firmware has not been checked yet; IsCarriageSpeedSupported fills it, and
		/// a Connected to Disconnected change clears it.
		/// </summary>
		protected System.Nullable<bool> IsCarriageSpeedSupportedFlag { get; set; }
		private static readonly Version FirmwareVersionThatSupportCarriageSpeedControl = new Version(1, 21);
		private const int FirmwareVersionYearThatSupportsCarriageSpeedControl = 2005;

		public override string GetName()
		{
			return GetModelName();
		}
		public static string GetDisplayName()
		{
			return SoftMaxPro.ReadersPlus384.Properties.Resources.SpectraMaxPlus384;
		}

		public static string GetModelName()
		{ return "PLUS384"; }

		public override SoftMaxPro.ReaderInterface.ReaderSettingsBase NewReaderSettings(SoftMaxPro.ReaderInterface.SettingsType settingsType)
		{
            // Plate settings get carriage speed display set from the firmware check; every other
            // settings type falls to the cuvette settings.
            if (settingsType == SoftMaxPro.ReaderInterface.SettingsType.Plate)
            {
                return new SpectraMaxPlus384Settings()
                {
                    MoreSettings =
                    {
                        IsCarriageSpeedDisplayed = IsCarriageSpeedSupported()
                    }
                };
            }
            else
            {
                return new SpectraMaxPlus384CuvetteSettings
                {
                };
            }
		}

		protected override ReaderCommand GetCarriageSpeedCommand()
		{
			// Firmware without carriage speed support yields null here instead of the base
			// command.
			if (!IsCarriageSpeedSupported())
				return null;
			return base.GetCarriageSpeedCommand();
		}

		protected override void OnStatusChanged(SoftMaxPro.ReaderInterface.StatusChangedEventArgs e)
		{
			base.OnStatusChanged(e);
			// Clear out the cached result when we disconnect so that it will be re-queried on the next connect.
			if (e.OldReaderStatus == SoftMaxPro.ReaderInterface.ReaderStatus.Connected &&
				e.NewReaderStatus == SoftMaxPro.ReaderInterface.ReaderStatus.Disconnected)
			{
				IsCarriageSpeedSupportedFlag = null;
			}
		}

		/// <summary>
		/// Determine whether this reader can support the carriage speed command, which needs firmware version 1.21 or later
		/// dated 2005 or later.
		/// </summary>
		internal bool IsCarriageSpeedSupported()
		{
			if (!IsCarriageSpeedSupportedFlag.HasValue)
			{
				// Simulated readers and an empty firmware string report support without caching,
				// so the check runs again on the next call.
				if (IsSimulated || string.IsNullOrEmpty(FirmwareVersion))
					return true;
				var version = new FirmwareVersion(FirmwareVersion);
				// Both conditions must hold: version 1.21 dated 2005 passes, while version 1.21
				// dated 2004 or version 1.20 from any year fails.
				IsCarriageSpeedSupportedFlag = (version.Version >= FirmwareVersionThatSupportCarriageSpeedControl) &&
					!(version.Date.Year < FirmwareVersionYearThatSupportsCarriageSpeedControl);
			}
			return IsCarriageSpeedSupportedFlag.Value;
		}

        public override IEnumerable<ReaderInterface.IReaderSettingsFactory> GetSettingsFactories()
        {
            // Keeps every factory from the base model and adds a plate factory, which sets
            // carriage speed display the same way NewReaderSettings does, plus a cuvette factory.
            return new List<ReaderInterface.IReaderSettingsFactory>(base.GetSettingsFactories())
            {
                new ReaderInterface.BasicReaderSettingsFactory<SpectraMaxPlus384Settings>(
                    ()=> { return new SpectraMaxPlus384Settings() {
                            MoreSettings =
                            {
                                IsCarriageSpeedDisplayed = IsCarriageSpeedSupported()
                            }};
                }),
                new ReaderInterface.BasicReaderSettingsFactory<Readers.SettingsModel.SpectraMaxPlus384CuvetteSettings>()
            };
        }


		/// <summary>
		/// Reports success without sending anything to the reader.
		/// </summary>
		protected override ReaderInterface.CommandResponse NvramUpdate(object parameters)
		{
            //  By returning result in this way, we avoid needing to import Plus384-related command response types which we don't need.
            return new ReaderInterface.CommandResponse { Result = ReaderInterface.CommandResult.Success };
		}


		protected override ReaderInterface.CommandResponse StartRead()
		{
            // Records the row of the first well to read before the base read starts, so the
            // settings must list at least one well.
            this.mRelativeStartRow = GetReaderSettings().GetWellsToRead()[0].RowIndex;
			return base.StartRead();
		}


		/// <summary>
		/// Builds the plate read sequence; the carriage speed entry can be null on older firmware,
		/// and the list is filled through AddCommandToList.
		/// </summary>
		protected override Collection<ReaderCommand> GetPlateStartReadCommands()
		{
			var commands = new Collection<ReaderCommand>();
			AddCommandToList(commands, GetClearCommand());	//	Clear sensor
			AddCommandToList(commands, GetTimeCommand()); 	//	Time
			AddCommandsToList(commands, GetPlateCommand());	//	Plate
           	AddCommandsToList(commands, GetReadShakeCommands()); 	//  Shake
			AddCommandToList(commands, GetStripCommand());	//	Strip
			AddCommandsToList(commands, GetWavelengthCommands());	//	Excitation/Emission Filter
			AddCommandToList(commands, GetCarriageSpeedCommand());	//	Carriage Speed
			AddCommandsToList(commands, GetCalibrateCommand());	//	Calibrate
			AddCommandToList(commands, GetModeCommand());	//	Mode
            AddCommandToList(commands, GetOrderCommand()); 	//  Order command to specify wavelengths read order.
			AddCommandsToList(commands, GetSpeedCommand());	//	Speed
			AddCommandToList(commands, GetReadTypeCommand());	//	Read Type
			AddCommandToList(commands, GetReadCommand());	//	Read
			return commands;
		}

		/// <summary>
		/// The path-check reference read uses a short sequence: clear, a CUVETTE read type, the
		/// fixed path-check wavelengths, mode and read.
		/// </summary>
		protected override Collection<ReaderCommand> GetPathCheckCuvetteReferenceCommands()
		{
			Collection<ReaderCommand> commands = new Collection<ReaderCommand>();
			AddCommandToList(commands, GetClearCommand());
			AddCommandToList(commands, GetCuvetteRefReadTypeCommand()); //	the Read Type
			AddCommandToList(commands, GetCuvetteRefWavelengthCommand());	//	Emission Filter
			AddCommandToList(commands, GetModeCommand()); //	Mode
			AddCommandToList(commands, GetReadCommand()); // Read
			return commands;
		}

		/// <summary>
		/// Differs from the plate sequence by sending DEFAULT PLATE in place of GetPlateCommand and
		/// by having no carriage speed step.
		/// </summary>
		protected override Collection<ReaderCommand> GetCuvetteStartReadCommands()
		{
			Collection<ReaderCommand> commands = new Collection<ReaderCommand>();
			AddCommandToList(commands, GetClearCommand());	//	Clear sensor
			AddCommandToList(commands, GetTimeCommand()); 	//	Time
			AddCommandToList(commands, GetDefaultPlateCommand()); //	Default plate command
			AddCommandsToList(commands, GetReadShakeCommands()); 	//  Shake
			AddCommandToList(commands, GetStripCommand());	//	Strip
			AddCommandsToList(commands, GetWavelengthCommands());	//	Excitation/Emission Filter
			AddCommandsToList(commands, GetCalibrateCommand());	//	Calibrate
			AddCommandToList(commands, GetModeCommand());	//	Mode
            AddCommandToList(commands, GetOrderCommand()); 	//  Order command to specify wavelengths read order.
			AddCommandsToList(commands, GetSpeedCommand());	//	Speed
			AddCommandToList(commands, GetReadTypeCommand());	//	Read Type
			AddCommandToList(commands, GetReadCommand());	//	Read
			return commands;
		}


		protected override Collection<ReaderCommand> GetPlatePositionCommands()
		{
			var commands = new Collection<ReaderCommand>();
			// Both positions take the data set index shifted by one, and that value reaches
			// GetWellScanPoint for well-scan reads.
			commands.Add(GetXPosCommand(this.mDataSetIndex + 1));	//	X position
			commands.Add(GetYPosCommand(this.mDataSetIndex + 1));	//	Y position
			return commands;
		}

        protected override ReaderCommand GetCuvetteRefReadTypeCommand()
        {
            // Adds the CUVETTE suffix to a clone of the ReadType template rather than to the
            // stored entry.
            var read = (mReaderCommands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand);
            read.CommandString += " CUVETTE";
            read.NumberOfTerminatingCharacters = 1;
            return read;
        }

        protected override ReaderCommand GetCuvetteRefWavelengthCommand()
        {
            var wavelength = (mReaderCommands[ReaderCommandEnum.Wavelength].Clone() as ReaderCommand);
            wavelength.CommandString += GetWavelengthValuesForPathCheck();
            return wavelength;
        }

        protected override ReaderCommand GetReadTypeCommand()
        {
            var read = (mReaderCommands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand);

            // Plate settings give " PLATE" and any other settings type gives " CUVETTE", so the
            // same template serves both read kinds.
            string additional_param = mSettings.SettingsType == ReaderInterface.SettingsType.Plate ? " PLATE" : " CUVETTE";
            read.CommandString += additional_param;
            read.NumberOfTerminatingCharacters = 1;     //we've a command with 1 and 2 terminating characters in a run.
            return read;
        }

		protected ReaderCommand GetTimeCommand()
		{
            return mReaderCommands[ReaderCommandEnum.Time].Clone() as ReaderCommand;
		}

		protected ReaderCommand GetDefaultPlateCommand()
		{
			// Appends to a clone of the DEFAULT template registered in ConstructCommandList.
			var defaultPlate = mReaderCommands[ReaderCommandEnum.Default].Clone() as ReaderCommand;
            // A leading space separates the template string from "PLATE".
            defaultPlate.CommandString += " PLATE";
			defaultPlate.NumberOfTerminatingCharacters = 1;
			return defaultPlate;
		}
 
		
		protected override ReaderCommand GetYPosCommand(int dataSetIndex)
		{
			PlateDescriptor plateDescriptor = this.mSettings.Plate;
			var areaSettings = (this.mSettings as MaxlineSettings).ReadAreaSettings;
			int numRows = (areaSettings.EndingWell.RowIndex - areaSettings.StartingWell.RowIndex) + 1;
			double yPos;
			string cmdString;

			ReaderInterface.ReadType readType = this.mSettings.ReadType;
			// Only WellScan reads move the Y start to the current scan point; every other read
			// type starts at the center of the first well.
			switch (readType)
			{
				case ReaderInterface.ReadType.WellScan:
					yPos = GetYStartForWellScan(dataSetIndex, plateDescriptor);
					break;
				default:
					yPos = plateDescriptor.CenterOfFirstWellY;
					break;
			}

			numRows = plateDescriptor.NumberOfRows;
			// For yPos 14.38, spacing 9 and 8 rows, this appends " 14.380 9 8"; with the "#.000"
			// format, 0.5 comes out as ".500".
			cmdString = String.Format(CultureInfo.InvariantCulture, " {0:#.000} {1} {2}", yPos, plateDescriptor.DistanceBetweenWellsY, numRows);
			var command = mReaderCommands[ReaderCommandEnum.YPos].Clone() as ReaderCommand;
			command.CommandString += cmdString;
			return command;
		}

		private double GetYStartForWellScan(int dataSetIndex, PlateDescriptor descriptor)
		{
			var spectraMaxPlusWellScanSettings = (GetReaderSettings() as MaxlineSettings).TimeBasedSettings as MaxlineWellScanSettings;
			var mWellScanPoint = spectraMaxPlusWellScanSettings.GetWellScanPoint(dataSetIndex);
			int yIndex = mWellScanPoint.YIndex;
			// Integer truncation centers the scan: density 5 gives centerIndex 2, so with a
			// first-well center of 14.38, spacing 1.0 and yIndex 0 the start is 14.38 + 1.0 * (0 -
			// 2) = 12.38.
			int centerIndex = (int)(0.5 * spectraMaxPlusWellScanSettings.SelectedDensity);
			return descriptor.CenterOfFirstWellY + spectraMaxPlusWellScanSettings.PointSpacing * (yIndex - centerIndex);
		}

		protected override SimulatedComPort NewSimulatedComPort()
		{
			return new SimulatedPlus384ComPort();
		}

		protected Collection<ReaderCommand> GetPlateCommand()
		{
			Collection<ReaderCommand> commands = new Collection<ReaderCommand>();
			// A 16 by 24 plate (384 wells) is sent as X and Y position commands, and any other
			// size, such as 8 by 12, gets DEFAULT PLATE.
			if ((this.mSettings.PlateNumberOfColumns * this.mSettings.PlateNumberOfRows) == 384)
			{	//	Custom plate
				return this.GetPlatePositionCommands();
			}
			else
			{	//	Default plate
				commands.Add(this.GetDefaultPlateCommand());
			}
			return commands;
		}

		protected override void ConstructCommandList()
		{
			char[] endChar = { '>' };
			// The base templates are added first; the TIME and DEFAULT entries registered next are
			// read back by GetTimeCommand and GetDefaultPlateCommand.
			base.ConstructCommandList();
            mReaderCommands.Add(ReaderCommandEnum.Time, new ReaderCommand("!TIME", 10000, endChar, 2));
			mReaderCommands.Add(ReaderCommandEnum.Default, new ReaderCommand("!DEFAULT", 10000, endChar, 1));
		}

		protected override string GetWavelengthValuesForPathCheck()
		{
			return " F900 F1000";
		}
        
        public override string DisplayName()
        {
            return SoftMaxPro.ReadersPlus384.Properties.Resources.SpectraMaxPlus384;
        }

		public override ReaderInterface.ReaderSettingsBase ConvertFromReaderSettings5X(ReaderInterface.IReaderSettings5x settings5X)
		{
            // Convert the SMP 5.x settings to Instrument Type Independent settings.
            ReaderSettings5XConverter.Legacy5XReaderSettings legacy5XReaderSettings = new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);

            // The 5.x settings decide between cuvette and plate settings, and null comes back when
            // ConvertFrom5XReaderSettings reports failure.
            MaxlineSettings readerSettings = settings5X.IsForCuvetteRead() ? new SpectraMaxPlus384CuvetteSettings() : (MaxlineSettings)new SpectraMaxPlus384Settings();
            if (readerSettings.ConvertFrom5XReaderSettings(legacy5XReaderSettings))
                return readerSettings;
            else
                return null;
		}
	}
}
