/*
 * Uses a camera on the instrument to find out whether a plate is inserted, how tall it is and what
 * its barcode says, and caches each result. The public getters PlateHeight, Barcode and
 * IsPlateInserted call ReadAll the first time they are used. ReadAll builds one InstrumentControl
 * and runs the insertion check, then the height measurement, then the barcode read, in that order,
 * because the height step reads the insertion result. GetCameraConnection creates and connects the
 * camera on demand. StartCamera and StopCamera bracket a session with an overall trace, and two
 * app settings switch the height and barcode steps on or off.
 */
namespace Apex.Device.Camera
{
    using Communication;
    using Gimli.JsonObjects.DummyData;
    using Remoting;
    using System;
    using System.Diagnostics;
    using System.Threading;

    internal class AdvancedCameraOptions : IAdvancedCameraController
    {
        private readonly ICmdConnector mCmdConnector;

        /// <summary>
        /// A null in these nullable caches means "not read yet". Only ReadAll and the Read methods
        /// write them, so after the first read a value stays until ReadAll is called again.
        /// </summary>
        private IGimliCamera mCamera;
        private double? mPlateHeight;
        private string mBarcode;
        private bool? mIsPlateInserted;

        /// <summary>
        /// Passed as the wait argument to every GetImage call in this class.
        /// </summary>
        private const int MWaittime = 350;
        /// <summary>
        /// These positions and the LED power are read once from configuration, when the instance is
        /// constructed.
        /// </summary>
        private readonly int mXposInserted = Config.GetIntValueFromConfig("PlateInsertedPositionX", 20000, 10000, 25000);
        private readonly int mYposInserted = Config.GetIntValueFromConfig("PlateInsertedPositionY", 22400, 10000, 25000);
        private readonly int mPower = Config.GetIntValueFromConfig("PlateHeightMeasPower", 75, 20, 100);
        private readonly int mXposCarrier = Config.GetIntValueFromConfig("PlateHeightMeasCarrierPositionX", 19000, 10000, 25000);
        private readonly int mYposCarrier = Config.GetIntValueFromConfig("PlateHeightMeasCarrierPositionY", 22400, 10000, 25000);
        private readonly int yposPlate = Config.GetIntValueFromConfig("PlateHeightMeasPlatePositionY", 17470, 10000, 25000);
        private readonly int mXposBarcode = Config.GetIntValueFromConfig("BarcodeMeasPositionX", 19000, 10000, 25000);
        private readonly int mYposBarcode = Config.GetIntValueFromConfig("BarcodeMeasPositionY", 22400, 10000, 25000);

        /// <summary>
        /// Private, so Generate is the only way to create an instance. CameraLedIsOff starts
        /// signaled.
        /// </summary>
        private AdvancedCameraOptions(ICmdConnector commandConnector, IGimliCamera camera = null)
        {
            mCamera = camera;
            mCmdConnector = commandConnector;
            CameraLedIsOff = new ManualResetEventSlim(true);
        }

        /// <summary>
        /// The connector is required; the camera may be null and is then created on first use
        /// through GetCameraConnection.
        /// </summary>
        public static IAdvancedCameraController Generate(ICmdConnector commandConnector, IGimliCamera camera = null)
        {
            if (commandConnector == null)
                throw new ArgumentNullException("commandConnector");
            return new AdvancedCameraOptions(commandConnector, camera);
        }

        /// <summary>
        /// The overall trace starts even when both features are off, and then no camera connection
        /// is made.
        /// </summary>
        public void StartCamera()
        {
            GimliTrace.Start("OverallBCReadHeight");
            if (CanReadBarcode || CanReadPlateHeight)
            {
                mCamera = GetCameraConnection;
            }
        }

        /// <summary>
        /// Each access creates the camera if there is none and reconnects it if it has dropped. The
        /// Read methods use this property for every image, so each call checks the connection
        /// again.
        /// </summary>
        private IGimliCamera GetCameraConnection 
        {
            get
            {
                if (mCamera == null)
                    mCamera = new GimliCamera(true);

                if (!mCamera.IsConnected)
                    mCamera.ConnectCamera();

                return mCamera;
            }
        }

        /// <summary>
        /// The camera object is kept after Disconnect, so a later GetCameraConnection reconnects
        /// that same instance.
        /// </summary>
        public void StopCamera()
        {
            mCamera?.Disconnect();
            GimliTrace.Stop("OverallBCReadHeight", "");
        }

