/*
 * Backs the instrument information view. When the reader is connected, construction reads the
 * EEPROM version lines and the current slider positions; the view model then exposes them as
 * display strings alongside serial, model and firmware data. StartUpdate sends a chosen firmware
 * file to the device, then blocks in a message-pumping loop with a busy dialog until the start-up
 * timer fires. OpenCloseDrawer toggles a filter drawer and then rereads the slides, so the
 * displayed slide numbers follow the hardware.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;

using SoftMaxPro.FilterMaxPlugIn.Properties;

using Nordanix.ResourceReader;

using Apex.Extensibility.Device;

using GALRARIX.ExceptionLogging;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;

using Timer = System.Timers.Timer;
using MessageBox = System.Windows.MessageBox;

namespace SoftMaxPro.FilterMaxPlugIn.UserInterface
{
	public class FilterMaxInfoViewModel : InstrumentViewModelBase
	{
		private bool _restarted = false;
		/// <summary>
		/// The interval is in milliseconds. After a firmware update the instrument gets this long
		/// to reinitialize before the wait loop ends.
		/// </summary>
		private Timer _startUpTimer = new Timer(29000);

		private string exSlide = string.Empty;
		private string emSlide = string.Empty;

		/// <summary>
		/// "0" marks a version that was not found; the public properties show it as "N/A".
		/// </summary>
		private string mEEPROMInstrumentVersion = "0";
		private string mEEPROMPICVersion = "0";

		private IEnumerable<string> mList = new List<string>();

		public FilterMaxInfoViewModel(FilterMaxReaderModel reader)
			: base(reader)
		{
			if (Reader.FilterMax.IsConnected())
			{
				// The list must be loaded before the two version lookups below, because both scan
				// it.
				mList = Reader.FilterMax.EEPROMVersionInfo();
				mEEPROMInstrumentVersion = GetEEPROMVersionFromFile(string.Format("{0} s/n:{1}", reader.FilterMax.V2ConfigDeviceType(), Reader.FilterMax.SerialNumber()), string.Empty);
				mEEPROMPICVersion = GetEEPROMVersionFromFile(string.Format("PIC {0} s/n:{1}", reader.FilterMax.V2ConfigDeviceType(), Reader.FilterMax.SerialNumber()), string.Empty);
			}

			_startUpTimer.Elapsed += _startUpTimer_Elapsed;

			ReadSlides();
		}

		/// <summary>
		/// Scans the EEPROM lines that start with name (and also contain addInfo, unless addInfo is
		/// empty). For each, it parses the last '|'-separated part with spaces removed and keeps
		/// the highest value. For example, lines ending "| 3" and "| 12" give "12", while no match
		/// or no parsable number gives "0". Any exception during the scan is swallowed, and the
		/// maximum reached so far is returned.
		/// </summary>
		public string GetEEPROMVersionFromFile(string name, string addInfo)
		{
			int version = 0;

			try
			{
				foreach (string line in mList)
				{
					if (line.StartsWith(name))
					{
						if (addInfo == "" || line.Contains(addInfo))
						{
							string[] lineParts = line.Split('|');
							int tmp = 0;
							if (int.TryParse(lineParts[lineParts.Length - 1].Replace(" ", ""), out tmp))
								version = version < tmp ? tmp : version;
						}
					}
				}
			}
			catch
			{
			}

			return version.ToString("0");
		}
		public string PICEEPROMVersion
		{
			get
			{
				return mEEPROMPICVersion == "0" ? "N/A" : mEEPROMPICVersion;
			}
		}

		public string FirmwareEEPROMVersion
		{
			get
			{
				return mEEPROMInstrumentVersion == "0" ? "N/A" : mEEPROMInstrumentVersion;
			}
		}

		private void ReadSlides()
		{
			// Without a connection, both slides read "N/A" and the device is not queried.
			if (!Reader.FilterMax.IsConnected())
			{
				exSlide = "N/A";
				emSlide = "N/A";
				return;
			}
			// Index 0 is taken as the excitation slider and index 1 as the emission slider.
			int[] currentSliders = Reader.FilterMax.GetCurrentDeviceSliders();
			exSlide = currentSliders[0].ToString();
			emSlide = currentSliders[1].ToString();
		}

		public string SerialNumber
		{
			get { return Reader.SerialNumber(); }
		}

		public string DeviceNumber
		{
			get { return Reader.DeviceType().ToString(); }
		}

		public string PICVersion
		{
			get { return Reader.PICVersion(); }
		}

		public string FirmwareVersion
		{
			get { return "V" + Reader.FirmwareVersion; }
		}

		public string ModelName
		{
			get { return Reader.DisplayName(); }
		}

		public string InsertedExcitationSlide
		{
			get { return exSlide; }
		}

		public string InsertedEmissionSlide
		{
			get { return emSlide; }
		}

		private void _startUpTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			_startUpTimer.Stop();
			System.Diagnostics.Trace.WriteLine("StartUpTimer elapsed. Instrument initialization finished!");
			_restarted = true;
		}

		public void StartUpdate(Apex.Remoting.FWTypes fwType, string fileType)
		{
			// For a simulated reader nothing happens, not even the file dialog.
			if (Reader.IsSimulated)
				return;

			Nordanix.Controls.BusyDialog busy = null;
			try
			{
				var selectedFile = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null, "", DirectoryLookup.GetFirmwareDir,
					string.Format(Properties.Resources.FilterMaxInfoViewModel_FirmwareDownlaod + "(*.{0})|*.{0}", fileType), false, "");

				if (!string.IsNullOrEmpty(selectedFile))
				{
					var fileName = new FileInfo(selectedFile);
					// Stores the chosen folder, which is passed to the file dialog as its starting
					// directory on the next call.
					DirectoryLookup.GetFirmwareDir = fileName.DirectoryName;
					Reader.FilterMax.FWUpdate(fwType, selectedFile);

					_restarted = false;
					_startUpTimer.Start();
					// The step count matches the wait: 29000 ms / 250 ms per step = 116 steps.
					busy = new Nordanix.Controls.BusyDialog((int)(_startUpTimer.Interval / 250), true);
					busy.DisplayText = Properties.Resources.FilterMaxInfoViewModel_InitializationInstrument;

					// Each pass pumps messages and sleeps 250 ms until the Elapsed handler sets
					// _restarted. With no SynchronizingObject set, System.Timers.Timer raises
					// Elapsed on a thread-pool thread, so that handler is the only way out of this
					// loop.
					do
					{
						System.Windows.Forms.Application.DoEvents();
						Thread.Sleep(250);
						busy.PerformStep();
					} while (!_restarted);
				}
			}
			catch (DeviceException de)
			{
				ShowApexError(de);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Properties.Resources.Error, MessageBoxButton.OK,
					MessageBoxImage.Hand);
				ExceptionLogger.LogException(ex);
			}
			finally
			{
				// The busy dialog is closed and disposed whether the update succeeded or threw.
				if (busy != null)
				{
					busy.Close();
					busy.Dispose();
				}
			}
		}

		private void ShowApexError(DeviceException de)
		{
			string msg = Reader.FilterMax.FormatErrorText(de);
			MessageBox.Show(msg, Properties.Resources.Error, MessageBoxButton.OK,
				MessageBoxImage.Hand);
			ExceptionLogger.LogException(de);
		}

		public void ShowSettingsDialog()
		{
			Reader.FilterMax.ShowSettingsDialog();
		}

		/// <summary>
		/// True toggles the upper drawer and false the lower one; each toggle ejects the slider if
		/// it is loaded and loads it otherwise.
		/// </summary>
		public void OpenCloseDrawer(bool excitation)
		{
			var response = new CommandResponse();

			try
			{
				if (excitation)
				{
					OpenCloseUpperDrawer();
				}
				else
				{
					OpenCloseLowerDrawer();
				}

				ReadSlides();
			}
			catch (DeviceException de)
			{
				ShowApexError(de);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Properties.Resources.Error, MessageBoxButton.OK,
					MessageBoxImage.Hand);
				ExceptionLogger.LogException(ex);
			}
		}

		private void OpenCloseLowerDrawer()
		{
			if (Reader.FilterMax.IsEmissionFilterSliderLoaded())
				Reader.FilterMax.EjectEmissionFilters();
			else
				Reader.FilterMax.LoadEmissionFilters();
		}


		private void OpenCloseUpperDrawer()
		{
			if (Reader.FilterMax.IsExcitationFilterSliderLoaded())
				Reader.FilterMax.EjectExcitationFilters();
			else
				Reader.FilterMax.LoadExcitationFilters();
		}
	}
}
