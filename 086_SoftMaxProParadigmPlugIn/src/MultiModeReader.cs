using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Nordanix.Controls;
using Nordanix.ResourceReader;
using Apex.Device;
using Apex.LabwareLib;
using Apex.Extensibility;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Remoting;
using MultiStack;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.UpdateUtility;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn
{

	//This is base class for every multimode reader plugin. It should layout the calls to the device in general.
	public abstract class MultiModeReader : IMultiModeReader
	{
		#region --- Constants ---

		// Limit of max shake duration in seconds
		// taken from old SpectraLib. 
		private const int MaximumShakeDurationInSeconds = 18000;

		#endregion

		protected int mAddSecondsForInit = 0;
		float mLastKnownTemp = 0;

		/// <summary>
		/// DO NOT use this property! The Shaker object can't handle all instruments, because Shaker
		/// member is not defined in the interface IInstrument. This property is only used to overhand
		/// the shaking of any ParagdimShakeSettings object to the device.
		/// Will change later by implementing an interface for shaking.
		/// </summary>
		protected abstract Shaker Shaker { get; }

		///<summary>
		///Implementation of abstract autoshake
		///</summary>
		public void SetupAutomix( AutomixSettings automixSettings, IDetectMethod method )
		{
			//if the instrument doesn't support kinetic shaking we have to use the ordinary shaker object otherwise we use kinetic automix settings 
			//the automixreaderplugin needs kinetic automix instance to do that, 
			//and checks for instrument support in SetEditabilityOfAutomix and SetAutomixVisibilityInEditMode

			if (automixSettings is KineticAutomixSettings && (automixSettings as KineticAutomixSettings).BetweenReadsSelected)
			{
				// Enum.Parse maps the settings enum onto the device enum by member name, so both
				// enums must keep matching names or this throws ArgumentException.
				method.Shaking.Type = (ShakeTypes)Enum.Parse( typeof( ShakeTypes ), 
					( automixSettings as ParadigmKineticAutomixSettings ).BetweenReadsShakeMode.ToString() );

				method.Shaking.Intensity.Value = 
					(ShakeIntensity)Enum.Parse( typeof( ShakeIntensity ), 
					( automixSettings as ParadigmKineticAutomixSettings ).BetweenReadsShakeIntensity.ToString() );

				// Between-reads shaking goes into the detect method, while before-first-read
				// shaking below goes to the Shaker; both can be set in one call.
				method.Shaking.Duration.Value = ( automixSettings as KineticAutomixSettings ).BetweenReadsDuration;
			}

			if ( automixSettings.BeforeFirstReadSelected )
			{
				if ( automixSettings is ParadigmAutomixSettings )
				{
					// Before-first-read shaking is set on the Shaker object, not on the method, so
					// it acts on the device directly rather than per read.
					Shaker.Type = (ShakeTypes)Enum.Parse( typeof( ShakeTypes ), ( automixSettings as ParadigmAutomixSettings ).ShakeMode.ToString() );
					Shaker.Intensity = (ShakeIntensity)Enum.Parse( typeof( ShakeIntensity ), ( automixSettings as ParadigmAutomixSettings ).ShakeIntensity.ToString() );
					// The cast truncates any fractional seconds of the duration toward zero.
					Shaker.Duration = automixSettings.BeforeFirstReadDuration;
				}
				else if ( automixSettings is ParadigmKineticAutomixSettings )
				{
					Shaker.Type = (ShakeTypes)Enum.Parse( typeof( ShakeTypes ), ( automixSettings as ParadigmKineticAutomixSettings ).ShakeMode.ToString() );
					Shaker.Intensity = (ShakeIntensity)Enum.Parse( typeof( ShakeIntensity ), ( automixSettings as ParadigmKineticAutomixSettings ).ShakeIntensity.ToString() );
					Shaker.Duration = automixSettings.BeforeFirstReadDuration;
				}
			}
		}

		/// <summary>
		/// We do not want the plugin to handle the instrument through the interface.
		/// Plugins normally should only implement only our proprietary interface.
		/// Hence we do not want any exposure of the very old and unspeakable 'direct access' stuff.
		/// </summary>
		protected Fluoro Reader { get; set; }
		protected Fluoro DirectAccess { get { return Reader; } }

		public virtual string GetInstrumentSerialNumber()
		{
			return "";
		}
		public virtual bool IsMeasTechSupported( string cartridgeName, MeasureTech measTech )
		{
			return false;
		}

		///<summary>
		///Sets the StakMax ejection position of the Reader to the transfer pos X/Y values or the start teaching X/Y
		///This is used for stakmax in a soft
		///</summary>
		public virtual void SetEjectionPosition( bool manualFeed )
		{
			try
			{
				RuntimeConfig config =
					new RuntimeConfig( RuntimeConfig.ApplicDataFolder + "stakmax.config" );

				// An untaught stacker leaves the reader's eject position untouched.
				if ( !config.Reader.HasBeenTeached )
					return;

				int x, y;

				if ( manualFeed )
				{
					if ( config.Stacker.IntegrationLayout == IntegrationLayout.SideBySide )
					{
						x = config.Reader.StartTeachingPosXSideBySide;
						y = config.Reader.StartTeachingPosYSideBySide;
					}
					else
					{
						x = config.Reader.StartTeachingPosXInARow;
						y = config.Reader.StartTeachingPosYInARow;
					}
				}
				else
				{
					x = config.Reader.TransferPosX;
					y = config.Reader.TransferPosY;
				}

				// For example, x=120 and y=45 give the command "PROGEJ 120 45".
				string localProgejCmd = string.Format( "PROGEJ {0} {1}", x, y );

				// Any failure here, including a missing or unreadable config file, is swallowed,
				// so the caller never learns whether the position was set.
				Reader.SendSimpleCmd( localProgejCmd, 1, 2 );
			}
			catch ( Exception )
			{
			}
		}

		public string ReaderName { get { return Reader.Name; } }
		public double ReaderTemperature { get { return DirectAccess.TempControl.Current; } }

		public virtual void SilentDisconnect()
		{
			if ( Reader != null )
				Reader.Disconnect( true );
		}

		public virtual void Refresh()
		{
			DirectAccess.Refresh();
		}

		public string FormatErrorText(DeviceException de)
		{
			return DirectAccess.FormatErrorText(de);
		}

		/// <summary>
		/// Calls cartridge change method.
		/// </summary>
		public void Load()
		{
			DirectAccess.Load();
		}

		/// <summary>
		/// Starts shaking of the device for the time of other operations.
		/// </summary>
		public void SilentShake()
		{
			// Returns early so a shake already running is not restarted with the fixed settings
			// below.
			if (IsShaking())
				return;

			try
			{
				// The carrier is loaded first when it is not at home, before shaking starts.
				if (!DirectAccess.IsPlateCarrierInHomePosition())
					DirectAccess.Load();
				// Use shake settings and start shaking
				DirectAccess.Shaker.Type = ShakeTypes.Double;
				DirectAccess.Shaker.Intensity = ShakeIntensity.Low;
				// Uses the longest allowed duration so shaking keeps running until StopShaking is
				// called.
				DirectAccess.Shaker.Duration = MaximumShakeDurationInSeconds;
				DirectAccess.Shaker.Shake( true );
			}
			catch ( Exception ex )
			{
				Logger.SmpLogger.Error( ex.ToString() );
			}
		}

		/// <summary>
		/// Calls instrument shaking method with igonoring wizard.
		/// </summary>
		public void ShakeWithGUI()
		{
         DirectAccess.Shaker.Shake( false );
		}

		/// <summary>
		/// Watches is the device shaking now.
		/// </summary>
		public bool IsShaking()
		{
			// Returns false when either DirectAccess or Shaker is null.
			if ( DirectAccess == null || Shaker == null)
				return false;
			else
         return DirectAccess.Shaker.IsShaking;
		}

		/// <summary>
		/// Stops device shaking if it is active.
		/// </summary>
		public void StopShaking()
		{
			try
			{
				if ( DirectAccess.Shaker == null )
					return;
				if ( DirectAccess.Shaker.IsShaking )
					DirectAccess.Shaker.StopShaking();
			}
			catch ( Exception ex )
			{
				Logger.SmpLogger.Error( ex.ToString() );
			}
		}

		/// <summary>
		/// Returns true if labware optimization could be done. method must be OD and labware must not be a well plate.
		/// </summary>
		public bool CanDoLabwareOptimization( IDetectMethod method, ILabware labware)
		{
			return DirectAccess.CanDoLabwareOptimization( method, labware, null );
		}
		/// <summary>
		/// Returns true if reading height optimization can be done. method has to be Lum, FL or TR.
		/// </summary>
		public bool CanOptimizeReadHeight( MeasureTech measTech, IList<IDetectMethod> methods, bool readFromButton )
		{
			return DirectAccess.CanOptimizeReadHeight( measTech, methods, readFromButton );
		}

		/// <summary>
		/// Returns the status.
		/// </summary>
		public InstrumentStatus GetInstrumentStatus()
		{
			// Throws InvalidCastException when the reader is a Fluoro that is not a FluoroNG; the
			// same holds for the other FluoroNG casts in this class.
			return ( (FluoroNG)DirectAccess ).GetInstrumentStatus();
		}

		/// <summary>
		/// Returns true if we can open and close upper plate transport.
		/// </summary>
		public bool HasUpperCartridgeDrawer()
		{
			return DirectAccess.HasUpperCartridgeDrawer;
		}

		/// <summary>
		/// Returns true if we can open and close lower plate transport.
		/// </summary>
		public bool HasLowerCartridgeDrawer()
		{
			return DirectAccess.HasLowerCartridgeDrawer;
		}

		/// <summary>
		/// Forces the FW Update.
		/// </summary>
		public void FWUpdate( FWTypes fwType, string fileName )
		{
			//Special handling for LMBX Plugins.
			if ( fwType == FWTypes.F_0 )
			{
				// lumiX does not support FW 1 - 3
				LmbXUpdater.UpdateInstrument( DirectAccess, fileName );
			}
			else
			{
				DirectAccess.FWUpdate( fwType, fileName );
			}
		}

		/// <summary>
		/// Ejects or loads the reader.
		/// </summary>
		public virtual void OpenCloseUpperDrawer()
		{
			//Forbid the reader to interfere with the injector
			if ( IsInInjectmode( true, false ) )
				return;

			// Toggles the drawer: ejects it when it is at home and loads it otherwise.
			if ( ( (FluoroNG)DirectAccess ).IsUpperCartridgeDrawerInHomePosition() )
				( (FluoroNG)DirectAccess ).EjectUpperCartridgeCarrier();
			else
				( (FluoroNG)DirectAccess ).LoadUpperCartridgeCarrier();
		}

		/// <summary>
		/// Ejects or loads the reader.
		/// </summary>
		public virtual void OpenCloseLowerDrawer()
		{
			if ( ( (FluoroNG)DirectAccess ).IsLowerCartridgeDrawerInHomePosition() )
				( (FluoroNG)DirectAccess ).EjectLowerCartridgeCarrier();
			else
				( (FluoroNG)DirectAccess ).LoadLowerCartridgeCarrier();
		}

		/// <summary>
		/// Show the Lock Instrument dialog
		/// </summary>
		public void ShowLockInstrumentDlg()
		{
			RQProcedure frm = new RQProcedure((ISupportTransportLocks)DirectAccess);
			frm.ShowDialog();
		}
		
		/// <summary>
		/// Returns true if plate carrier is in home position.
		/// </summary>
		public bool IsPlateCarrierInHomePosition()
		{
			return DirectAccess.IsPlateCarrierInHomePosition();
		}

		/// <summary>
		/// Returns true if reader is in injectmode.
		/// </summary>
		public bool IsInInjectmode( bool showMessage, bool throwException )
		{
		    if (IsShaking())
		    {
		        // Sends the F8 key to the active window while shaking, before the injector state
		        // is checked.
		        SendKeys.SendWait("{F8}");
		    }

			IInjectorSupport lmbxConfig = Reader.Config as IInjectorSupport;

			// False when the config has no injector support, when injectors are not supported, or
			// when no maintenance object is returned.
			if ( lmbxConfig == null || !lmbxConfig.InjectorsSupported || 
				!InjectorOperations.Generate( lmbxConfig.GetInjectorMaintenance() ).InjectorWashModeActive )
				return false;

			string message = Resources.Text.GetText( "InstrumentIsInInjectorMode" );

			// throwException takes precedence over showMessage; when it is set, no dialog is
			// shown.
			if ( throwException )
				throw new InvalidOperationException( message );

			if ( !showMessage )
				return true;

			Nordanix.Controls.IInteractionServices.IInteractionService dialog = 
				Nordanix.Controls.InteractionServices.InteractionService.Generate();
			dialog.NotifyUser( message, Resources.Text.GetText( "Error" ) );

			return true;
		}

		/// <summary>
		/// Returns true if reader transport is locked.
		/// </summary>
		public bool IsTransportLocked()
		{
			return ( (FluoroNG)DirectAccess ).TransportLocked;
		}

		/// <summary>
		/// Returns true if device is connected.
		/// </summary>
		public bool IsConnected()
		{
			if ( DirectAccess != null )
				return DirectAccess.Connected;
			else
				return false;
		}

		/// <summary>
		/// Gets EEPROM version information.
		/// </summary>
		public IEnumerable<string> EEPROMVersionInfo()
		{
			Eeprom eeprom = new Eeprom(DirectAccess);
			return eeprom.GetEEPROMVersionInfo;
		}

		/// <summary>
		/// Gets device serial number.
		/// </summary>
		public string SerialNumber()
		{
			return DirectAccess.SerialNr;
		}

		/// <summary>
		/// Gets PIC version.
		/// </summary>
		public virtual string PICVersion()
		{
			FluoroNG reader = DirectAccess as FluoroNG;
			if ( reader == null || reader.V2Config == null )
				return string.Empty;

			return reader.V2Config.PICVersion;
		}

		/// <summary>
		/// Gets device type ID.
		/// </summary>
		public uint V2ConfigDeviceType()
		{
			return DirectAccess.Config.DeviceType;
		}

		/// <summary>
		/// Shows instrument settings dialog.
		/// </summary>
		public void ShowSettingsDialog()
		{
			DirectAccess.Edit();
		}

		/// <summary>
		/// Gets or sets set point temperature.
		/// </summary>
		public float TempControlSetTemperature { get { return DirectAccess.TempControl.SetTemp; } set { DirectAccess.TempControl.SetTemp = value; } }

		/// <summary>
		/// Gets actual reader temperature.
		/// </summary>
		public float TempControlCurrentTemperature 
		{
			get
			{
				try
				{
					// Reads the device temperature only while the instrument is idle; otherwise,
					// or on error, returns the cached value, which is 0 until the first successful
					// read.
					if ( !DirectAccess.InstrumentBusy() )
						mLastKnownTemp = DirectAccess.TempControl.Current;
					return mLastKnownTemp;
				}
				catch ( Exception ex )
				{
					System.Diagnostics.Trace.WriteLine( "Error TempControlCurrentTemperature: " + ex.Message );
					return mLastKnownTemp;
				}
			}
		}

		/// <summary>
		/// Gets true if device has temperature control.
		/// </summary>
		public bool IsTempControlInstalled()
		{
         if ( DirectAccess != null && DirectAccess.TempControl != null )
            return DirectAccess.TempControl.Installed;
         else
            return false;
		}

		/// <summary>
		/// Gets possible detection methods, which are available for the current instrument.
		/// </summary>
		public MeasureTech[] ValidMethodsList()
		{
			List<MeasureTech> goodTechs = new List<MeasureTech>();
			// A technique counts as valid when GetDetectMethod does not throw for it; any
			// exception means it is left out.
			foreach ( MeasureTech tech in Enum.GetValues( typeof( MeasureTech ) ) )
			{
				try
				{
					DirectAccess.GetDetectMethod( tech );
					goodTechs.Add( tech );
				}
				catch ( Exception )
				{
					//Do nothing
				}
			}

			return goodTechs.ToArray();
		}

		/// <summary>
		/// Unlocks serial stack transport.
		/// </summary>
		public bool UnlockMultiStackModeReader()
		{
			if ( IsInInjectmode( true, false ) )
				return false;

			// A new MultimodeReader is made for each call and disconnected after the lock or
			// unlock. If the lock call throws, Disconnect is skipped.
			MultimodeReader multimodeReader = new MultimodeReader( DirectAccess );
			bool result = multimodeReader.UnlockCartridgeTransport();
			multimodeReader.Disconnect();
			return result;
		}

		/// <summary>
		/// Locks serial stack transport.
		/// </summary>
		public bool LockMultiStackModeReader()
		{
			if ( IsInInjectmode( true, false ) )
				return false;

			MultimodeReader multimodeReader = new MultimodeReader( DirectAccess );
			bool result = multimodeReader.LockCartridgeTransport();
			multimodeReader.Disconnect();
			return result;
		}

		/// <summary>
		/// Shows stakmax teaching wizard.
		/// </summary>
		public void DisplayTeachingWizard()
		{
			TeachingWizard teach = new TeachingWizard();
			Fluoro currentInstrument = this.DirectAccess;
			teach.CreateTeachingWizard( currentInstrument );
		}

		public LabwareOptimizer GenerateLabwareOptimizer(
			ILabware labware, IDetectMethod method, PlateOrientation orientation, bool lidded,
			double readingHeight, string startWell, string endWell )
		{
			return new LabwareOptimizer(
				labware, method, DirectAccess, orientation,
				lidded, readingHeight, startWell, endWell 
			);
		}

		public ReadHeightOptimizer GenerateReadHeightOptimizer(
			 IDetectMethod method, ILabware labware, ILayout layout )
		{
			return new ReadHeightOptimizer( method, labware, DirectAccess, layout );
		}

		public TunableOptimizer GenerateTunableOptimizer(
			 IDetectMethod method, ILabware labware, ILayout layout )
		{
			return new TunableOptimizer( method, labware, layout, (FluoroNG)DirectAccess );
		}

		public bool CanLockPlateTransport()
		{
			return this.DirectAccess.CanLockPlateTransport;
		}

		public static bool CompareBootVersions( string currVer, string availVer )
		{
			// Identical strings mean no update; a current version that cannot be parsed means an
			// update.
			if ( currVer == availVer )
				return false;

			//two bootloader Versions in fact the bootloader version string isn't according to our FW version, so cast to bool....
			double majmin = 0.0;
			double majmin2 = 0.0;
			int build = 0;
			int build2 = 0;

			//first bl versions (e.g. on ASCENTFL)
			try
			{
				var bla1 = currVer.Split( '_' );
				double decBVer = 0;
				if ( bla1.Length > 1 )
				{
					// The part after '_' becomes a fraction by dividing by 10 until it is below 1,
					// so "7_31" gives 7.31 and "7_5" gives 7.5. Note that "7_5" therefore ranks
					// above "7_31".
					decBVer = Double.Parse( bla1[1] );
					while ( decBVer >= 1 )
						decBVer /= 10;
				}

				majmin = Double.Parse( bla1[0] ) + decBVer;
				if ( bla1.Length > 2 )
					build = Int32.Parse( bla1[2] );
			}
			catch
			{
				return true;
			}

			// availabel fw versions (e.g. the ones we upload from our ftp)
			try
			{
				var bla2 = availVer.Split( '_' );
				double decBVer = 0;
				if ( bla2.Length > 1 )
				{
					decBVer = Double.Parse( bla2[1] );
					while ( decBVer >= 1 )
						decBVer /= 10;
				}
				majmin2 = Double.Parse( bla2[0] ) + decBVer;
				// A third part is the build number, so "7_31_4" gives build 4.
				if ( bla2.Length > 2 )
					build2 = Int32.Parse( bla2[2] );
			}
			catch
			{

			}

			// When the available version cannot be parsed, majmin2 stays 0 and no update is
			// reported.
			if ( ( majmin2 > majmin ) || ( majmin == majmin2 && build2 > build ) )
				return true;

			return false;
		}

		public static bool CompareFWVersions( string currVer, string availVer )
		{
			if ( currVer == availVer )
				return false;

			//Hack for the decimal numbers (LAst ones for bootloader) e.g. (V7_31)
			double majmin;
			int build;
			DateTime releaseDate;

			try
			{
				// Any parse failure of the current version means an update is needed.
				GetVersionSubInfo( currVer, out majmin, out build, out releaseDate );
			}
			catch
			{
				return true;
			}

			double majmin2;
			int build2;
			DateTime releaseDate2;

			// Unlike the current version, a malformed available version throws ArgumentException
			// to the caller.
			GetVersionSubInfo( availVer, out majmin2, out build2, out releaseDate2 );

			//With Beta FW, the build isn't set to zero. The version information for betas are misleading...
			//We define here that always the latest version is installed (which means for us that on the
			//completion date is relevant and not the fw-version)
			if ( ( majmin2 > majmin ) || ( majmin == majmin2 && build2 > build ) || ( releaseDate2.Date > releaseDate.Date ) )
				return true;

			return false;
		}

		public static bool ComparePICVersions( string currVer, string availVer )
		{
			if ( currVer == availVer )
				return false;

			//Hack for the decimal numbers (LAst ones for bootloader) e.g. (V7_31)
			double majmin;
			int build;

			//With Beta PIC firmware, the build isn't set to zero. The version information for betas are misleading...
			//We define here that always the latest version is installed (which means for us that on the completion date is relevant and not the fw-version)
			DateTime releaseDate;

			try
			{
				GetVersionSubInfo( currVer, out majmin, out build, out releaseDate );
			}
			catch
			{
				return true;
			}

			double majmin2;
			int build2;
			DateTime releaseDate2;

			// A malformed available version throws ArgumentException to the caller, as in
			// CompareFWVersions.
			GetVersionSubInfo( availVer, out majmin2, out build2, out releaseDate2 );

			if ( ( majmin2 > majmin ) || ( majmin == majmin2 && build2 > build ) || ( releaseDate2.Date > releaseDate.Date ) )
				return true;

			return false;
		}

		public static void GetVersionSubInfo( string version, out double majmin, out int build, out DateTime date )
		{
			// Expects "V<major.minor> <build> <date>", for example "V7.31 b12 15.03.2020": majmin
			// 7.31 and build 12, with the date parsed in German day.month.year order.
			string[] parts = version.Split( ' ' );
			try
			{
				majmin = Double.Parse( parts[0].Substring( 1 ), new System.Globalization.CultureInfo( "en-US", false ) );
				build = 0;
				// The build is parsed only when the second part contains 'b'; otherwise it stays
				// 0. A missing part throws and is reported as an illegal format.
				if ( parts[1].ToLower().Contains( "b" ) )
					build = Int32.Parse( parts[1].Substring( 1 ) );
				date = DateTime.Parse( parts[2], new System.Globalization.CultureInfo( "de-DE", false ) );
			}
			catch
			{
				throw new ArgumentException( "Illegal version format" );
			}
		}

	    public string FirmwareVersion
	    {
	        get
	        {
	            // Drops a leading "V", so "V7.31" is returned as "7.31".
	            return DirectAccess.Config.FWVersion.StartsWith("V") ?
                    DirectAccess.Config.FWVersion.Substring(1):
                    DirectAccess.Config.FWVersion;
	        }
	    }
	}
}
