/*
 * Configures and queries an absorbance instrument over a direct communication link that exchanges
 * short character-coded commands. Construction sets up one emission carrier and one eight-position
 * excitation carrier, then loads default filter definitions from an XML file named by the skin.
 * Init reads recognition data, firmware version and filter wavelengths from the device in that
 * order, and the filter step replaces the excitation carrier with what the device reports. Status
 * checks turn error bits into localized messages, and lamp adjustment writes each installed
 * default filter back to the device on a background task, reporting through
 * LampAdjustProgressChanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Nordanix.ResourceReader;
using Apex.Device.Communication;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using GALRARIX.CommonComponents.Logging;
using Resources = Nordanix.ResourceReader.Resources;

namespace Apex.Device
{
    internal class Config2010 : ConfigBase, IConfig2010
    {
        /// <summary>
        /// Firmware filter positions run 1 to MaxFilterCount while carrier indexes run 0 to 7.
        /// </summary>
        private const int MaxFilterCount = 8;
        private readonly IDirectCommunication mDirectCommunication;
        private const ushort WavelenghtRangeStart = 400;
        private const ushort WavelenghtRangeEnd = 750;

        public static Config2010 Generate(InstrumentSkin skin, IDirectCommunication comm)
        {
            // Both arguments are checked here, before the base constructor call reads
            // skin.TypeCode.
            if (comm == null || skin == null)
                throw new ArgumentException();
            return new Config2010(skin, comm);
        }

        private Config2010(InstrumentSkin skin, IDirectCommunication comm) : base(null,
            skin.TypeCode, null, skin)
        {
            mDirectCommunication = comm;
            InitalizeDefaults(skin);
        }

        private void InitalizeDefaults(InstrumentSkin skin)
        {
            // These carriers are the defaults until LoadSlideDefs or InitFilters replaces the
            // excitation side.
            _availEmCarriers = new FilterCarrierCollection(FilterType.Emission, 1, 1)
            {
                new FilterCarrier("1", 1, FilterType.Emission, 1)
            };
            _availExCarriers = new FilterCarrierCollection(FilterType.Excitation, 1, MaxFilterCount)
            {
                new FilterCarrier("1", 1, FilterType.Excitation, MaxFilterCount)
            };
            _carEm = _availEmCarriers[0];
            _carEx = _availExCarriers[0];
            LoadSlideDefs(skin.FilterConfig);
        }

        private void LoadSlideDefs(string fileName)
        {
            string slideDefsFileName = DirectoryLookup.GetAllUsersBaseDir + @"filters\" + fileName;

            // An empty name, or a file not found under the filters folder, quietly keeps the
            // built-in defaults.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(slideDefsFileName))
                return;

            try
            {
                var dSFilterSlider = new DSFilterSlider();
                dSFilterSlider.ReadXml(slideDefsFileName);
                // After the pool is reloaded from XML, _carEx takes the first entry of
                // _availExCarriers; any read failure becomes a DeviceException carrying the
                // original message.
                ExCarrierPool = ExCarrierPool.Load(dSFilterSlider);
                _carEx = _availExCarriers[0];
            }
            catch (Exception e)
            {
                throw new DeviceException(Resources.Text.GetText("LoadDefaultFilterConfigFailed"),
                    e.Message,
                    string.Empty,
                    0);
            }
        }

        public override void Init(string strConfig)
        {
            InitDirectly();
        }

        public void InitDirectly()
        {
            // Each step throws DeviceException on failure, which stops the later steps.
            InitRecognitionData(mDirectCommunication);
            InitFwVersion(mDirectCommunication);
            InitFilters(mDirectCommunication);
        }

        public string CheckForError()
        {
            return CheckInstrumentErrors(mDirectCommunication);
        }

        internal static string CheckInstrumentErrors(IDirectCommunication directCommunication)
        {
            // A disconnected device reports no error instead of throwing.
            if (!directCommunication.Connected)
                return string.Empty;

            try
            {
                string response = directCommunication.SendSimpleCmd("T", 1, 1);

                // The first status char is checked on bits 1 to 7 and wins over the second; a
                // first byte of 1 has only bit 0 set, so it falls through to the second byte,
                // checked on bits 0 to 4.
                byte statusByte = (byte) response[0];
                if (statusByte > 0)
                {
                    var status1 = (StatusByte1Errors) (GetFirstBitSet(statusByte, 1, 7));
                    if (status1 != 0)
                    {
                        return Resources.Text.GetText("EmaxPlusStatusError_" + status1);
                    }
                }
                statusByte = (byte) response[1];
                if (statusByte > 0)
                {
                    var status2 = (StatusByte2Errors) (GetFirstBitSet(statusByte, 0, 4));
                    if (status2 != 0)
                    {
                        return Resources.Text.GetText("EmaxPlusStatusError_" + status2);
                    }
                }

                return string.Empty;
            }
            catch (Exception e)
            {
                // Any failure, including a reply shorter than two characters, is rethrown as a
                // DeviceException with the original message embedded.
                throw new DeviceException(string.Format(Resources.Text.GetText("DeviceConfigError"), e.Message),
                    Resources.Text.GetText("CategoryDeviceConfig"),
                    string.Empty,
                    0);
            }
        }

        /// <summary>
        /// Scans bits startBit to endBit inclusive and returns the value of the first set bit, so
        /// 0b0110 scanned from bit 0 gives 2; returns 0 if none is set.
        /// </summary>
        private static int GetFirstBitSet(byte statusByte, int startBit, int endBit)
        {
            for (int i = startBit; i <= endBit; i++)
            {
                if ((statusByte & ((int) Math.Pow(2, i))) > 0)
                    return (int) Math.Pow(2, i);
            }
            return 0;
        }


        public IEnumerable<int> GetFilters()
        {
            return _carEx.GetWavelengthArray(FilterMeasureTech.Absorbance);
        }

        public IEnumerable<int> GetDefaultFilters()
        {
            // Defaults come from the first pooled carrier, which LoadSlideDefs may have filled
            // from XML.
            return ExCarrierPool[0].GetWavelengthArray(FilterMeasureTech.Absorbance);
        }


        public void AdjustLampForAllFilters()
        {
            // Returns at once; results arrive only through LampAdjustProgressChanged, raised on
            // the worker thread.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        for (uint i = 0; i < MaxFilterCount; i++)
                        {
                            if (ExCarrierPool[0][i].Installed)
                            {
                                // Index i is written as firmware position i+1, and the first
                                // failed write stops the loop and reports failure with any device
                                // status error appended.
                                if (!WriteFilter(mDirectCommunication, (int) i + 1, ExCarrierPool[0][i].Wavelength))
                                {
                                    OnLampAdjustFailed(Resources.Text.GetText("LampAdjustFailed")
                                                       + CheckForError());
                                    return;
                                }
                            }
                        }
                        //alles gut
                        OnLampAdjustProgressChanged(string.Empty, true);
                    }
                    catch (Exception e)
                    {
                        // Exceptions, including a DeviceException from CheckForError, are logged
                        // and reported as a failure so they do not escape the task.
                        LoggerFactory.Logger.Error("AdjustLampForAllFilters failed:  ", e);
                        OnLampAdjustFailed(Resources.Text.GetText("LampAdjustFailed") + e.Message);
                    }
                });
        }

        public event EventHandler<LampAdjustProgressArgs> LampAdjustProgressChanged;


        public string FirmwareVersion
        {
            get { return _fwver; }
        }

        public int MinimumWavelength
        {
            get { return WavelenghtRangeStart; }
        }

        public int MaximumWavelength
        {
            get { return WavelenghtRangeEnd; }
        }

        protected void OnLampAdjustProgressChanged(string status, bool isFinished)
        {
            if (LampAdjustProgressChanged != null)
                LampAdjustProgressChanged(this, new LampAdjustProgressArgs(status, isFinished));
        }

        protected void OnLampAdjustFailed(string reason)
        {
            if (LampAdjustProgressChanged != null)
                LampAdjustProgressChanged(this, new LampAdjustProgressArgs(reason, true, true));
        }


        private void InitFilters(IDirectCommunication comm)
        {
            // Positions whose stored wavelength lies outside 400 to 750 get wavelength 0 and no
            // measuring technique, yet every position is then marked inserted.
            var fcc = new FilterCarrier(string.Empty, 1, FilterType.Excitation, MaxFilterCount);
            for (uint i = 0; i < MaxFilterCount; i++)
            {
                ushort wavelength = ReadFilter(comm, (int) i + 1);
                if (IsLegalWavelength(wavelength))
                {
                    fcc[i].Wavelength = wavelength;
                    fcc[i].ApplyTo = FilterMeasureTech.Absorbance;
                }
                else
                {
                    fcc[i].Wavelength = 0;
                    fcc[i].ApplyTo = FilterMeasureTech.None;
                }
            }
            fcc.SetInserted(true);
            _carEx = fcc;
        }

        private bool IsLegalWavelength(ushort wl)
        {
            return wl >= WavelenghtRangeStart && !(wl > WavelenghtRangeEnd);
        }

        private ushort ReadFilter(IDirectCommunication comm, int position)
        {
            try
            {
                // The position goes after F as one character code, and the two reply chars are
                // hundreds and remainder: codes 4 and 50 give 4*100+50 = 450.
                string response
                    = comm.SendSimpleCmd(string.Format("F{0}", char.ConvertFromUtf32(position)), 1, 1);
                int hbyte = response[0];
                int lbyte = response[1];
                return (ushort) (hbyte*100 + lbyte);
            }
            catch (Exception e)
            {
                throw new DeviceException(string.Format(Resources.Text.GetText("DeviceConfigError"), e.Message),
                    Resources.Text.GetText("CategoryDeviceConfig"),
                    string.Empty,
                    0);
            }
        }

        private bool WriteFilter(IDirectCommunication comm, int position, ushort wavelength)
        {
            // G, then the position as one char, then the wavelength as hundreds and remainder
            // chars, so 450 becomes codes 4 and 50.
            string cmd = string.Format("G{0}{1}", char.ConvertFromUtf32(position), CreateSplittedWavlengthString(wavelength));

            // The trace shows the letter, then the code values with the last padded to two digits,
            // so position 1 with 450 prints as G1450.
            Trace.WriteLine("Config2010:WriteFilter() sending " + cmd[0] +
                            char.ConvertToUtf32(cmd, 1)
                            + char.ConvertToUtf32(cmd, 2)
                            + char.ConvertToUtf32(cmd, 3).ToString("D2"));

            OnLampAdjustProgressChanged(
                string.Format(Resources.Text.GetText("LampAdjustStatus"), position), false);
            string response = comm.SendSimpleCmd(cmd, 10, 30);
            // Only a reply of exactly "r" counts as success; any other text fails the write.
            return response == "r";
        }

        /// <summary>
        /// Encodes the same hundreds-and-remainder pair that ReadFilter decodes, each part as one
        /// character.
        /// </summary>
        internal static string CreateSplittedWavlengthString(int wavelength)
        {
            int hBits = (wavelength/100);
            int lBits = (wavelength%100);
            return string.Format("{0}{1}", char.ConvertFromUtf32(hBits), char.ConvertFromUtf32(lBits));
        }

        private void InitFwVersion(IDirectCommunication comm)
        {
            try
            {
                string response = comm.SendSimpleCmd("T", 1, 1);

                // The decimal form of the third reply char gives two version digits, so code 23
                // gives V2.3 b0; a code below 10 has one digit and ends in a DeviceException.
                string hexString = ((int)response[2]).ToString(CultureInfo.InvariantCulture);
                _fwver = string.Format("V{0}.{1} b0", hexString[0], hexString[1]);
            }
            catch (Exception e)
            {
                throw new DeviceException(string.Format(Resources.Text.GetText("DeviceConfigError"), e.Message),
                    Resources.Text.GetText("CategoryDeviceConfig"),
                    string.Empty,
                    0);
            }
        }

        private void InitRecognitionData(IDirectCommunication comm)
        {
            try
            {
                var recData = new StringBuilder();
                // Replies to registers 250 and 251 are joined and parsed as the device type, and
                // those to 252 to 255 form the serial number; a non-numeric type makes uint.Parse
                // throw, which becomes a DeviceException.
                recData.Append(comm.SendSimpleCmd("R" + char.ConvertFromUtf32(250), 1, 1));
                recData.Append(comm.SendSimpleCmd("R" + char.ConvertFromUtf32(251), 1, 1));
                Set_DeviceType(uint.Parse(recData.ToString()));
                recData.Clear();

                recData.Append(comm.SendSimpleCmd("R" + char.ConvertFromUtf32(252), 1, 1));
                recData.Append(comm.SendSimpleCmd("R" + char.ConvertFromUtf32(253), 1, 1));
                recData.Append(comm.SendSimpleCmd("R" + char.ConvertFromUtf32(254), 1, 1));
                recData.Append(comm.SendSimpleCmd("R" + char.ConvertFromUtf32(255), 1, 1));
                Set_SerialNr(recData.ToString());
            }
            catch (Exception e)
            {
                throw new DeviceException(string.Format(Resources.Text.GetText("DeviceConfigError"), e.Message),
                    Resources.Text.GetText("CategoryDeviceConfig"),
                    string.Empty,
                    0);
            }
        }
    }
}
