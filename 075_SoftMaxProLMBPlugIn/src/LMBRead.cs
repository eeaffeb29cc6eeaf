/*
 * Adapts the base read to LMB readers. It keeps typed LMB settings and supplies an LMB data
 * handler and LMB detection-method setups through ParadigmRead overrides. It returns the
 * first-well calibration offset only for imaging reads. For barcode-enabled reads it stamps a
 * time-based barcode and asks the current LMB reader model to rename the section or document.
 */
using System;
using System.Globalization;
using System.Windows;

using Apex.Extensibility.Interfaces;

using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Interfaces;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The class taking care of the Read.
    /// </summary>
    public class LMBRead : ParadigmRead
    {
        /// <summary>
        /// This is the same object handed to the base constructor as its settings, kept here with
        /// its LMB-specific type. It is assigned only in the constructor.
        /// </summary>
        private ILMBSettings mLmbSettings;
        public ILMBSettings MLmbSettings
        {
            get { return mLmbSettings; }
        }

        /// <summary>
        /// Constructor for setting atributes.
        /// </summary>
        /// <param name="paradigmReader">The reader to communicate with.</param>
        /// <param name="lmbSettings">The settings for the measurement.</param>
        /// <param name="callBackDataReady">The callback for when data is read.</param>
        public LMBRead(IParadigmReader paradigmReader, ILMBSettings lmbSettings, IDataReady callBackDataReady)
            : base(paradigmReader, lmbSettings, callBackDataReady)
        {
            mLmbSettings = lmbSettings;
        }
        /// <summary>
        /// Gets the read info.
        /// </summary>
        public override string ReadInfo()
        {
            // This read reports no extra info, so callers receive null.
            return null;
        }

        /// <summary>
        /// Gets the datahandler from the Reader.
        /// </summary>
        /// <param name="args">The Read-progress-arguments for the calculation</param>
        /// <param name="plateInfo">Plate type</param>
        /// <returns>The datahandler of the firmware.</returns>
        protected override ParadigmDataHandler GetDatahandler(RunMethodEventArgs args, IPlateInfo plateInfo)
        {
            // A new handler is created on each call. It is given the base read's current settings,
            // method controller, data callback, wavelength and temperature, together with the
            // plate info.
            return new LMBDataHandler(args, mSettings, mMethodController, mDataReady, mCurrentWavelength, mTemperature, plateInfo);
        }

        /// <summary>
        /// Stops the read.
        /// </summary>
        public override void StopRead()
        {
            // Holding mStopReadLock keeps this stop from running at the same time as other code
            // that takes the same lock.
            lock (mStopReadLock)
            {
                base.StopRead();
            }
        }

        /// <summary>
        /// Call back after a read has been completed.
        /// </summary>
        public override void OnReadCompleted()
        { }

        protected override Tuple<double, double> GetCenterOfFirstWellXYOffsetUM()
        {
            // Only imaging reads get an offset. Every other read mode returns null.
            if (mSettings.ReadMode != SoftMaxPro.ReaderInterface.ReadMode.Imaging)
            {
                return null;
            }

            // Both coordinates come from the MiniMax calibration held by the shared calibration
            // factory.
            return new Tuple<double, double>(SmmCalibrationFactory.Instance.GetMiniMaxCal().A1XOffsetUM, SmmCalibrationFactory.Instance.GetMiniMaxCal().A1YOffsetUM);
        }

        protected override IDetectionMethodSetup GetDetectionMethodSetup()
        {
            // The base result is discarded. Only the LMB setup, built from the settings, current
            // wavelength and runtime info, is returned.
            base.GetDetectionMethodSetup();
            return LmbDetectionMethodSetup.Generate(mSettings, mCurrentWavelength, mRuntimeInfo);
        }

        protected override void DetectionMethodSetupForOptimizer(IDetectMethod method)
        {
            // The optimizer path fills in only the non-wavelength parameters of the method it is
            // given.
            LmbDetectionMethodSetup.SetupMethodNonWavelengthParameters(method, mSettings);
        }

        protected override void GetBarcodeAndSetIt(IParadigmSettings settings)
        {
            // If MoreSettings does not implement IBarcodeAction, the cast yields null and the
            // method does nothing.
            var barcodeSettings = settings.MoreSettings as IBarcodeAction;

            if (barcodeSettings != null && (barcodeSettings.AppendBarcodeToSectionName || barcodeSettings.BarcodeFileNameOptionSelected))
            {
                // The barcode is the local time formatted on a 12-hour clock. For example,
                // 14:05:09 becomes "020509".
                settings.PlateBarcode = DateTime.Now.ToString("hhmmss", CultureInfo.CurrentCulture);
                
                if (!string.IsNullOrEmpty(settings.PlateBarcode))
                {
                    // With the file-name option selected, exactly one of append and rename is
                    // true, depending on AppendBarcodeToFileName. Without that option, both are
                    // false.
                    var msg = new ChangeNameEventMessage("ChangeName:BarcodeOptions")
                    {
                        Name = settings.PlateBarcode,
                        AppendToSectionName = barcodeSettings.AppendBarcodeToSectionName,
                        AppendToDocumentName = barcodeSettings.BarcodeFileNameOptionSelected && barcodeSettings.AppendBarcodeToFileName, 
                        RenameDocument = barcodeSettings.BarcodeFileNameOptionSelected && !barcodeSettings.AppendBarcodeToFileName
                    };
                    // The rename message is sent only when the current reader model is an
                    // ILmbReaderModel. Otherwise the barcode is still set but nothing is renamed.
                    var readerModel = ReaderFramework.ReaderManager.Instance.GetCurrentReaderObject().ReaderModel as ILmbReaderModel;
                    if (readerModel != null)
                        readerModel.SendMessage(msg);
                }
            }
        }
    }
}
