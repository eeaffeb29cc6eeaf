/*
 * Drives a plate reader over a serial or remote command link and maps the application's detection,
 * preparation and optimization requests onto text commands for the device. Connecting runs a fixed
 * chain: open the connection, install the error parser, read the configuration with "?", and
 * optionally read the PIC EEPROM page. The values read there feed the maximum reading height, the
 * path check water constant and the IR absorbance feature. The static GetCommandParameter,
 * GetFilterParams and related helpers build the argument strings that method controllers send. The
 * filter and plate setup methods compare the configured filter carriers with the sliders the
 * device reports and throw or return errors when they differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security;

using Nordanix;
using Nordanix.Utilities;
using Nordanix.Controls;
using Nordanix.ResourceReader;

using Apex.Remoting;
using ComPort = Apex.Device.Communication.ComPort;
using Apex.Device.Communication;
using Apex.Device.Methods;
using Apex.Device.Filters;
using Apex.Device.Modules;
using Apex.Extensibility;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.LabwareLib;

using GALRARIX.CommonComponents.Logging;

using static Nordanix.ResourceReader.Resources;


namespace Apex.Device
{
	/// <summary>
	/// Holds a FluoroConfig whose Features flags decide which plate formats, techniques and
	/// preparations are offered. Fields marked NonSerialized are not restored on deserialization,
	/// so they start as null until a connect or dialog fills them again.
	/// </summary>
	[Serializable]
	public class Fluoro : InstrumentBase, IAdvancedInstrument
	{
	#region Members
		/// <summary>
		/// Shared by almost every member: feature flags, filter pools, current sliders and the
		/// UndefinedSlideInserted event all come from here.
		/// </summary>
		protected FluoroConfig _config;

		/// <summary>
		/// Set when a slide unknown to the configuration is found. ShowSlideSettings and
		/// CheckForUndefinedSlide hand it on and then clear it.
		/// </summary>
		[NonSerialized]
		private FilterCarrier _undefinedSlide;
		/// <summary>
		/// Non-null only while a settings dialog opened by Edit or ShowSlideSettings is showing, so
		/// a newly found slide goes to the open dialog instead of a second one.
		/// </summary>
		[NonSerialized]
		private MainDeviceSettings _mds;

		protected double	_maxReadHt	= 25.0; // default value, replaced by the value read from the PIC EEPROM
		/// <summary>
		/// Exposed only through MinReadHeight; nothing in this class changes it.
		/// </summary>
		private	double		_minReadHt	= 0.5;
		/// <summary>
		/// Exposed only through GFactor; nothing in this class changes it.
		/// </summary>
		private	double		_dGFactor	= 0.65;
		/// <summary>
		/// Replaced by ReadPathCheckWaterConstant from EEPROM bytes 248 and 249, or by 0.155 if
		/// that read fails.
		/// </summary>
		private	double		_waterConst	= 0.148;
		[NonSerialized]
		protected readonly string mInjectModeString = "DEVICE IN INJECTOR MODE";
		
		/// <summary>
		/// One PIC EEPROM page, one int per byte, filled by CheckAdditionalFeatures. It stays null
		/// until a full (not noInit) connect has run, and readers catch the exception that follows.
		/// </summary>
		[NonSerialized]
		private List<int> mPicEepromData;
	#endregion
	#region Construction
		/// <summary>
		/// Builds a config from F5Identity without a COM port. Temperature control is enabled only
		/// if the TempControl feature flag is set.
		/// </summary>
		public Fluoro(string DevName, object parent) : base(DevName, parent)
		{
			this._config = new FluoroConfig(new F5Identity(), 31, 6);
			this._tempContr = new FluoroTemperizer(this, this._config.Features.HasFlag(FluoroFeatures.TempControl));
			this._shaker = new FluoroShaker(this, true);
		}

		/// <summary>
		/// Builds a config for the skin on COM1 at 38400 baud, even parity, 7 data bits and 1 stop
		/// bit. Temperizer and shaker are set up as in the other constructor.
		/// </summary>
		public Fluoro(InstrumentSkin skin, object parent) : base(skin.Name, parent)
		{
			this._config = new FluoroConfig(this, skin, new ComPort("COM1",38400, PortParities.E, 7, 1, this), 31, 6);
			this._tempContr = new FluoroTemperizer(this, this._config.Features.HasFlag(FluoroFeatures.TempControl));
			this._shaker = new FluoroShaker(this, true);
		}
		internal override ConfigBase GetConfig()
		{
			return this._config;
		}
	#endregion
	#region Properties
		public FluoroConfig FluoroConfig
		{
			get{ return this._config; }
            protected set { _config = value; }
		}

		public override PlateFormats AllFormats
		{
			get
			{
				// With Plate1536 every format from 6 to 1536 wells is offered; without it only 96
				// and 384. CanScan further restricts all formats except 96 to instruments with Z
				// transport.
				if(this.FluoroConfig.Features.HasFlag(FluoroFeatures.Plate1536))
					return PlateFormats.P6 | PlateFormats.P12 | PlateFormats.P24 | PlateFormats.P48 | PlateFormats.P96 | PlateFormats.P384 | PlateFormats.P1536;
				else
					return PlateFormats.P96 | PlateFormats.P384;
			}
		}

		public override string ConfigInfo
		{
			get	{
				// Adds a carriage return and the PIC firmware version to the base text. Connect
				// writes this to the trace after connecting.
				return string.Format("{0}\rPIC Version: {1}",base.ConfigInfo, this.FluoroConfig.PICVersion); 
			}
		}

	#endregion
	#region Connect/Disconnect
		[OperationDescription(8, "ConnectCommand", "InstrumentConnectImage", "ConnInstrumentToolTip", "Fluoro", "Connected", false)]
		public override void Connect()
		{
            // Repeated calls while connected do nothing, so the busy dialog and slide check are
            // not shown twice.
            if (this.Connected)
                return;
         
            lock (this)
			{
				Trace.WriteLine("Fluoro:Connect()");

				// A busy dialog is used only with an initialized application manager and a
				// non-automated instrument. With a null parent, as from
				// CreateReaderObjectWithAllSliders, ConnectHlp runs directly on the calling
				// thread.
				if(this._parent != null && ((IInstruments)this._parent).AppMgr.Initialized && !this.IsAutomated)
				{
					BusyForm bf = new BusyForm(10, new CallMethod(ConnectHlp));
					// With ShowError off, the dialog keeps the exception in bf.Error instead of
					// showing it, and CheckUnlockMsg decides what to do with it.
					bf.ShowError = false;
					bf.ShowDialog();
					CheckUnlockMsg(bf);
				}
				else
					this.ConnectHlp();
			}
			// Runs outside the lock because it may open a modal settings dialog.
			CheckForUndefinedSlide();

			Trace.WriteLine(ConfigInfo);
		}

		private void CheckUnlockMsg(BusyForm bf)
		{
			// A null Error means the connect succeeded and nothing happens.
			if (bf.Error != null)
			{
				// Matched by substring against the localized lock text, so a lock error with extra
				// wording still offers the unlock wizard; every other error is thrown on to
				// Connect's caller.
				if (bf.Error.Message.IndexOf(Text.GetText("InstrumentLockedError"), StringComparison.CurrentCulture) != -1)
				{
					if (MessageBox.Show(((IInstruments)this._parent).AppMgr.MainForm,
									Text.GetText("InstrumentLockedStartWizardQuestion"),
									Text.GetText("Information"),
									MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						((ISupportTransportLocks)this).StartUnlockProcedure();
					}
				}
				else
					throw bf.Error;
			}
		}

		public void SetSliderHandler()
		{
			// Each call adds one more subscription; calling it while already subscribed makes the
			// handler run twice per event.
			this._config.UndefinedSlideInserted += new EventHandler(_config_UndefinedSlideInserted);
		}

		public void RemoveSliderHandler()
		{
			// The handler is removed only while connected. Removal uses a new delegate for the
			// same method and target, which equals the subscribed one.
			if(Connected)
				this._config.UndefinedSlideInserted -= new EventHandler(_config_UndefinedSlideInserted);
		}

		public override void Disconnect()
		{
            // Removed before the base disconnect so the config raises no slide events into a
            // disconnected instrument.
            this._config.UndefinedSlideInserted -= new EventHandler(_config_UndefinedSlideInserted); 

			base.Disconnect();
		}
		/// <summary>
		/// Disconnects without deleting connection objects.
		/// </summary>
		protected override void DisconnectSilent()
		{
			Trace.WriteLine("-------Removing handler for UndefinedSlideInserted event!!");
			this._config.UndefinedSlideInserted -= new EventHandler(_config_UndefinedSlideInserted);
			base.DisconnectSilent();
		}

		public void Disconnect(bool silent)
		{
			if (silent)
				this.DisconnectSilent();
			else
				this.Disconnect();
		}

		public void Connect(bool silent)
		{
			// A silent connect skips the busy dialog, the initial INIT, the status event and the
			// undefined slide prompt, because ConnectAndReadConfig returns early when noInit is
			// true.
			if (silent)
				this.ConnectAndReadConfig(true);
			else
				this.Connect();
		}

		/// <summary>
		/// Adapts ConnectAndReadConfig to the parameterless delegate that BusyForm takes.
		/// </summary>
		private void ConnectHlp()
		{
			this.ConnectAndReadConfig(false);
		}

	    protected virtual void ConnectAndReadConfig(bool noInit)
	    {
	        this._tempContr = new FluoroTemperizer(this, true);
            this.ConnectHlp(new RemoteCmdConnector(this, RemoteCmdConnector.GetServerProxy()));

            // From here on, device error replies are turned into exceptions by CheckDeviceMessage.
            InstrCmd.ErrorMsgHandler = new InstrErrorMsgHandler(CheckDeviceMessage);

            Trace.WriteLine("+++++Adding handler for UndefinedSlideInserted event!!");
	        this._config.UndefinedSlideInserted += new EventHandler(_config_UndefinedSlideInserted);

            // Must come before ReadMaxReadingHeight, because InitConfig is what fills
            // mPicEepromData when noInit is false.
            this.InitConfig(noInit);

            Trace.WriteLine("FW Version is: " + this._config.GetComparableFWVersion().ToString(new CultureInfo("en-US", false)));

            this._tempContr = new FluoroTemperizer(this, GetConfig().TempControl);

            this._modified = true;
            this.OnChangeBaudRate(this.Config.Comport.Baud);

            // With noInit true the EEPROM page is not read; on a first connect the list is null
            // and the height falls back to 25.
            ReadMaxReadingHeight();

            if (noInit) return;

            if (!IsAutomated)
            {
                // The setting defaults to "true" and is compared case-insensitively by lowering
                // it. An empty value or anything other than "true" skips INIT.
                string init = (string)AppSetting.All.Instrument["InitializeOnConnect", "true"];
                if (init.Length > 0 && init.ToLower() == "true" && this.Connected)
                    this.Initialize();
            }

            this.OnInstrumentStatusChanged(new InstrumentStatusArgs(this, ConnectionStatus.Open));
        }


	    private void ReadMaxReadingHeight()
	    {
	        try
	        {
	            // Bytes 84 and 85 form a big-endian 16-bit value in hundredths. Both operands are
	            // int, so the division truncates: 9 and 196 give 2500 and then 25, while 2599 also
	            // gives 25.
	            _maxReadHt = ((mPicEepromData[84] * 256) + mPicEepromData[85])/100;
	        }
	        catch (Exception)
	        {
	            // Any failure, including a null or short EEPROM list, leaves the default height of
	            // 25.
	            _maxReadHt = 25;
	        }
	    }
        
	    private void ReadPathCheckWaterConstant()
	    {
	        try
	        {
                // Bytes 248 and 249 form a 16-bit value in ten-thousandths, using floating
                // division: 5 and 200 give 1480 and then 0.148.
                _waterConst = ((mPicEepromData[248] * 256) + mPicEepromData[249])/10000.0;
                // Also published as instrument parameter PCWC, so method code can read the value
                // from the config.
                _config.SetInstrumentParameter("PCWC", new MethodParameter("PCWC", "", _waterConst, 0.01, 1, 0.001));
            }
	        catch (Exception)
	        {
                // On failure the parameter is not set; only the field changes.
                _waterConst = 0.155;
            }   
	    }


		[OperationDescription(9, "SimulateCommand", "InstrumentDisConnectImage", "SimulateInstrumentToolTip", "Fluoro", "Connected", true)]
		public void Simulate()
		{
			// Going offline is what simulation means here: members that check Connected return
			// simulated or configured values instead of talking to the device.
			Disconnect();
		}

		/// <summary>
		/// Init configuration.
		/// </summary>
		/// <param name="notInitialized">True if the instrument is not initialized; additional features are not read then.</param>
		public void InitConfig(bool notInitialized)
		{
			try
			{
				// The "?" reply holds the configuration that GetConfig().Init parses; firmware
				// version, serial number and feature flags come from it.
				string res = this._conn.Send(new InstrCmd("?", 1, 10), true);
				GetConfig().Init(res);

                DateTime fwVersion = new ModuleVersion(GetConfig().FWVersion).Date;
                DateTime compatibleFw = new DateTime(2020, 12, 22);

                GetBootUpData(GetConfig().DeviceType, notInitialized, fwVersion, compatibleFw, this._conn != null);

				// Only a full connect reads the PIC EEPROM, sets AbsorbanceIR and reads the water
				// constant; a silent connect keeps whatever was set before.
				if (!notInitialized)
					CheckAdditionalFeatures();
            }
			catch (Exception err)
			{
				// Any failure in the query, parse or EEPROM read disconnects first. The original
				// message is then embedded in a localized DeviceException.
				Disconnect();
				throw new DeviceException(string.Format(Text.GetText("DeviceConfigError"), err.Message), Text.GetText("CategoryDeviceConfig"));
			}
		}

        internal bool GetBootUpData(uint instrType, bool notInitialized, DateTime fwVersion, DateTime compatibleFw, bool instrConnected)
        {
            try
            {
				// Without the BootUpInfoModeSupport feature, or on a noInit connect, nothing is
				// sent and the method returns false.
				if (this.FluoroConfig.Features.HasFlag(FluoroFeatures.BootUpInfoModeSupport) && !notInitialized)
                {
                    if (instrConnected)
                    {
                        string res = this._conn.Send(new InstrCmd("INFO", 1, 10), true);
                        // Takes characters 2 through 7 of the INFO reply; a null reply counts as
                        // empty, so the comparison below simply fails.
                        string bootupResponse = new string((res ?? string.Empty).Skip(2).Take(6).ToArray());

                        LoggerFactory.Logger.Debug(bootupResponse == "BOOTUP" ? $"BootUpData for i3x Instrument with Serial {GetConfig().SerialNr} received successfully."
                                                                              : $"BootUpData for i3x Instrument with Serial {GetConfig().SerialNr} not available");

                    }
                    // True means the feature is supported and initialization was requested, even
                    // when no connection existed or the reply was not BOOTUP; the reply only
                    // changes the log text.
                    return true;
                }
                LoggerFactory.Logger.Debug($"BootUpData for i3x Instrument with Serial {GetConfig().SerialNr} not available");
                return false;
            }
            catch (Exception ex)
            {
                // Send failures are logged and swallowed, so boot-up data never stops InitConfig.
                LoggerFactory.Logger.Debug($"BootUpData for i3x Instrument with Serial {GetConfig().SerialNr} failed");
                LoggerFactory.Logger.Error(ex.Message);
            }

			return false;
    
        }



        /// <summary>
		/// Check additional features.
		/// </summary>
		protected virtual void CheckAdditionalFeatures()
		{
			bool hasErr;
			DtxEepromReaderWriter w = new DtxEepromReaderWriter(this);
			// A new list on each call, so a later read never mixes with bytes from an earlier
			// connect.
			this.mPicEepromData = new List<int>();
			this.mPicEepromData.AddRange(w.ReadEepromPage(EEPROMTypes.Pic, 0, 0, out hasErr));

			// Must come after the page is read, since IsIRInstalled scans it; the AbsorbanceIR
			// flag is only ever set here, never cleared.
			if (IsIRInstalled())
				this.FluoroConfig.SetFeature(FluoroFeatures.AbsorbanceIR);

			this.ReadPathCheckWaterConstant();
		}

		public override void Refresh()
		{
			if (!Connected) return;
			// Reads the sliders from the device, then records them in the config as the current
			// excitation and emission carriers, identified by ID only.
			int[] sliders = this.GetCurrentSliders(true);
			this._config.SetCurrentSlider(new FilterCarrier("", sliders[0], FilterType.Excitation, 6));
			this._config.SetCurrentSlider(new FilterCarrier("", sliders[1], FilterType.Emission, 6));
			// Automated runs skip the undefined slide prompt, which would block with a dialog.
			if (IsAutomated)
				return;
			CheckForUndefinedSlide();
		}

		public int[] GetCurrentSliders(bool fromDevice)
		{
			int[] idsIdx = new int[2];
			try
			{
				// Offline, or when fromDevice is false, the IDs come from the config instead of
				// the "CS" command.
				if (this.Connected && fromDevice)
				{
					// Tokens 1 and 2 of the space-split reply are the excitation and emission IDs;
					// a reply such as "CS 3 7" gives {3, 7}.
					string[] respParts = this._conn.Send(new InstrCmd("CS", 1, 10), true).Split(' ');
					idsIdx[0] = int.Parse(respParts[1]);
					idsIdx[1] = int.Parse(respParts[2]);
				}
				else
				{
					idsIdx[0] = this.Config.ExcitationFilters.ID;
					idsIdx[1] = this.Config.EmissionFilters.ID;
				}
			}
			catch (Exception)
			{
			}
			return idsIdx;
		}

		public override void Edit()
		{
			MeasureTech avMeth = GetSupportedTechniques(false);
			Trace.WriteLine("Fluoro:Edit() " + avMeth);
			// Kept in _mds while the dialog is open, so ShowSlideSettings can pass a newly found
			// slide to it.
			this._mds = new MainDeviceSettings(this);
			this._mds.StartPosition = FormStartPosition.CenterParent;
			if(this._mds.ShowDialog() == DialogResult.OK)
				this.OnSettingsChanged();
			// Runs after either dialog result so the config reflects the sliders actually
			// inserted.
			this.Refresh();
			this._mds.Dispose();
			this._mds = null;
		}

		private void ShowSlideSettings()
		{
			// No settings dialog is open: open one with the new slide preloaded and block until it
			// closes.
			if(this._mds == null)
			{
				this._mds = new MainDeviceSettings(this);
				this._mds.StartPosition = FormStartPosition.CenterParent;
				this._mds.NewSlideFound(this._undefinedSlide);
				this._undefinedSlide = null;
				this._mds.ShowDialog();
				this.Refresh();
				this._mds.Dispose();
				this._mds = null;
			}
			else
			{
				// A dialog opened by Edit is already showing: pass the slide to it without opening
				// another.
				this._mds.NewSlideFound(this._undefinedSlide);
				this._undefinedSlide = null;
			}
		}

		public override void Delete()
		{
		}

		public override void Save()
		{
		}
	#endregion 
	#region IInstrument implementations

		public override List<PlateOrientation> GetSupportedPlateOrientation(ProcModes readingDirection, MeasureTech measTechnic)
		{
			//the ordering is important because the first orientation will be set as defaut
			//in configuration dialog
            List<PlateOrientation> po = new List<PlateOrientation>() { PlateOrientation.Portrait, PlateOrientation.OppositePortrait, PlateOrientation.PortraitReverseLeft, PlateOrientation.PortraitLeft };
			// The same four orientations are returned for every reading direction and technique.
			return po;
		}

		public override Apex.Extensibility.Interfaces.MeasureTech GetSupportedTechniques(bool justDefinedFilters)
		{
			// Each feature flag ORs in its technique bits. With justDefinedFilters, XOR then
			// clears the bits just set when the needed carrier pool has no filters. Because every
			// bit belongs to exactly one block and was just set, XOR always clears it here.
			MeasureTech mt = MeasureTech.Undefined;
			if (this.FluoroConfig.Features.HasFlag(FluoroFeatures.AbsorbanceVI))
			{
				mt |= MeasureTech.Absorbance;
				// Absorbance needs only excitation filters.
				if(justDefinedFilters && (this.Config.ExCarrierPool.GetFilterArray(FilterMeasureTech.Absorbance).Length == 0))
					mt ^= MeasureTech.Absorbance;
			}

			if (this.FluoroConfig.Features.HasFlag(FluoroFeatures.FITop))
			{
				// FRET is offered together with FI top and is removed with it when either pool
				// lacks fluorescence filters.
				mt |= MeasureTech.FluorescenceIntensityTop | MeasureTech.FluorescenceRET;
				if(justDefinedFilters)
				{
					if((this.Config.ExCarrierPool.GetFilterArray(FilterMeasureTech.Fluorescence).Length == 0) 
						|| (this.Config.EmCarrierPool.GetFilterArray(FilterMeasureTech.Fluorescence).Length == 0))
					{
						mt ^= MeasureTech.FluorescenceIntensityTop;
						mt ^= MeasureTech.FluorescenceRET;
					}
				}
			}

			if (this.FluoroConfig.Features.HasFlag(FluoroFeatures.FIBottom))
			{
				mt |= MeasureTech.FluorescenceIntensityBottom;
				if(justDefinedFilters)
				{
					if((this.Config.ExCarrierPool.GetFilterArray(FilterMeasureTech.Fluorescence).Length == 0) 
						|| (this.Config.EmCarrierPool.GetFilterArray(FilterMeasureTech.Fluorescence).Length == 0))
						mt ^= MeasureTech.FluorescenceIntensityBottom;
				}
			}

			if (this.FluoroConfig.Features.HasFlag(FluoroFeatures.Luminescence))
			{
				// BRET is offered together with luminescence and needs only emission filters for
				// luminescence.
				mt |= MeasureTech.Luminescence | MeasureTech.BioLuminescenceRET;
				if(justDefinedFilters && (this.Config.EmCarrierPool.GetFilterArray(FilterMeasureTech.Luminescence).Length == 0))
				{
					mt ^= MeasureTech.Luminescence;
					mt ^= MeasureTech.BioLuminescenceRET;
				}
			}

            if (this.FluoroConfig.Features.HasFlag(FluoroFeatures.Polarization))
            {
                mt |= MeasureTech.FluorescencePolarization;
                if (justDefinedFilters)
                {
                    if ((this.Config.ExCarrierPool.GetFilterArray(FilterMeasureTech.Polarization).Length == 0)
                        || (this.Config.EmCarrierPool.GetFilterArray(FilterMeasureTech.Polarization).Length == 0))
                        mt ^= MeasureTech.FluorescencePolarization;
                }                
            }

			if (this.FluoroConfig.Features.HasFlag(FluoroFeatures.TimeResolved))
			{
				mt |= MeasureTech.TimeResolvedFluorescence;
				if(justDefinedFilters)
				{
					if((this.Config.ExCarrierPool.GetFilterArray(FilterMeasureTech.TimeResolved).Length == 0) 
						|| (this.Config.EmCarrierPool.GetFilterArray(FilterMeasureTech.TimeResolved).Length == 0))
						mt ^= MeasureTech.TimeResolvedFluorescence;
				}
			}
			return mt;
		}

		public override IDetectMethod GetDetectMethod(MeasureTech technique)
		{
			switch (technique)
			{
				case MeasureTech.Absorbance:
					return new ABSMethodFluoro("", this);
				case MeasureTech.FluorescenceIntensityTop:
					return new FITopMethodFluoro("", this);
				case MeasureTech.FluorescenceIntensityBottom:
					return new FIBottomMethodFluoro("", this);
				case MeasureTech.Luminescence:
					return new LumiMethodFluoro("", this);
				case MeasureTech.BioLuminescenceRET:
					// BRET uses the luminescence method class with its measure type set to
					// Fluorescence, which makes GetFilterParams emit the two-emission "2 em em"
					// form for it.
					return new LumiMethodFluoro("", MeasureTypes.Fluorescence, this);
                case MeasureTech.FluorescencePolarization:
                    return new FPMethodFluoro("", this);
                case MeasureTech.TimeResolvedFluorescence:
                    return new FTRMethodFluoro("", this);
			    case MeasureTech.FluorescenceRET:
			        return new FRETMethodFluoro("", this);
                default:
					// Any technique not listed, including combined flag values, throws.
					throw new ArgumentException(Text.GetText("DetectTechNotSupported"));
			}
		}

		public override IDetectMethod[] GetDetectMethods(MeasureTech technique, string filterCarier)
		{
			// Always a single-element array with the method for the technique, so CopyOf has
			// exactly one candidate.
			return new IDetectMethod[]{GetDetectMethod(technique)};
		}

		public override PreparationTypes GetSupportedPreparations()
		{
			// Temper is offered only when the temperizer reports itself installed; every other
			// preparation is always offered.
			if (this._tempContr.Installed)
				return PreparationTypes.Temper |
					   PreparationTypes.ReadyForRead |
					   PreparationTypes.Shake |
					   PreparationTypes.Incubation |
					   PreparationTypes.Start |
					   PreparationTypes.Load; 
			else
				return PreparationTypes.Shake |
						PreparationTypes.ReadyForRead |
						PreparationTypes.Incubation | 
						PreparationTypes.Start |
						PreparationTypes.Load; 
		}

		public override IPrepareMethod GetPreparationMethod(PreparationTypes type)
		{
			switch (type)
			{
				case PreparationTypes.Temper:
					return new PreparationMethodBase(PreparationTypes.Temper, this);
				case PreparationTypes.ReadyForRead:
					return new PreparationMethodBase(PreparationTypes.ReadyForRead, this);
				case PreparationTypes.Shake:
					return new ShakeMethod(5, this);
				case PreparationTypes.Incubation:
					return new PreparationMethodBase(PreparationTypes.Incubation, this);
				case PreparationTypes.Start:
					return new PreparationMethodBase(PreparationTypes.Start, this);
				case PreparationTypes.Load:
					return new PreparationMethodBase(PreparationTypes.Load, this);
				default:
					throw new ArgumentException(Text.GetText("PrepMethodNotSupported"));
			}
		}

		/// <summary>
		/// Action used to create the MethodController instance given the method.
		/// </summary>
		/// <param name="method">IMethod instance</param>
		/// <param name="lt">Layout instance</param>
		/// <returns>The instance of the MethodController.</returns>
		public override IMethodController GetMethodController(IMethod method, ILayout lt)
		{
			if (method is IDetectMethod)
			{
				// Path check methods get the path check controller only while the path check is
				// active; otherwise they use the plain controller.
				if (method is IPathCheck && PathCheckController.IsPathCheckActive(method as IPathCheck))
					return new MethodControllerPathCheckFluoro((DetectMethodBase)method, lt, this, this._conn);
				else
					return new MethodController((DetectMethodBase)method, lt, this, this._conn);
			}
			else
			{
				// Any method that is not a detect method must be a PreparationMethodBase, or the
				// cast throws InvalidCastException.
				return new PrepMethodController((PreparationMethodBase)method, lt, this, this._conn);
			}
		}

        public override void OnChangeBaudRate(uint nBaudRate)
        {
        }
    #endregion
    #region Additional methods
		[OperationDescription(5, "EjectCommand","InstrumentEjectImage", "EjectInstrumentToolTip", "Fluoro")]
		public override void Eject(int xPosition, int yPosition, bool locked)
		{
			// Keeps the offline plate state in step: after an eject the carrier counts as out of
			// home position.
			this.mPlateCarrierIsInHomePositionSimulated = false;

			// Pass -1 for either coordinate to skip PROGEJ and eject to the default position. X
			// must be at most 2950 and Y between 5200 and 6900 inclusive, or
			// ArgumentOutOfRangeException is thrown even offline.
			if(xPosition > -1 && yPosition > -1 )
			{
				if(xPosition > 2950 || yPosition < 5200 || yPosition > 6900)
					throw new ArgumentOutOfRangeException();
				string cmd = string.Format("PROGEJ {0} {1}", xPosition, yPosition);
				if(Connected)
					this._conn.Send(new InstrCmd(cmd, 1, 5),true);
			}

			// The eject command is sent through SendCmdWithBusyForm whether or not the PROGEJ step
			// ran; locked sends DISP instead of "E P".
			if(locked)
				this.SendCmdWithBusyForm("DISP", 10, 30);
			else
				this.SendCmdWithBusyForm("E P", 10, 30);
		}

		[OperationDescription(6, "LoadCommand","InstrumentLoadImage", "LoadInstrumentToolTip", "Fluoro")]
		public override void Load()
		{
			// Offline, the plate carrier counts as home after a load.
			this.mPlateCarrierIsInHomePositionSimulated = true;
			this.SendCmdWithBusyForm("L P", 6, 25);
		}

		[OperationDescription(7, "InitializeCommand","InstrumentInitImage", "InitInstrumentToolTip", "Fluoro")]
		public override void Initialize()
		{
			try
			{
				this.SendCmdWithBusyForm("INIT", 6, 60);
			}
			catch(Exception ex)
			{
				// Device code "46" from INIT counts as already initialised and is ignored; any
				// other exception is thrown on.
				if (!(ex is DeviceException) || ((DeviceException)ex).DeviceCode != "46") //already initialized
					throw ex;
			}
			// Runs after a successful INIT or the ignored code "46", so the config picks up the
			// sliders currently inserted.
			Refresh();
		}

		#region filter sliders
		public bool IsExcitationFilterSliderLoaded()
		{
			// Offline, the simulated flag set by the load and eject methods is returned.
			if(!Connected)
				return mExcitationFilterSliderIsInHomePositionSimulated;

			try
			{
				// Bit 3 of the SGS reply means the excitation slider is loaded. Any failure
				// becomes a plain Exception whose message is the resource key, not localized text.
				return this.IsBitEnabledInSgsResponse(SendSgsToInstrument(), 3);
			}
			catch(Exception)
			{
				throw new Exception("CannotDetectExcitationFilterSliderPosition");
			}
		}

		public bool IsEmissionFilterSliderLoaded()
		{
			if(!Connected)
				return mEmissionFilterSliderIsInHomePositionSimulated;

			try
			{
				// Bit 5 of the SGS reply means the emission slider is loaded.
				return this.IsBitEnabledInSgsResponse(SendSgsToInstrument(), 5);
			}
			catch(Exception)
			{
				throw new Exception("CannotDetectEmissionFilterSliderPosition");
			}
		}

		public void EjectEmissionFilters()
		{
			// The simulated flag is changed before the command, so offline state changes even if
			// the command fails.
			this.mEmissionFilterSliderIsInHomePositionSimulated = false;

			// "E B" ejects the emission slider, and the Refresh after it reads the new slider IDs
			// into the config.
			this.SendCmdWithBusyForm("E B", 6, 30);
			this.Refresh();
		}

		public void EjectExcitationFilters()
		{
			this.mExcitationFilterSliderIsInHomePositionSimulated = false;

			// "E A" ejects the excitation slider; A and B also pick excitation and emission in the
			// "SF" commands below.
			this.SendCmdWithBusyForm("E A", 6, 30);
			this.Refresh();
		}

		public virtual void LoadEmissionFilters()
		{
			this.mEmissionFilterSliderIsInHomePositionSimulated = true;

			this.SendCmdWithBusyForm("L B", 6, 30);
			this.Refresh();
		}

		public virtual void LoadExcitationFilters()
		{
			this.mExcitationFilterSliderIsInHomePositionSimulated = true;

			this.SendCmdWithBusyForm("L A", 6, 30);
			this.Refresh();
		}
		#endregion
		public void SetPlateControl(bool on)
		{
			// Sends "CKPL 1" to turn the check on and "CKPL 0" to turn it off.
			this.SendCmdWithBusyForm(string.Format("CKPL {0}", on ? 1 : 0), 2, 10);
		}

		public void FWUpdate(FWTypes type, string file)
		{
			try
			{
				// Errors are shown in a message box and not thrown, so callers cannot tell that
				// the update failed.
				this._conn.FWUpdate(type, file,20000);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Firmware Update Error");
			}
		}

        public void InitTransport(FluoroTransports tr)
		{
			this.SendCmdWithBusyForm(string.Format("TINIT {0}", tr.ToString()), 3, 20);
		}

		public string GetTransportCurPos(FluoroTransports tr)
		{
			return this.SendCmdWithBusyForm(string.Format("TPOS ? {0}", tr.ToString()), 3, 20);
		}

		public string MoveTransport(FluoroTransports tr, bool abs, int pos)
		{
			// abs picks TPOS for an absolute position and TMOVE for a relative move; the position
			// uses the current culture, for example "TMOVE <transport> 500".
			return this.SendCmdWithBusyForm(string.Format("{0} {1} {2}", abs ? "TPOS" : "TMOVE", tr, pos.ToString(CultureInfo.CurrentCulture)), 5, 40);
		}

        internal override string ReadEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, bool word)
		{
			// The unit argument plays no part in building the command.
			return SendCmdWithBusyForm(this.ReadEEPROMHlp(eeprom, addr, word), 5, 10);
		}

        internal override void WriteEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, int val, bool word)
		{
			this.SendCmdWithBusyForm(this.WriteEEPROMHlp(eeprom, addr, val, word), 5, 10);
		}

		public static Fluoro CreateReaderObjectWithAllSliders(InstrumentSkin skin)
		{
			// The null parent means Connect skips the busy dialog and runs the connect on the
			// calling thread.
			Fluoro f = new Fluoro(skin, null);
			return f;
		}

		private string ReadEEPROMHlp(EEPROMTypes eeprom, int addr, bool word)
		{
			// The word flag adds W; the PIC EEPROM adds a P prefix. For example, a PIC byte read
			// at 84 becomes "PEERE 84" and a device word read becomes "EEREW 84". Other EEPROM
			// types throw.
			string cmd = (word) ? "EEREW" : "EERE";
			switch (eeprom)
			{
				case EEPROMTypes.Device:
					break;
				case EEPROMTypes.Pic:
					cmd = "P"+cmd;
					break;
				default:
					throw new InvalidOperationException();
			}
			return string.Format("{0} {1}", cmd, addr.ToString(CultureInfo.CurrentCulture));
		}

		private string WriteEEPROMHlp(EEPROMTypes eeprom, int addr, int val, bool word)
		{
			// Same scheme as ReadEEPROMHlp with the value appended: a device byte write of 1 at
			// 169 becomes "EEWR 169 1", the command that the labware optimization methods send.
			string cmd = (word) ? "EEWRW" : "EEWR";
			switch (eeprom)
			{
				case EEPROMTypes.Device:
					break;
				case EEPROMTypes.Pic:
					cmd = "P" + cmd;
					break;
				default:
					throw new InvalidOperationException();
			}
			return string.Format("{0} {1} {2}", cmd, addr.ToString(CultureInfo.CurrentCulture), val.ToString(CultureInfo.CurrentCulture));
		}

        public void Eject()
		{
			// The -1 coordinates skip PROGEJ, and locked false sends "E P".
			this.Eject(-1, -1, false);
		}

		/// <summary>
		/// Get command parameter for process mode
		/// </summary>
		/// <param name="pm">Process mode</param>
		/// <returns>Command parameter</returns>
		public static string GetCommandParameter(ProcModes pm)
		{
			// Plate gives "4", Kinetic gives "9", and every other mode gives "3".
			switch(pm)
			{
				case ProcModes.Plate:
					return "4";
				case ProcModes.Kinetic:
					return "9";
				default:
					return "3";
			}
		}

		/// <summary>
		/// Get command parameter for process mode
		/// </summary>
		/// <param name="pm">Process mode</param>
		/// <param name="po">Orientation</param>
		/// <param name="dm">Detection method</param>
		/// <returns>Command parameter</returns>
		public static string GetCommandParameter(ProcModes pm, PlateOrientation po, IDetectMethod dm)
		{
			switch(pm)
			{
				case ProcModes.Plate:
					// Plate mode picks "4" for Portrait and OppositePortrait and "3" otherwise.
					// Kinetic picks "10" when either detection area side exceeds 1 and "9"
					// otherwise; dm is used only in that branch.
					if (po == PlateOrientation.Portrait || po == PlateOrientation.OppositePortrait)
						return "4";
					else return "3";
				case ProcModes.Kinetic:
					if (dm.DetectionArea.X > 1 || dm.DetectionArea.Y > 1)
						return "10";
					else return "9";
			}

			// Other modes invert the Plate rule: "3" for the two portrait orientations and "4"
			// otherwise.
			if (po == PlateOrientation.Portrait || po == PlateOrientation.OppositePortrait)
				return "3";
			else return "4";
		}

		/// <summary>
		/// Get command parameter for result type
		/// </summary>
		/// <param name="rt">Result type</param>
		/// <returns>Command parameter</returns>
		public static string GetCommandParameter(ResultTypes rt)
		{
			// StDev gives "O e", Time gives "T", Time_Std gives "T e", and every other result type
			// gives plain "O".
			switch(rt)
			{
				case ResultTypes.StDev:
					return "O e";
				case ResultTypes.Time:
					return "T";
				case ResultTypes.Time_Std:
					return "T e";
				default:
					return "O";
			}
		}

		/// <summary>
		/// Get command parameter for detect area.
		/// </summary>
		/// <param name="x">Readings in X axis</param>
		/// <param name="y">Readings in Y axis</param>
		/// <param name="po">Orientation</param>
		/// <param name="pm">Process mode</param>
		/// <returns>Command parameters</returns>
		public static string GetCommandParameter(int x, int y, PlateOrientation po, ProcModes pm)
		{
			// Axes are swapped only in kinetic mode with a left orientation: x=3, y=2 with
			// PortraitLeft gives "2 3"; every other case gives "3 2".
			if(pm != ProcModes.Kinetic)
				return string.Format("{0} {1}", x, y);
			if(po == PlateOrientation.PortraitLeft || po == PlateOrientation.PortraitReverseLeft)
				return string.Format("{0} {1}", y, x);
			return string.Format("{0} {1}", x, y);
		}

		public static string GetMeasureID(IDetectMethod meth)
		{
			// Fluorescence or luminescence types give "1" for endpoint and "5" for kinetic; all
			// others give "0" and "3".
			if (meth.MeasType.HasFlag( MeasureTypes.Fluorescence) || meth.MeasType.HasFlag( MeasureTypes.Lumi))
			{
				if(meth.IsKinetic)
					return "5";
				else
					return "1";
			}
			else
			{
				if(meth.IsKinetic)
					return "3";
				else
					return "0";
			}
		}

		public static string GetFilterParams(IDetectMethod meth, InstrumentBase instr)
		{
			// f stays null when the instrument is not a Fluoro, and GetWavelength then parses
			// every wavelength from the parameter value.
			Fluoro f = instr is Fluoro ? ((Fluoro)instr) : null;
            FilterMeasureTech fmt = ((DetectMethodBase)meth).FilterTech;

            // Each returned string starts with the number of wavelengths that follow. BRET gives
            // "2 em em", FP gives "3 em0 em1 em1" (the second wavelength repeated), and plain
            // fluorescence gives "3 ex em em".
            if ((meth.MeasType & MeasureTypes.Fluorescence) != 0)
			{
				if(meth.MeasTech == MeasureTech.BioLuminescenceRET)
					return string.Format("2 {0} {1}", GetWavelength(meth.Parameters[0], f, FilterType.Emission, fmt),
						GetWavelength(meth.Parameters[1], f, FilterType.Emission, fmt)); //wavelength in nm
				else if(meth.MeasTech == MeasureTech.FluorescencePolarization)
                    return string.Format("3 {0} {1} {1}", GetWavelength(meth.Parameters[0], f, FilterType.Emission, fmt),
                        GetWavelength(meth.Parameters[1], f, FilterType.Emission, fmt)); //wavelength in nm
                else if (meth.MeasTech == MeasureTech.Absorbance)
				{
					// Absorbance with the Fluorescence flag lists every non-empty parameter as an
					// excitation wavelength, each followed by a space. Parameters "450", "" and
					// "620" give "2 450 620 ".
					int cnt = 0;
					string res = "";
					for(int i=0; i < meth.Parameters.Length; i++)
					{
						if(meth.Parameters[i].Value.ToString() != string.Empty)
						{
							res += GetWavelength(meth.Parameters[i], f, FilterType.Excitation, fmt) + " ";
							cnt++;
						}
					}
					return string.Format("{0} {1}", cnt, res); //wavelengths in nm
				}
				return string.Format("3 {0} {1} {2}", GetWavelength(meth.Parameters[0], f, FilterType.Excitation, fmt),
													  GetWavelength(meth.Parameters[1], f, FilterType.Emission, fmt),
													  GetWavelength(meth.Parameters[2], f, FilterType.Emission, fmt)); //wavelength in nm
			}
			else if (meth.MeasType.HasFlag( MeasureTypes.Lumi))
		    {
			    // Both luminescence wavelengths are looked up in the excitation filters.
			    return string.Format("2 {0} {1}", GetWavelength(meth.Parameters[0], f, FilterType.Excitation, fmt),
			        GetWavelength(meth.Parameters[1], f, FilterType.Excitation, fmt));
		    }
            else if (meth.MeasTech == MeasureTech.Absorbance)
			{
				return string.Format("1 {0}", GetWavelength(meth.Parameters[0], f, FilterType.Excitation, fmt)); //wavelength in nm
			}
			else if (meth.MeasTech == MeasureTech.Luminescence || meth.MeasTech == MeasureTech.LuminescenceGlow ||
				meth.MeasTech == MeasureTech.AlphaScreen)
			{
				return string.Format("1 {0}", GetWavelength(meth.Parameters[0], f, FilterType.Emission, fmt)); //wavelength in nm
			}

			// Any other case is read as one excitation and one emission wavelength: "2 ex em".
			return string.Format("2 {0} {1}", GetWavelength(meth.Parameters[0], f, FilterType.Excitation, fmt),
											  GetWavelength(meth.Parameters[1], f, FilterType.Emission, fmt)); //wavelength in nm
		}

		internal static string GetWavelength(MethodParameter mp, Fluoro instr, FilterType ft, FilterMeasureTech fmt)
		{
			if(instr != null)
			{
				int idx;
				if(ft == FilterType.Excitation)
				{
					// The parameter value is a filter name. If the configured filters for this
					// technique contain it, the wavelength comes from the config; otherwise
					// MeasFilter.Parse reads it from the parameter itself.
					idx = instr.GetConfig().ExcitationFilters.IndexOf(mp.Value.ToString(), fmt);
					if(idx != -1)
						return instr.GetConfig().ExcitationFilters[(uint)idx].Wavelength.ToString(CultureInfo.CurrentCulture); //wavelength in nm
				}
				else
				{
					idx = instr.GetConfig().EmissionFilters.IndexOf(mp.Value.ToString(), fmt);
					if(idx != -1)
						return instr.GetConfig().EmissionFilters[(uint)idx].Wavelength.ToString(CultureInfo.CurrentCulture); //wavelength in nm
				}
			}
			return MeasFilter.Parse(mp); //wavelength in nm
		}

		public static string GetKineticIntervalPar(IDetectMethod meth)
		{
			// A single cycle always gives "0", whatever the interval.
			if(meth.Kinetic.NrCycles == 1) return "0";
			if(meth.ProcessMode == ProcModes.Kinetic)//fastKinetics
			{
				// Fast kinetics gives milliseconds above the minimum: value 0.5 with minimum 0.1
				// gives 400.
				return Convert.ToInt32(((double)meth.Kinetic.Interval.Value - meth.Kinetic.Interval.Min) * 1000).ToString(); //time in ms
			}
			// Slower kinetics gives seconds above the minimum, with each side converted to int
			// before subtracting: 12 and 2 give "10".
			return string.Format("{0}", Convert.ToInt32(meth.Kinetic.Interval.Value) - Convert.ToInt32(meth.Kinetic.Interval.Min));//time in s => kinetic without extra height
		}

		public static string GetDetectAreaParams(IDetectMethod meth)
		{
			if(meth.MeasType.HasFlag( MeasureTypes.AreaScan))
			{
				// Area scans give "X Y steps", with steps the truncated XRes divided by ResStep:
				// X=3, Y=3, XRes 1.0, ResStep 0.5 give "3 3 2".
				return string.Format("{0} {1} {2}", meth.DetectionArea.X.Value, meth.DetectionArea.Y.Value, (int)(((double)meth.DetectionArea.XRes / meth.DetectionArea.ResStep)));
			}
			if(meth.MeasType.HasFlag( MeasureTypes.LinearScan))
			{
				// Linear scans use whichever side is not 1 (Y when X is 1) with a fixed 1 and
				// steps from YRes. Single points give "1 1 0".
				return string.Format("{0} 1 {1}", meth.DetectionArea.X == 1 ? meth.DetectionArea.Y.Value : meth.DetectionArea.X.Value, (int)(((double)meth.DetectionArea.YRes / meth.DetectionArea.ResStep)));
			}
			return "1 1 0";
		}

		public static void TranslateTime(double dSeconds, out int deviceTime, out int timeBase)
		{
			// Converts seconds to whole microseconds, truncating: 0.25 s gives 250000. timeBase is
			// always 0.
			deviceTime = (int)(dSeconds * 1000000.0);
			timeBase = 0;
		}

		public static double FastKineticMinInterval
		{
			get{ return 0.001; }
		}

		public override DeviceException CheckDeviceMessage(string msg)
		{
			// Messages the base class recognizes keep its exception; only the others are parsed
			// here.
			DeviceException DevEx = base.CheckDeviceMessage(msg);
			if(DevEx != null) return DevEx;
			//search message, which is not recognized by CheckDevice()
			//example(result of "PEER1 46" command): U1331 E66: Error writing into PIC-EEPROM
			string addInfo;
			int code;
			GetInfoFromErrorMsg(msg, out addInfo, out code);
			string key = string.Format("DeviceFluoroError{0}", code);
			string mesg = Text.GetText(key);
			// When Text.GetText returns the key itself, no text exists for the code and the
			// generic DeviceFluoroError0 text is used instead.
			if (key == mesg)
				mesg = Text.GetText("DeviceFluoroError0");
			if (addInfo == string.Empty)
				addInfo = Text.GetText("N/A");
			// An empty additional info becomes the localized N/A. The device code is sent on as a
			// string, which Initialize compares against "46".
			return new DeviceException(mesg, addInfo, code.ToString(CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Used to parse error message and return individual parts - resulted device code, etc.
		/// Error is in format: "U1331 E66: Error writing into PIC-EEPROM" or "1331 U E66 Error..."
		/// </summary>
		/// <param name="msg">Error message.</param>
		/// <param name="addInfo">additional info, describing error, code(e.g. "Error writing...")</param>
		/// <param name="code">Device error code</param>
		protected void GetInfoFromErrorMsg(string msg, out string addInfo, out int code)
		{
			// The code starts at -1 so the catch can tell whether parsing reached int.Parse.
			code = -1;
			try
			{
				// The E must lie in the first five characters. The colon, or a carriage return,
				// must lie within the next four characters after the E; if neither is there, the
				// code runs to the end of the message.
				int i = msg.IndexOf("E", 0, 5,StringComparison.CurrentCulture);
				int j = msg.IndexOf(":", i + 1, msg.Length - i - 1 < 4 ? msg.Length - i - 1 : 4, StringComparison.CurrentCulture); // U1331 E66: Error writing into PIC-EEPROM (U1331 not used in this example)
				if (j == -1)
				{
					j = msg.IndexOf("\r", i + 1, msg.Length - i - 1 < 4 ? msg.Length - i - 1 : 4,StringComparison.CurrentCulture); //1331 U E66 Error...
				}
				if (j == -1)
					j = msg.Length;
				// For "E66: Error" the colon is at 3, so s is "66", code is 66 and addInfo is
				// "Error".
				string s = msg.Substring(i + 1, j - i - 1);
				code = int.Parse(s);
				addInfo = msg.Substring(j + 1).TrimStart(' ');
			}
			catch (Exception)
			{
				// A failure before the code is parsed gives code 0. If only the text after the
				// code is missing, as in "E66", Substring past the end throws, the parsed code 66
				// is kept and addInfo is the whole message.
				if (code == -1)
					code = 0;
				addInfo = msg;
			}
		}

		public override string ToString()
		{
			string conn = this.Connected ? Text.GetText("InstrumentConnected") : Text.GetText("InstrumentOffline");
			// Offline gives the alias and the localized offline text; connected gives the alias
			// and the serial number.
			if(!this.Connected)
				return this._dev.Alias + " - " + conn;
			else
				return string.Format("{0} S/N:{1}" , this._dev.Alias, this._dev.SerialNr);
		}

		public override string ToString(bool info)
		{
			StringBuilder sb = new StringBuilder();
			// Each line ends with a carriage return; empty firmware and PIC versions show as the
			// localized Unknown.
			sb.Append(string.Format("{0}: {1}\r", Text.GetText("Firmware"), Config.FWVersion == string.Empty ? Text.GetText("Unknown") : Config.FWVersion));
			sb.Append(string.Format("{0}: {1}\r", Text.GetText("PIC"), this.FluoroConfig.PICVersion == string.Empty ? Text.GetText("Unknown") : this.FluoroConfig.PICVersion));
			sb.Append(string.Format("{0}: {1}\r", Text.GetText("SerialNumber"), Config.SerialNr));
			return sb.ToString();
		}

	#endregion 
    #region Plate features
        public override bool CanScan(PlateFormats pltFormat)
	    {
            switch (pltFormat)
            {
                // 96-well plates are always scannable; every other listed format needs Z
                // transport, which HasZTrasport ties to time-resolved support.
                case PlateFormats.P96:
                    return true;
	            case PlateFormats.P6:
                case PlateFormats.P12:
                case PlateFormats.P24:
                case PlateFormats.P48:
                case PlateFormats.P384:
                case PlateFormats.P1536:
                    if (this.HasZTrasport)
                        return true;
                    break;
		    }
            return false;
	    }

        public virtual IMethodController OptimizeReadingHeigth(ILabware lab, ILayout lay, int xPos, int yPos, IDetectMethod meth, double minVal)
        {
            double maxValue;
            // The signal limit for the adjust controller comes from an app setting per technique
            // family, falling back to 500 for luminescence, 20000 for FP, 500 for TRF and 100000
            // for everything else.
            switch (meth.MeasTech)
            {
                case MeasureTech.Luminescence:
                case MeasureTech.Backglow:
                case MeasureTech.LuminescenceGlow:
                    maxValue = Convert.ToDouble(AppSetting.All.Instrument["RHOptimizeLimitLumi", 500]);
                    break;
                case MeasureTech.FluorescencePolarization:
                    maxValue = Convert.ToDouble(AppSetting.All.Instrument["RHOptimizeLimitFP", 20000]);
                    break;
                case MeasureTech.TimeResolvedFluorescence:
                    maxValue = Convert.ToDouble(AppSetting.All.Instrument["RHOptimizeLimitTRF", 500]);
                    break;
                default:
                    maxValue = Convert.ToDouble(AppSetting.All.Instrument["RHOptimizeLimitFITop", 100000]);
                    break;
            }

            return new AdjustController((DetectMethodBase)meth, lay, this, Connector, xPos, yPos, maxValue);
        }


        public double MaxReadHeight 
        {
            get
            {
                 // An instrument parameter MaxPlateHeight in the config takes precedence; if
                 // absent, a parameter built from _maxReadHt is the fallback. GetReadHeight
                 // divides the result by 10.
                 return (double)(this.GetConfig() as FluoroConfig).GetInstrumentParameter("MaxPlateHeight",
                        new MethodParameter("MaxPlateHeight", "", this._maxReadHt, 1, 25, 1));               
            }
        }
        public double MinReadHeight { get { return this._minReadHt; } }
        public double GFactor { get { return this._dGFactor; } }
        public double WaterConstant { get { return this._waterConst; } }

        #region CopyMethod

        public IDetectMethod CopyOf(IDetectMethod original)
        {
            // GetDetectMethods supplies fresh candidates; the first one that accepts every copied
            // parameter value wins.
            IDetectMethod[] methArry = GetDetectMethods(original.MeasTech, original.FilterCarriers);
            IDetectMethod mth = null;
            for (int i = 0; i < methArry.Length; i++)
            {
                try
                {
                    this.InitializeMethod(original, methArry[i], false);
                    mth = methArry[i];
                    break;
                }
                catch (Exception)
                {
                    continue;
                }
            }
            // Null is returned when every candidate threw, for example when a parameter value is
            // outside the destination's allowed range.
            if (mth == null)
                return null;
            return mth;
        }

        private void InitializeMethod(IDetectMethod source, IDetectMethod destination, bool forceParameterAssignment)
        {
            destination.MeasType = source.MeasType;

            destination.Name = source.Name;
            destination.DateCreated = source.DateCreated;
            destination.DateEdited = source.DateEdited;
            destination.UserCreated = source.UserCreated;
            destination.UserEdited = source.UserEdited;
            // Gets a new GUID so the copy cannot be confused with the source method.
            destination.GUID = new GuidGenerator().NewGUIDFromDate().ToString();

            // Parameters are copied by index, so the destination needs at least as many parameters
            // as the source; otherwise the index throws and CopyOf moves to the next candidate.
            for (int i = 0; i < source.Parameters.Length; i++)
            {
                if (forceParameterAssignment)
                {
                    // Used when the value must be taken even if a plain assignment would refuse
                    // it; CopyOf always passes false.
                    destination.Parameters[i].ForceAssignment(source.Parameters[i].Value);
                }
                else
                {
                    destination.Parameters[i].Value = source.Parameters[i].Value;
                }
            }
        }

        #endregion

        #region Lw and ReadHeiht Optimization methods
        public virtual bool CanLockPlateTransport
        {
            get 
            {
                // This class never locks the plate transport; subclasses may override.
                return false;
            }
        }

        public virtual bool CanDoLabwareOptimization(IDetectMethod meth, ILabware lw, IApplicationMgr appMgr)
        {
            // Null method or labware returns false without copying. A null copy from CopyOf fails
            // inside the try and also ends in false.
            if (meth == null || lw == null)
                return false;
            IDetectMethod opMeth = CopyOf(meth);
            try
            {
                try
                {
                    // A missing or wrong filter only writes a trace; the check here continues
                    // regardless.
                    this.CheckFilters(opMeth, !this.Connected, true, true);
                }
                catch (InstrumentConfigurationException)
                {
                    Trace.WriteLine("InstrumentConfigurationException");
                }

                //Set fly mode off
                foreach (MethodParameter mp in opMeth.Parameters)
                {
                    // Only the first parameter named FlyMode is switched off on the copy; the
                    // caller's method is unchanged.
                    if (mp.Name == "FlyMode")
                    {
                        mp.Value = false;
                        break;
                    }
                }


                // A 2 by 2 layout and labware whose well distance spans the whole plate, so the
                // four wells sit at the outer corners of the original plate.
                ILayout lay = new Layout(2, 2, 4, 1, lw.Name);
                lay.MeasurementDirection = ProcModes.Column;
                ILabware optLw = LabwareUtility.DeepCopy((Labware)lw);

                optLw.CurrentLabwareLot = ((LabwareLot)lw.CurrentLabwareLot).DeepCopy();
                // For a 12 by 8 plate with a 9 mm pitch the copy gets 99 mm in X and 63 mm in Y;
                // each well is made 0.2 larger in both directions.
                optLw.CurrentLabwareLot.WellDistance_X = lw.CurrentLabwareLot.WellDistance_X * (lw.Wells_X - 1);
                optLw.CurrentLabwareLot.WellDistance_Y = lw.CurrentLabwareLot.WellDistance_Y * (lw.Wells_Y - 1);
                optLw.Wells_X = 2;
                optLw.Wells_Y = 2;
                optLw.CurrentLabwareLot.WellLength_X = lw.CurrentLabwareLot.WellLength_X + 0.2;
                optLw.CurrentLabwareLot.WellWidth_Y = lw.CurrentLabwareLot.WellWidth_Y + 0.2;


                // The reset and notifications run twice, so the second reset works against any
                // limits that the first round of notifications changed.
                for (int i = 0; i < 2; i++)
                {
                    opMeth.DetectionArea.XRes.Value = opMeth.DetectionArea.XRes.Min;
                    opMeth.DetectionArea.YRes.Value = opMeth.DetectionArea.YRes.Min;
                    opMeth.DetectionArea.X.Value = opMeth.DetectionArea.X.Max;
                    opMeth.DetectionArea.Y.Value = opMeth.DetectionArea.Y.Max;

                    if (opMeth is ILabwareConsumer)
                        ((ILabwareConsumer)opMeth).OnLabwareChanged(optLw);
                    if (opMeth is ILayoutConsumer)
                        ((ILayoutConsumer)opMeth).OnLayoutChanged(lay);
                }

                // Labware optimization is possible only if the detection area still holds more
                // than one point in both X and Y after the consumers adjusted it.
                if (opMeth.DetectionArea.X > 1 && opMeth.DetectionArea.Y > 1)
                    return true;
            }
            catch (Exception ex)
            {
                // Any failure is traced and reported as false rather than thrown.
                Trace.WriteLine("Fluoro::CanDoLabwareOptimization: " + ex.Message);
            }
            return false;
        }

        public virtual void BeginLabwareOptimization(IDetectMethod m, ILayout layout, ILabware labware)
        {
            ((DetectMethodBase)m).SetLWOptimizationParams("");

            if (m.MeasTech == MeasureTech.Absorbance)
            {
                if (!this.Connected)
                    return;

                // Only absorbance writes 1 to device EEPROM address 169, and only when connected;
                // EndLabwareOptimization writes 0 to the same address.
                this._conn.Send(new InstrCmd(this.WriteEEPROMHlp(EEPROMTypes.Device, 169, 1, false), 1, 10), true);
            }
        }

        public virtual MeasureTech GetLabwareOptimizationTechnique(MeasureTech tech)
        {
            // Luminescence variants map to Luminescence; FRET, FP and TRF map to FI top;
            // absorbance and FI bottom map to themselves; anything else maps to Undefined.
            switch (tech)
            {
                case MeasureTech.Absorbance:
                    return MeasureTech.Absorbance;

                case MeasureTech.Luminescence:
                case MeasureTech.BioLuminescenceRET:
                case MeasureTech.Backglow:
                case MeasureTech.LuminescenceGlow:
                    return MeasureTech.Luminescence;

                case MeasureTech.FluorescenceIntensityBottom:
                    return MeasureTech.FluorescenceIntensityBottom;

                case MeasureTech.FluorescenceRET:
                case MeasureTech.FluorescenceIntensityTop:                
                case MeasureTech.FluorescencePolarization:
                case MeasureTech.TimeResolvedFluorescence:
                    return MeasureTech.FluorescenceIntensityTop;

                case MeasureTech.Undefined: // Don't know which detection mode to use, just take anything.
                default:
                    return MeasureTech.Undefined;
            }
        }

        public virtual object[,] GetCarrierImages
        {
            get
            {
                // Column 0 holds the display names and column 1 the inserted or not inserted text;
                // both lists grow in step, one row each.
                List<List<object>> ret = new List<List<object>>() // no multilist object, because string comparisons are used for other instruments
                    { new List<object>(), 
                      new List<object>() 
                };

                string inserted = Text.GetText("SlideIsInserted");
                string removed = Text.GetText("SlideIsNotInserted");

                int[] sliders = new int[2];
				// The IDs come from the config only; call Refresh first for the state the device
				// reports.
				sliders[0] = this._config.ExcitationFilters.ID;
				sliders[1] = this._config.EmissionFilters.ID;
                if (sliders.Length != 2)
                    sliders = new int[] { -1, -1 };

                ret[0].Add("Excitation:");
                ret[1].Add(Text.GetText("ExcitationSlider"));
				foreach (FilterCarrier fc in this._config.ExCarrierPool)
                {

                    // A carrier is marked inserted and green when its ID matches the current
                    // slider, or whenever the instrument is offline, so offline every carrier
                    // shows as inserted.
                    ret[0].Add(fc.Name + ((fc.ID == sliders[0] || !this.Connected) ? "|Color:LightGreen" : ""));
                    ret[1].Add(((fc.ID == sliders[0] || !this.Connected) ? inserted : removed));
                }

                ret[0].Add("Emission:");
                ret[1].Add(Text.GetText("EmissionSlider"));
				foreach (FilterCarrier fc in this._config.EmCarrierPool)
                {

                    ret[0].Add(fc.Name + ((fc.ID == sliders[1] || !this.Connected) ? "|Color:LightGreen" : ""));
                    ret[1].Add(((fc.ID == sliders[1] || !this.Connected) ? inserted : removed));
                }

                // The result has one row per entry (header, excitation carriers, header, emission
                // carriers) and two columns. Null entries become "?".
                object[,] res = new object[ret[0].Count, ret.Count];

                for (int i = 0; i < ret[0].Count; i++)
                {
                    res[i, 0] = ret[0][i] == null ? "?" : ret[0][i];
                    res[i, 1] = ret[1][i] == null ? "?" : ret[1][i];
                }
                return res;
            }
        }
		public virtual bool HasUpperCartridgeDrawer
		{
			get { return true; }
		}
		public virtual bool HasLowerCartridgeDrawer
		{
			get { return true; }
		}
		public virtual bool HasLowerZTransport
		{
			get { return false; }
		}
        /// <summary>
        /// True if time resolved measurement is supported, which requires the Z transport
        /// </summary>
        public virtual bool HasZTrasport
        {
            get 
            {
                // True exactly when the TimeResolvedFluorescence technique is supported, so the
                // TimeResolved feature flag decides it.
                if (this.GetSupportedTechniques(false).HasFlag(MeasureTech.TimeResolvedFluorescence))
                    return true;
                else
                    return false;
            }
        }
        public void SetPathcheckFeature()
        {
            // The flag is only ever set, never cleared, by this class.
            this.FluoroConfig.SetFeature(FluoroFeatures.PathCheck);
        }
        /// <summary>
        /// Can measure IR Absorbance
        /// </summary>
        public bool CanDoPathLenght
        {
            // True once CheckAdditionalFeatures has found an IR entry in the PIC EEPROM, or when
            // the config flags it.
            get { return this.FluoroConfig.Features.HasFlag(FluoroFeatures.AbsorbanceIR); }
        }
        public bool CanDoPathCheck
        {
            get { return this.FluoroConfig.Features.HasFlag(FluoroFeatures.PathCheck); }
        }
        public virtual bool CanOverridePlateHeightError
        {
            get { return false; }
        }
        public virtual bool CanReadWithoutInsertedPlate
        {
            get { return false; }
        }

        public virtual bool CanOptimizeReadHeight(MeasureTech tech, IList<IDetectMethod> methods, bool readFromBottom)
        {
            // Read height optimization needs Z transport and a top-reading fluorescence or
            // luminescence technique; absorbance and FI bottom always give false.
            switch (tech)
            {
                case MeasureTech.Luminescence:
                case MeasureTech.BioLuminescenceRET:
                case MeasureTech.LuminescenceGlow:
                case MeasureTech.Backglow:
                case MeasureTech.FluorescenceRET:
                case MeasureTech.FluorescenceIntensityTop:
                case MeasureTech.FluorescencePolarization:
                case MeasureTech.TimeResolvedFluorescence:
                    if (this.HasZTrasport)
                        return true;
                    break;
            }

            return false;
        }
        public IDetectMethod[] GetMethodsForRHOptimization(IProtocol p)
        {
            // Old firmware on a non-FluoroNG instrument takes the FI Top methods from the
            // application manager.
            if ((this.GetConfig() as FluoroConfig).GetComparableFWVersion() < 1.1 && !(this is FluoroNG))
                return ((IInstruments)this._parent).AppMgr.Methods.GetMethods(MeasureTech.FluorescenceIntensityTop).ToArray(typeof(IDetectMethod)) as IDetectMethod[];
            else
            {
                // Detect methods from the protocol, keeping only the first one of each name in
                // protocol order.
                ArrayList methods = new ArrayList();
                foreach (IMethod m in p.Methods)
                {
                    if (m is IDetectMethod)
                    {
                        bool found = false;
                        foreach (IDetectMethod seliMeth in methods)
                            if (seliMeth.Name == m.Name)
                            {
                                found = true; break;
                            }

                        if (!found)
                            methods.Add(m);
                    }
                }
                return methods.ToArray(typeof(IDetectMethod)) as IDetectMethod[];
            }
        }
        public virtual void EndLabwareOptimization()
        {
            // Offline nothing is sent, matching BeginLabwareOptimization, which writes only when
            // connected.
            if (!this.Connected)
                return;
            this._conn.Send(new InstrCmd(this.WriteEEPROMHlp(EEPROMTypes.Device, 169, 0, false), 1, 10), true);
        }
        public virtual void BeginReadHeightOptimization(IDetectMethod m, ILayout layout)
        {
            try
            {
                // The method gets short fixed times from app settings for the optimization runs.
                // The parameter index per technique is fixed, so a method with fewer parameters
                // throws.
                MeasureTech mTec = m.MeasTech;
                switch (mTec)
                {
                    case MeasureTech.Luminescence:
                    case MeasureTech.LuminescenceGlow:
                    case MeasureTech.Backglow:
                        int millisec = Convert.ToInt32(AppSetting.All.Instrument["RHOptimizeLumiTime(ms)", 100]);
                        // Milliseconds from the setting become seconds: the default 100 becomes
                        // 0.1.
                        m.Parameters[1].Value = millisec / 1000.0;
                        break;
                    case MeasureTech.FluorescencePolarization:
                        millisec = Convert.ToInt32(AppSetting.All.Instrument["RHOptimizeFPTime(ms)", 100]);
                        m.Parameters[2].Value = millisec / 1000.0;
                        break;
                    case MeasureTech.TimeResolvedFluorescence:
                        int ledTimeUs = Convert.ToInt32(AppSetting.All.Instrument["RHOptimizeTRFLedTime(mcs)", 100]);
                        int delayTimeUs = Convert.ToInt32(AppSetting.All.Instrument["RHOptimizeTRFDelay(mcs)", 10]);
                        int measureTimeUs = Convert.ToInt32(AppSetting.All.Instrument["RHOptimizeTRFTime(mcs)", 890]);
                        int pulses = Convert.ToInt32(AppSetting.All.Instrument["RHOptimizeTRFPulses", 100]);

                        // Microsecond settings become seconds: the 890 default becomes 0.00089,
                        // and the pulse count is stored as given.
                        m.Parameters[2].Value = ledTimeUs / 1000000.0;
                        m.Parameters[3].Value = pulses;
                        m.Parameters[4].Value = delayTimeUs / 1000000.0;
                        m.Parameters[5].Value = measureTimeUs / 1000000.0;
                        break;
                    default:
                        millisec = Convert.ToInt32(AppSetting.All.Instrument["RHOptimizeFITopTime(ms)", 100]);
                        m.Parameters[2].Value = millisec / 1000.0;
                        break;
                }//switch
            }//try
            catch (Exception)
            {
				// Any failure, including a missing parameter or a rejected value, becomes one
				// localized ApplicationException.
				throw new ApplicationException(Text.GetText("RHOptimizationWrongParams"));
            }
        }
        public void EndReadHeightOptimization()
        {

        }
        protected void OnOptimizeDone(CmdResponseEventArgs args)
        {
            Trace.WriteLine("FluoroInstrument::OnOptimizeDone()");

            string resp = this._conn.CurrentCommand.Response;
            string[] parts = resp.Split(' ');
            double rh = -1;
            try
            {
                // Token 2 of the space-split reply is in hundredths of a millimetre: "x y 1250"
                // gives 12.5 mm. An unreadable reply leaves -1, which is still reported.
                rh = double.Parse(parts[2]) / 100.0;
            }
            catch (Exception)
            { }
            this.OnSimpleCommandComplete(rh, args.Error); //[in mm]
        }
        protected virtual double GetReadHeight(ILabware lab, ILayout lay, MethodBase mth)
        {
            if (!(mth is ABSMethodFluoro) && !(mth is AbsMethodV2))
            {
                // For non-absorbance methods, a non-negative layout starting height wins and is
                // divided by 10, so 80 becomes 8. Next comes a non-negative labware default
                // height.
                if (lay != null && lay.StartingReadingHeight >= 0)
                    return lay.StartingReadingHeight / 10; //in mm
                if (lab != null && lab.DefaultReadingHeight_Z >= 0)
                    return lab.DefaultReadingHeight_Z;
            }
            // This applies to absorbance methods, or when neither the layout nor the labware gives
            // a non-negative height. It is MaxReadHeight divided by 10 less the plate height, with
            // or without the lid as the layout says; lab must be non-null here, and a null layout
            // counts as unlidded.
            return this.MaxReadHeight / 10 - (lay != null && lay.Lidded ? lab.PlateHeightWithLid_Z : lab.PlateHeight_Z);
        }
        public override void SetCurrentLabware(ILabware lab, ILayout lay, MethodBase mth)
        {
            // Both the labware and its current lot are required before anything is computed or
            // sent.
            if (lab == null)
                throw new ArgumentException(Text.GetText("LabwareNullError"));
            ILabwareLot lt = lab.CurrentLabwareLot;
            if (lt == null)
				throw new ArgumentException(Text.GetText("LabMustHaveLot"));
            // Sign and rounding are fixed here: a height of -0.8504 becomes 0.85, sent below as
            // 850.
            double rh = Math.Round(Math.Abs(GetReadHeight(lab, lay, mth)),3); //hack to solve rounding + has to be in cm
            Trace.WriteLine("SetcurrentLabware - Reading Height: " + rh.ToString("0.00"));
            // Well distances become truncated integers in thousandths, formatted with the current
            // culture; FluoroNG instead gets three decimals with en-US formatting.
            string wdx = ((int)(lt.WellDistance_X * 1000)).ToString("0", CultureInfo.CurrentCulture);
            string wdy = ((int)(lt.WellDistance_Y * 1000)).ToString("0", CultureInfo.CurrentCulture);
            if (this is FluoroNG)
            {
                wdx = ((lt.WellDistance_X * 1000)).ToString("0.000", new CultureInfo("en-US", false));
                wdy = ((lt.WellDistance_Y * 1000)).ToString("0.000", new CultureInfo("en-US", false));
            }

            // Every length is sent in thousandths truncated to int. The plate height uses the
            // lidded value only when a layout says lidded, and the well shape is 0 for round and 1
            // otherwise.
            string plateSetup = $"PLATE {"Temp"} {(int) (lab.PlateLength_X*1000):d} {(int) (lab.PlateLength_Y*1000)} " +
                                $"{(lay != null && lay.Lidded ? (int)(lab.PlateHeightWithLid_Z * 1000) : (int)(lab.PlateHeight_Z * 1000))} " +
                                $"{(int) (lt.WellDepth_Z*1000)} {(int) (lt.Well1_X*1000)} {(int) (lt.Well1_Y*1000)} " +
                                $"{lab.Wells_X} {lab.Wells_Y} {wdx} {wdy} {(int) (lt.WellLength_X * 1000)} {(int) (lt.WellWidth_Y * 1000)} " +
                                $"{(lab.WellShape == eWellShape.Round ? 0 : 1)} {lab.WellVolume} 0 {(int) (rh * 1000)} 1 1";

            Trace.WriteLine("Setting the plate: " + plateSetup);

            // Offline the setup is only traced and never sent.
            if (!this.Connected)
                return;
            this._conn.Send(new InstrCmd(plateSetup, 1, 10), true);
            FluoroLabwareUtility.DisablePlateHeightCheckZalleVelIfPlateIsInserted(this, this._conn, lab);
            PlateOrientation po = lay != null ? lay.Orientation : PlateOrientation.Portrait;
            // SHIFT is sent once per step of the orientation's underlying enum value; an
            // orientation with value 2 sends two SHIFTs, and a null layout uses Portrait.
            for (int i = 0; i < (int)po; i++)
            {
                this._conn.Send(new InstrCmd("SHIFT", 1, 10), true);
            }
        }

        public virtual void CheckSetFilters(IDetectMethod mthd)
        {
            // An ID of 0 means the method names no filter of that kind, so that slider is not
            // checked.
            int exFilterSliderID = 0, emFilterSliderID = 0;
            string ef = null, ee = null;

            foreach (MethodParameter mp in mthd.Parameters)
            {
                // Any parameter whose name contains ExcitationFilter or EmissionFilter is resolved
                // in its pool; if several match, the last one sets the slider and filter.
                if (mp.Name.IndexOf("ExcitationFilter", StringComparison.CurrentCulture) != -1)
                {
					int idx = this._config.ExCarrierPool.IndexOf((string)mp.Value, FilterType.Excitation,
                        ((DetectMethodBase)mthd).FilterTech);
                    if (idx == -1)
						throw new ArgumentException(string.Format(Text.GetText("ExFilter{0}NotDefined"),
                            mp.Value));
					ef = this._config.ExCarrierPool[idx].ToString();
					exFilterSliderID = this._config.ExCarrierPool[idx].ID;
                }
                if (mp.Name.IndexOf("EmissionFilter", StringComparison.CurrentCulture) != -1)
                {
					int idx = this._config.EmCarrierPool.IndexOf((string)mp.Value, FilterType.Emission,
                        ((DetectMethodBase)mthd).FilterTech);
                    if (idx == -1)
						throw new ArgumentException(string.Format(Text.GetText("EmFilter___0____NotDefined"),
                            mp.Value));
					ee = this._config.EmCarrierPool[idx].ToString();
					emFilterSliderID = this._config.EmCarrierPool[idx].ID;
                }
            }

            // The sliders are always read from the device here; if the read fails they come back
            // as zeros and fail any non-zero requirement.
            int[] band = GetCurrentSliders(true);
            if (exFilterSliderID != 0  && band[0] != exFilterSliderID)
                throw new ApplicationException(string.Format(Text.GetText("ExFilterSlider___0____NotInserted"),
                    exFilterSliderID));
            if ((emFilterSliderID != 0) && (band[1] != emFilterSliderID))
                throw new ApplicationException(string.Format(Text.GetText("EmFilterSlider___0____NotInserted"),
                    emFilterSliderID));
            if (ef != null)
            {
                // The filter is selected on the device only after both slider checks passed; A is
                // excitation and B is emission.
                string par = string.Format("SF A {0}", ef);
                this._conn.Send(new InstrCmd(par,1,10), true);
            }
            if (ee != null)
            {
                string par = string.Format("SF B {0}", ee);
                this._conn.Send(new InstrCmd(par, 1, 10), true);
            }
        }

        public override Exception CheckFilters(IDetectMethod mthd, bool onlyDefined, bool readFromdevice, bool exceptionOnError)
        {
            int exFilterSliderID = 0, emFilterSliderID = 0;
            string ef = null, ee = null;

            foreach (MethodParameter mp in mthd.Parameters)
            {
                if (mp.Name.IndexOf("ExcitationFilter", StringComparison.CurrentCulture) != -1)
                {
					int idx = this._config.ExCarrierPool.IndexOf((string)mp.Value, FilterType.Excitation,
                        ((DetectMethodBase)mthd).FilterTech);
                    if (idx == -1)
                    {
                        // With exceptionOnError false the same error is returned instead of
                        // thrown, so callers can test for null.
                        if (exceptionOnError)
							throw new ArgumentException(string.Format(Text.GetText("ExFilter___0____NotDefined"), mp.Value));
                        return new ArgumentException(string.Format(Text.GetText("ExFilter___0____NotDefined"),
                        mp.Value));
                    }
					ef = this._config.ExCarrierPool[idx].ToString();
					exFilterSliderID = this._config.ExCarrierPool[idx].ID;
                }
                if (mp.Name.IndexOf("EmissionFilter", StringComparison.CurrentCulture) != -1)
                {
					int idx = this._config.EmCarrierPool.IndexOf((string)mp.Value, FilterType.Emission,
                        ((DetectMethodBase)mthd).FilterTech);
                    if (idx == -1)
                    {
                        if (exceptionOnError)
							throw new ArgumentException(string.Format(Text.GetText("EmFilter___0____NotDefined"), mp.Value));
                        return new ArgumentException(string.Format(Text.GetText("EmFilter___0____NotDefined"), mp.Value));
                    }
					ee = this._config.EmCarrierPool[idx].ToString();
					emFilterSliderID = this._config.EmCarrierPool[idx].ID;
                }
            }

            // With onlyDefined, or offline, only the names were checked and null means every
            // filter is defined.
            if (onlyDefined || !this.Connected)
                return null;

            int[] band = GetCurrentSliders(readFromdevice);

			// A mismatch between device and config refreshes the config, but the checks below
			// still use the values read before the refresh.
			if (band[0] != this._config.ExcitationFilters.ID || band[1] != this._config.EmissionFilters.ID)
				this.Refresh();

			// The required slider must be the one inserted; otherwise an error naming the required
			// slider ID is thrown or returned.
			if (exFilterSliderID != 0 && band[0] != exFilterSliderID)
			{
				if (exceptionOnError)
					throw new ApplicationException(string.Format(Text.GetText("ExFilterSlider___0____NotInserted"), exFilterSliderID));
				return new ApplicationException(string.Format(Text.GetText("ExFilterSlider___0____NotInserted"), exFilterSliderID));
			}
			if ((emFilterSliderID != 0) && (band[1] != emFilterSliderID))
			{ 
				if (exceptionOnError)
					throw new ApplicationException(string.Format(Text.GetText("EmFilterSlider___0____NotInserted"), emFilterSliderID));
				return new ApplicationException(string.Format(Text.GetText("EmFilterSlider___0____NotInserted"), emFilterSliderID));
			}
			return null;
        }

        public void CheckErrors()
		{
			if (!this.Connected)
				return;
			// Sent only when connected. Device error replies go through the ErrorMsgHandler set at
			// connect.
			this._conn.Send(new InstrCmd("GEEC", 1, 5), true);
		}
	    #endregion
        #endregion
        #region Private methods

		void _config_UndefinedSlideInserted(object sender, EventArgs e)
		{
			Trace.WriteLine("FluoroInstrument::UndefinedSlideInserted");
		}

		private void CheckForUndefinedSlide()
		{
			// Automated instruments are never prompted. The message can be suppressed by the user
			// through ShowAgainMsg; answering No drops the slide, and Yes hands it to the settings
			// dialog.
			if(this._undefinedSlide != null && !this.IsAutomated)
			{
				if(DialogResult.Yes == ShowAgainMsg.Show("SlideNotDefinedInformation", "Information", "InformIfUndefinedSlideInserted", MessageBoxButtons.YesNo))
				{
					this.ShowSlideSettings();
				}
				else
					this._undefinedSlide = null;
			}
		}

		private bool IsIRInstalled()
        {
            // Entries 130 to 144 are each checked for the value 2. The entry at 130+k pairs with
            // 16-bit values at 70+2k and 100+2k: for 131 those are bytes 72 and 73 and bytes 102
            // and 103.
            for (int i = 130; i < 145; i++)
            { //Reagent
                try
                {
					Trace.WriteLine(string.Format("Reading {0}: {1}", i, this.mPicEepromData[i]));
                    if ((int)this.mPicEepromData[i] == 2)
                    {
                        int angleIndex = ((i - 130) * 2) + 70;
                        int ang = (this.mPicEepromData[angleIndex] * 256) + this.mPicEepromData[angleIndex + 1];
						Trace.WriteLine(string.Format("Reading {0}: {1}", angleIndex, ang));
                        angleIndex = ((i - 130) * 2) + 100;
						int wave = (this.mPicEepromData[angleIndex] * 256) + this.mPicEepromData[angleIndex + 1];
						Trace.WriteLine(string.Format("Reading {0}: {1}", angleIndex, wave));
						// Returns true at the first entry whose ang is at most 900 and whose wave
						// is at least 977.
						if (ang <= 900 && wave >= 977)
                            return true;
                    }
                }
                catch(Exception) 
				{ 
					// A null or short EEPROM list ends the scan, and IR is reported as not
					// installed.
					break; 
				} //Pic eeprom read failed
            }
            return false;
        }

	#endregion
    }
}
