/*
 * Wraps a device reader object behind the multimode reader interface. The constructor creates the
 * reader with all sliders, attaches the communication device and builds the configuration from the
 * reader's config; Connect then refreshes the filter list from the device. GenerateRead turns
 * plate settings into an absorbance detect method, a well layout and a method controller, and
 * wraps the controller as a read object for the caller to start. Home turns device errors whose
 * text signals a lost connection into DeviceDisconnectedException.
 */
using System;
using Apex.Device;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using GALRARIX.CommonComponents.PlateUtility;
using Reader2010 = Apex.Device.Reader2010;
using SoftMaxPro.ReaderInterface;

namespace GALRARIX.MultiModeDeviceWrapper
{
    // This class a wrapper of apex eMax Plus Reader API
    internal sealed class EmaxPlusWrapper : IMultiModeReader
    {
        internal const string ReaderType = "EMax Plus";

        private readonly Reader2010 mDirectReader;
     
        private EmaxPlusWrapper(IMultiModeReaderIdentity readerIdentity, ICommDevice commDevice)
        {
            mDirectReader = Reader2010.CreateReaderObjectWithAllSliders();
            mDirectReader.CommDevice = commDevice;
            // The as cast yields null if the config is not an IConfig2010, and Generate then
            // throws ArgumentException.
            Configuration = EmaxPlusConfiguration.Generate(mDirectReader.Config as IConfig2010, readerIdentity);
        }


        public void Connect()
        {
            mDirectReader.Connect();
            // Rereading the filters after connecting makes the list match the device just
            // connected, not what was read when the object was created.
            Configuration.FilterConfiguration.RereadFilters();
        }

        public void Disconnect()
        {
            mDirectReader.Disconnect();
        }

        public IMultiModeReaderConfiguration Configuration { get; private set; }

        public void Home()
        {
            try
            {
                mDirectReader.Initialize();
            }
            catch (DeviceException ex)
            {
                // Only disconnect messages are rewrapped, and only their message text is kept;
                // other device errors are rethrown unchanged with their original stack.
                if (DeviceDisconnectedException.IsDisconnectedMessage(ex.Message))
                {
                    throw new DeviceDisconnectedException(ex.Message);
                }
                throw;
            }
        }


        public IMultiModeRead GenerateRead(ReaderSettingsBase settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(@"settings");
            }
            // Every read is set up as an absorbance measurement.
            var method = mDirectReader.GetDetectMethod(MeasureTech.Absorbance);
            SetReadParameters(method, settings);
            var layout = LayoutUtility.CreateLayout(settings.PlateNumberOfRows, settings.PlateNumberOfColumns,
                                                    settings.GetWellsToRead());
            var methodController = mDirectReader.GetMethodController(method, layout);
            return MultiModeReadFactory.Generate(methodController);
        }

        public static IMultiModeReader Generate(ICommDevice commDevice)
        {
            // Without a comm device, the identity carries only the reader type and no port.
            return new EmaxPlusWrapper(commDevice != null ? new MultiModeReaderIdentity(commDevice) : new MultiModeReaderIdentity(ReaderType),commDevice);
        }

        private static void SetReadParameters(IDetectMethod dm, ReaderSettingsBase settings)
        {
            // paramType records the step in progress, so the ArgumentException names which group,
            // wavelength or timing, failed.
            string paramType = string.Empty;
            try
            {
                paramType = @"Wavelength";
                var numberOfLambdas = settings.GetWavelengths().Count;
                // Two or more wavelengths give a dual-wavelength read; for example, 2 wavelengths
                // set Multichromatic and fill parameters 0 and 1.
                dm.MeasType = numberOfLambdas > 1 ? MeasureTypes.Multichromatic : MeasureTypes.Monochromatic;
                if (dm.MeasType == MeasureTypes.Multichromatic)
                {
                    // The wavelength count goes into the parameter slot named by LambdaIndex.
                    dm.Parameters[(int) DualWlMeasDetectParams.LambdaIndex].Value = numberOfLambdas;
                }
                for (int i = 0; i < numberOfLambdas; i++)
                {
                    dm.Parameters[i].Value = settings.GetWavelengths()[i];
                }
                paramType = @"Timing";
                // With 1 sample the kinetic cycle count and interval are left as they are; 5
                // samples at 30 seconds set 5 cycles 30 seconds apart.
                if (settings.NumberOfTimeSamples > 1)
                {
                    dm.Kinetic.NrCycles.Value = settings.NumberOfTimeSamples;
                    dm.Kinetic.Interval.Value = settings.TimeIntervalInSeconds;
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException(Properties.Resources.ReadSetupFailed, paramType, ex);
            }
        }
    }
}
