/*
 * Wraps a model manager and a detector. AutoDetect asks the model manager for one new model per
 * supported name, passes them to the detector and keeps the detected devices for
 * DeviceConnectionNames and UninitializeAllDevices. The one-argument constructor uses the internal
 * DeviceDetector.
 */
#region using

using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Logger;

#endregion

namespace GALRARIX.DeviceDetection
{
    public class DeviceManager
    {
        private readonly IDeviceDetector _deviceDetector;

        /// <summary>
        /// Null until AutoDetect runs; kept exactly as the detector returned it, so with
        /// DeviceDetector it is a deferred projection evaluated on each enumeration.
        /// </summary>
        private IEnumerable<DetectedDevice> _deviceCommunicationNames;

        # region Constructors

        public DeviceManager(IDeviceModelManager deviceModelManager) : this(deviceModelManager, new DeviceDetector())
        {
        }

        public DeviceManager(IDeviceModelManager deviceModelManager, IDeviceDetector detector)
        {
            ModelManager = deviceModelManager;
            _deviceDetector = detector;
        }

        # endregion

        # region Public Properties

        public IEnumerable<DetectedDevice> DeviceConnectionNames
        {
            // Before the first AutoDetect this yields an empty list rather than null.
            get { return _deviceCommunicationNames ?? new List<DetectedDevice>(); }
        }

        #endregion

        # region Public Methods

        public IEnumerable<string> SupportedModelNames()
        {
            return ModelManager.DeviceNames;
        }

        public IEnumerable<IInstrumentDescriptor> SupportedDisplayNameModelNameMap()
        {
            return ModelManager.DeviceDescriptors;
        }

        /// <summary>
        /// Virtual; GetDeviceModelCollection calls it once for each supported model name.
        /// </summary>
        protected virtual IDeviceModel GetDeviceModel(string readerModelName)
        {
            return ModelManager.NewDeviceModel(readerModelName);
        }

        public void AutoDetect()
        {
            var deviceModelCollection = GetDeviceModelCollection();
            // Replaces any earlier detection result with the new one.
            _deviceCommunicationNames = _deviceDetector.AutoDetect(deviceModelCollection);
        }

        protected IDeviceModelManager ModelManager { get; private set; }

        /// <summary>
        /// Builds fresh model objects on every call, in the order DeviceNames yields the names.
        /// </summary>
        private ICollection<IDeviceModel> GetDeviceModelCollection()
        {
            ICollection<IDeviceModel> deviceModels = new System.Collections.ObjectModel.Collection<IDeviceModel>();

            foreach (var modelName in ModelManager.DeviceNames)
            {
                deviceModels.Add(GetDeviceModel(modelName));
            }

            return deviceModels;
        }

        public virtual void UninitializeAllDevices()
        {
            // Nothing has been detected before the first AutoDetect, so there is nothing to
            // uninitialize.
            if (_deviceCommunicationNames == null) return;

            foreach (var communication in _deviceCommunicationNames)
            {
                if (communication.Device != null)
                {
                    communication.Device.Uninitialize();
                }
            }
        }

        #endregion
    }
}