        /// <summary>
        /// ReadAll always assigns mPlateHeight, so Value can be read safely after it runs.
        /// </summary>
        public double PlateHeight()
        {
            if (mPlateHeight == null)
                ReadAll();

            FWUtils.USBTrace($@"PlateHeight()	{mPlateHeight}");

            return mPlateHeight.Value;
        }

        /// <summary>
        /// The first call triggers ReadAll, which sets mBarcode. Later calls return the cached value.
        /// </summary>
        public string Barcode()
        {
            if (mBarcode == null)
                ReadAll();

            FWUtils.USBTrace($@"Barcode()	{mBarcode}");

            return mBarcode;
        }

        /// <summary>
        /// Like PlateHeight, this relies on ReadAll always assigning mIsPlateInserted.
        /// </summary>
        public bool IsPlateInserted()
        {
            if (mIsPlateInserted == null)
                ReadAll();

            FWUtils.USBTrace($@"IsPlateInserted()	{mIsPlateInserted}");

            return mIsPlateInserted.Value;
        }

        /// <summary>
        /// When the instrument is not plugged in, this reports a plate as present without taking an
        /// image. When the camera cannot connect, it reports none. Neither early return writes
        /// mIsPlateInserted, which is why ReadAll stores the return value itself.
        /// </summary>
        private bool ReadPlateInserted(InstrumentControl reader = null)
        {
            reader = reader ?? InstrumentControl.Generate(mCmdConnector);
            if (!reader.IsPluged)
            {
                Trace.WriteLine("ReadPlateInserted() - Before return true in if (!reader.IsPluged) ");
                return true;
            }
            if (!GetCameraConnection.IsConnected)
            {
                Trace.WriteLine("ReadPlateInserted() - Before return false in if (!GetCameraConnection.IsConnected)");
                return false;
            }

            Trace.WriteLine("ReadPlateInserted() - After initial two ifs");
            GimliTrace.Start("PlateInserted");
            var plateInsertedImage = reader.GetImage(GetCameraConnection, mXposInserted, mYposInserted, InstrumentControl.Leds.Upper, mPower, MWaittime);

            Trace.WriteLine($"ReadPlateInserted(): Before CheckIfPlateIsNotInserted() plateInsertedImage == null {plateInsertedImage == null}");
            ImageProcessing.FileName = "";
            var isInserted = !ImageProcessing.CheckIfPlateIsNotInserted(plateInsertedImage);
            mIsPlateInserted = isInserted;
            // A detected empty carrier also forces the height to 0, so later readers see a
            // consistent result.
            if (!isInserted)
            {
                // if purely detected that there's no plate -> skip further measurements 
                mPlateHeight = 0;
                Trace.WriteLine($"ReadPlateInserted() - in if block after mPlateHeight = 0: isInserted {isInserted}");
            }
            GimliTrace.Stop("PlateInserted", "Plate inserted: " + mIsPlateInserted);
            
            Trace.WriteLine($"ReadPlateInserted() - Before the end: return isInserted ({isInserted})");
            return isInserted;
        }

        /// <summary>
        /// The checks run in a fixed order: feature disabled gives 0, instrument not plugged gives
        /// 14.5, camera not connected gives FluoroGimli.MaximalPlateHeight, and no plate gives 0.
        /// mIsPlateInserted must already be set, or reading Value throws InvalidOperationException.
        /// </summary>
        private double ReadPlateHeight(InstrumentControl reader = null)
        {
            if (!CanReadPlateHeight)
                return 0;

            reader = reader ?? InstrumentControl.Generate(mCmdConnector);
            if (!reader.IsPluged)
                return 14.5;

            if (!GetCameraConnection.IsConnected)
                return FluoroGimli.MaximalPlateHeight;

            if (!mIsPlateInserted.Value)
                return 0;

            GimliTrace.Start("PlateHeight");
            
            // The first image is taken at the carrier position and is used as a reference for the
            // whiteness test and for the height calculation.
            var heightPlateImage0 = reader.GetImage(GetCameraConnection, mXposCarrier, mYposCarrier, InstrumentControl.Leds.Right, mPower, MWaittime);
            var whitePlate = ImageProcessing.isWhitePlate(heightPlateImage0);
            var power = mPower;
            // Integer division, so the default power of 75 becomes 37 for a white plate.
            if (whitePlate)
                power /= 2;
            // The two plate images are taken at the same Y and at X positions 6000 apart, and both
            // use the possibly reduced power.
            var heightPlateImage1 = reader.GetImage(GetCameraConnection, mXposCarrier, yposPlate, InstrumentControl.Leds.Right, power, MWaittime);
            var heightPlateImage2 = reader.GetImage(GetCameraConnection, mXposCarrier + 6000, yposPlate, InstrumentControl.Leds.Right, power, MWaittime);
            var plateHeight = ImageProcessing.CalculatePlateHeight(heightPlateImage0, heightPlateImage1, heightPlateImage2);

            mPlateHeight = plateHeight;
            GimliTrace.Stop("PlateHeight", "Plate height: " + mPlateHeight);
            return plateHeight;
        }

