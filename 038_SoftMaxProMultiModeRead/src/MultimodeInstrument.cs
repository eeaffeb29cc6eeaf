/*
 * Drives a multimode reader: Initialize obtains the reader through the instrument detector,
 * connects an offline device and runs the firmware check. PrepareRead then refreshes the reader,
 * verifies the selected cartridge is installed in the right position, builds the detection method
 * and sets default wavelengths. The settings, cartridge name, current cartridge and detection
 * method are shared fields read by these steps, so the reader must exist before PrepareRead runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using Nordanix.Controls;

using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;

using GALRARIX.CommonComponents.Logging;

using GALRARIX.ExceptionLogging;

using SoftMaxPro.Logger;
using SoftMaxPro.MultiModeSettings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MultiModeRead
{
	internal class MultimodeInstrument : IMultiModeInstrument
	{
		/// <summary><see cref="IMultiModeInstrument.IsAutomated"/></summary>
		public bool IsAutomated
		{
			get { return _isAutomated; }
			set { _isAutomated = value; }
		}

		/// <summary>
		/// Stays null until Initialize gets it from the detector; once set, later calls reuse it.
		/// </summary>
		private FluoroNG _multiReader;

		private InstrumentSettings _settings;

		private IInstrumentDetector _instrumentDetector;

		private bool _isAutomated;

		/// <summary>
		/// Matched against each cartridge Alias when looking for the installed cartridge, and the
		/// value "TUNE" selects a special filter set.
		/// </summary>
		private string _CartridgeName
		{
			get;
			set;
		}

		/// <summary>
		/// Rebuilt on every PrepareRead; null means no method provider matched.
		/// </summary>
		private IDetectMethod _detectionMethod;
		protected string _instrBoot = String.Empty;
		private Cartridge _CurrentCartridge;

		private FluoroNG _Reader
		{
			get
			{
				return this._multiReader;
			}
		}

		/// <summary>
		/// Returns the firmware check result only when the device was offline and Connect
		/// succeeded. An already online device falls through to CommunicationError.
		/// </summary>
		private ReaderStatus Initialize(string communicationName, int version)
		{
			try
			{
				Trace.WriteLine("ParadigmReader::Initialize().");
				if (this._Reader == null)
				this._multiReader = this._instrumentDetector.GetObjectOnPort(communicationName, version);
				if (_Reader != null && _Reader.CommDevice != null && _Reader.CommDevice.State == DeviceStates.Offline)
				{
					_Reader.Connect();
					return this.CheckUpdateFW_PIC();
				}
			}
			catch (DeviceException ex)
			{
				Trace.WriteLine("Error on Connect: " + ex.Message);
				ExceptionLogger.LogException(ex);
				// Automated runs rethrow so the caller sees the device error instead of a status.
				if (IsAutomated)
				{
					throw;
				}

				if (_Reader != null)
				{
					// The message is compared with the localized locked-instrument text, so only
					// that exact error triggers the unlock attempt.
					if (ex.Message == Nordanix.Controls.PropertieClass.GetText("InstrumentLockedError"))
					{
						// A false result means the instrument is no longer locked, so the firmware
						// check proceeds.
						if (!TryToUnlockInstrument())
							return CheckUpdateFW_PIC();
						else
						    return ReaderStatus.CommunicationError;
					}
				}
			}
			return ReaderStatus.CommunicationError;
		}

		/// <summary>
		/// Returns the lock state after the unlock procedure. If reading TransportLocked throws,
		/// the error is logged and the instrument is reported as still locked.
		/// </summary>
		private bool TryToUnlockInstrument()
		{
			_Reader.StartUnlockProcedure();
			bool isLocked = true;
			try
			{
				isLocked = _Reader.TransportLocked;
			}
			catch (Exception ex)
			{
				ExceptionLogger.LogException(ex);
			}
			return isLocked;
		}

		/// <summary>
		/// When disconnected, the configured cartridge pool is used; when connected, the installed
		/// top and bottom cartridges are used. Either way only recognized cartridges are kept, and
		/// a missing reader yields null.
		/// </summary>
		private Apex.Device.Cartridges.Cartridge[] GetInstalledCartridgePool()
		{
			if (this._Reader == null)
			{
				return null;
			}
			List<Apex.Device.Cartridges.Cartridge> list = new List<Apex.Device.Cartridges.Cartridge>();
			List<Apex.Device.Cartridges.Cartridge> list2 = new List<Apex.Device.Cartridges.Cartridge>();
			if (!this._Reader.Connected)
			{
				list.AddRange(this._Reader.V2Config.CartridgePool);
			}
			else
			{
				list.AddRange(this._Reader.V2Config.TopKeeper.Installed);
				list.AddRange(this._Reader.V2Config.BottomKeeper.Installed);
			}
			foreach (Apex.Device.Cartridges.Cartridge cartridge in list)
			{
				if (cartridge.Recognized)
				{
					list2.Add(cartridge);
				}
			}
			return list2.ToArray();
		}

		private void Uninitialize()
		{
			Trace.WriteLine("ParadigmReader::Uninitialize().");
			this.SilentDisconnect();
		}

		public bool IsShaking()
		{
			return _Shaker.IsShaking;
		}

		/// <summary>
		/// Safe to call repeatedly: nothing happens without a shaker or when it is idle.
		/// </summary>
		public void StopShaking()
		{
			if (_Shaker == null)
				return;

			if (_Shaker.IsShaking)
				_Shaker.StopShaking();
		}

		private Shaker _Shaker
		{
			get { return _Reader.Shaker; }
		}
		/// <summary>
		/// Returns the first visible cartridge whose Alias equals _CartridgeName, or null when none
		/// matches.
		/// </summary>
		private Apex.Device.Cartridges.Cartridge GetCartridgeInInstrument()
		{
			Apex.Device.Cartridges.Cartridge[] visibleCartridgePool = this.GetVisibleCartridgePool();
			if (visibleCartridgePool == null)
			{
				return null;
			}
			return visibleCartridgePool.FirstOrDefault((Apex.Device.Cartridges.Cartridge cartridge) => cartridge.Alias.Equals(this._CartridgeName));
		}

		/// <summary>
		/// Bottom lids and white upper lids are hidden. A blue upper lid is shown only when the
		/// pool also holds a bottom lid with the same serial number, for example UpperLidBlue
		/// serial 5 paired with BottomLid serial 5. Every other type is shown.
		/// </summary>
		private bool ShouldCartBeVisible(Apex.Device.Cartridges.Cartridge cart, Apex.Device.Cartridges.Cartridge[] pool)
		{
			Apex.Device.Cartridges.CartridgeType type;
			type = cart.Type;
			switch (type)
			{
				case Apex.Device.Cartridges.CartridgeType.BottomLid:
					return false;
				case Apex.Device.Cartridges.CartridgeType.BottomWhiteLid:
					return false;
				case CartridgeType.UpperLidBlue:
					foreach (Apex.Device.Cartridges.Cartridge cartridge in pool)
					{
						if (cartridge.Type == Apex.Device.Cartridges.CartridgeType.BottomLid && cart.SerialNr == cartridge.SerialNr)
						{
							return true;
						}
					}
					return false;
				case Apex.Device.Cartridges.CartridgeType.UpperLidWhite:
					return false;
			}
			return true;
		}

		/// <summary>
		/// The whole installed pool is passed to each check so lid pairs can be matched.
		/// </summary>
		private Apex.Device.Cartridges.Cartridge[] GetVisibleCartridgePool()
		{
			Apex.Device.Cartridges.Cartridge[] installedCartridgePool = this.GetInstalledCartridgePool();
			List<Apex.Device.Cartridges.Cartridge> list = new List<Apex.Device.Cartridges.Cartridge>();
			foreach (Apex.Device.Cartridges.Cartridge cartridge in installedCartridgePool)
			{
				if (this.ShouldCartBeVisible(cartridge, installedCartridgePool))
				{
					list.Add(cartridge);
				}
			}
			return list.ToArray();
		}

		private void AddCustomCartridges()
		{}

		/// <summary>
		/// Order matters: the cartridge check must pass before a method is built, and
		/// SetDefaultWavelengths needs the method UpdateDetectionMethod just set.
		/// </summary>
		public void PrepareRead()
		{
			_Reader.Refresh();
			AddCustomCartridges();
			CheckSelectedCartridgeInCorrectPosition();

			UpdateDetectionMethod();
			if (_detectionMethod == null)
				throw new InvalidParameterException();
			SetDefaultWavelengths();
		}

		/// <summary>
		/// Returns the first provider that uses this cartridge with this technique, or null.
		/// </summary>
		protected MethodProvider GetMethodProvider(Apex.Device.Cartridges.Cartridge cart, MeasureTech measTech)
		{
			foreach (Apex.Device.Cartridges.MethodProvider methodProvider in _Reader.DetectionMethodProviders)
			{
				if (methodProvider.IsUsing(cart) && methodProvider.Technique == measTech)
				{
					return methodProvider;	
				}
			}
			return null;
		}

		private void UpdateDetectionMethod()
		{
			_detectionMethod = null;

			// The technique is swapped to fit the cartridge level: a bottom cartridge turns
			// FluorescenceIntensityTop into TimeResolvedFluorescence, and a top cartridge does the
			// reverse. Other techniques are kept.
			var techToUse = _settings.CurrentMeasureTech;
			if (_CurrentCartridge.Level == CartridgeLevel.Bottom && techToUse == MeasureTech.FluorescenceIntensityTop)
				techToUse = MeasureTech.TimeResolvedFluorescence;
			else if (_CurrentCartridge.Level == CartridgeLevel.Top && techToUse == MeasureTech.TimeResolvedFluorescence)
				techToUse = MeasureTech.FluorescenceIntensityTop;

			var selectedTechniqueProvider = GetMethodProvider(_CurrentCartridge, techToUse);
			if(selectedTechniqueProvider != null)
			{
				if(selectedTechniqueProvider.FilterSets.Length == 0)
					_detectionMethod = selectedTechniqueProvider.GetMethod(string.Empty, _Reader, string.Empty);
				else if(_CartridgeName == "TUNE") // TUNE cartridge has "Selectable Wavelength" filterset with the same name
					_detectionMethod = selectedTechniqueProvider.GetMethod(string.Empty, _Reader, "Selectable Wavelength");
				else // use all the filter set providers" and merge them
				{
					// One method is built per filter set, and the results are merged into a single
					// method.
					var methods = selectedTechniqueProvider.FilterSets.Select(fset => selectedTechniqueProvider.GetMethod(string.Empty, _Reader, fset)).ToList();
					_detectionMethod = DetectionMethodUtil.MergeFilters(methods);
				}
			}
		}

		/// <summary>
		/// Sets the default wavelengths, so they are valid
		/// </summary>
		protected void SetDefaultWavelengths()
		{
			// Each wavelength parameter with legal values is set to its first legal value; a
			// parameter with an empty LegalValues list keeps its value.
			foreach (MethodParameter mp in _detectionMethod.Parameters)
			{
				// nm can be wavelength, masklevel, gain, nominalgain, ...
				if (mp.Description.ToLower().Contains("wavelength") &&
					mp.LegalValues.Count > 0)
					mp.Value = mp.LegalValues[0];
			}
		}

		/// <summary>
		/// A missing cartridge always throws. The top/bottom position is checked only when
		/// sensitivity is defined, and built-in top cartridges are allowed for bottom reads.
		/// </summary>
		private void CheckSelectedCartridgeInCorrectPosition()
		{
			string errorMessage = string.Format(MultiModeResources.CartridgeMissing, _CartridgeName);

			Apex.Device.Cartridges.Cartridge cartridgeInInstrument = this.GetCartridgeInInstrument();
			if (cartridgeInInstrument == null)
			{
				throw new InvalidCartridgeException(errorMessage);
			}
			if (!_settings.IsSensitivityDefined)
				return;
			
			if (_settings.IsReadFromBottom && cartridgeInInstrument.Level == CartridgeLevel.Top && !cartridgeInInstrument.IsBuiltIn)
			{
				errorMessage = string.Format(MultiModeResources.CartridgeInTopButBottomSelected, _CartridgeName);
				throw new InvalidCartridgeException(errorMessage);
			}
			if (!_settings.IsReadFromBottom && cartridgeInInstrument.Level == CartridgeLevel.Bottom)
			{
				errorMessage = string.Format(MultiModeResources.CartridgeInBottomButTopSelected, _CartridgeName);
				throw new InvalidCartridgeException(errorMessage);
			}
		}

		private void SilentDisconnect()
		{
			if (_Reader != null)
				_Reader.Disconnect(true);
		}

		/// <summary>
		/// Returns CommunicationError when not connected. Automated runs skip the firmware update,
		/// which can show message boxes. Otherwise it returns the update result.
		/// </summary>
		private ReaderStatus CheckUpdateFW_PIC()
		{
			if (!_Reader.Connected)
				return ReaderStatus.CommunicationError;

			if (IsAutomated)
				return ReaderStatus.FINISHED;

			IInstrumentFirmware firmware = InstrumentFirmwareFactory.Create(_Reader);

			ReaderStatus status = firmware.UpdateFirmware();
			// Disposing the firmware helper stops and releases its startup timer.
			firmware.Dispose();
			return status;
		}
	}
}