        /// <summary>
        /// Returns an empty string when the feature is off, the instrument is not plugged in or the
        /// camera is not connected.
        /// </summary>
        private string ReadBarcode(InstrumentControl reader = null)
        {
            if (!CanReadBarcode)
                return string.Empty;

            reader = reader ?? InstrumentControl.Generate(mCmdConnector);
            if (!reader.IsPluged)
                return string.Empty;

            if (!GetCameraConnection.IsConnected)
                return string.Empty;

            GimliTrace.Start("Barcode");
            // The configured power is tried first, then 100, then 50. The loop stops at the first
            // non-empty decode. If every attempt fails, mBarcode keeps the result of the last
            // attempt.
            var power = new[] { Config.GetIntValueFromConfig("PlateHeightMeasPower", 75, 20, 100) , 100,50 };
            foreach (var p in power)
            {
                var barcodeImage = reader.GetImage(GetCameraConnection, mXposBarcode,
                                    mYposBarcode, InstrumentControl.Leds.Right, p, MWaittime);
                mBarcode = ImageProcessing.GetBarcodeFromBitmap(barcodeImage);
                if(!string.IsNullOrEmpty(mBarcode))
                    break;
            }
            GimliTrace.Stop("Barcode", "Reading barcode: " + mBarcode);
            FWUtils.USBTrace("Barcode: " + mBarcode);

            return mBarcode;
        }

        public void ReadAll()
        {
            GimliTrace.Start("ReadAll");

            // One reader is shared by all three steps and is moved to its temp position at the
            // end.
            var reader = InstrumentControl.Generate(mCmdConnector);

            var insert = ReadPlateInserted(reader);
            // This store is needed because the early returns in ReadPlateInserted do not set the
            // field, and ReadPlateHeight reads it next.
            mIsPlateInserted = insert;
            FWUtils.USBTrace($"IsInserted:\t{insert:F1}");

            mPlateHeight = ReadPlateHeight(reader);
            FWUtils.USBTrace($"Plateheight:\t{mPlateHeight:F1}");

            // A null decode is turned into an empty string, so Barcode never calls ReadAll again
            // for this result.
            mBarcode = ReadBarcode(reader) ?? string.Empty;

            reader?.MoveToTempPosition();
            GimliTrace.Stop("ReadAll", "");
        }

        
        /// <summary>
        /// The stored setting, which defaults to false, is compared to "True" as text, ignoring
        /// case. The setter saves all settings at once.
        /// </summary>
        public bool CanReadBarcode
        {
            get => string.Equals(Nordanix.Utilities.AppSetting.All.Instrument["ReadBarcodeOnLoad", false].ToString(), bool.TrueString, StringComparison.CurrentCultureIgnoreCase);
            set
            {
                Nordanix.Utilities.AppSetting.All.Instrument["ReadBarcodeOnLoad"] = value;
                Nordanix.Utilities.AppSetting.Save();
            }
        }

        /// <summary>
        /// Same pattern as CanReadBarcode, but the default is true, so height measurement is on
        /// unless it is turned off.
        /// </summary>
        public bool CanReadPlateHeight
        {
            get => string.Equals(Nordanix.Utilities.AppSetting.All.Instrument["ReadPlateHeightOnLoad", true].ToString(), bool.TrueString, StringComparison.CurrentCultureIgnoreCase);
            set
            {
                Nordanix.Utilities.AppSetting.All.Instrument["ReadPlateHeightOnLoad"] = value;
                Nordanix.Utilities.AppSetting.Save();
            }
        }

        public ManualResetEventSlim CameraLedIsOff { get; }

        public int MYposBarcode => mYposBarcode;
    }
}
