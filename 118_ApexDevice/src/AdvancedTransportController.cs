/*
 * Controls the plate transport of a directly attached instrument with short firmware commands sent
 * through the command connector. Loading and drawer toggling share MovePlate, which coordinates
 * the camera around the move: it clears the camera LED-off signal, starts the camera when a read
 * is wanted, sends the move, and reads plate height and barcode if the reply reports a short
 * enough travel. Drawer state, eject and the first-well check are single query commands. The
 * camera controller is created once in the constructor from the same connector.
 */
using System;
using Apex.Device.Camera;
using Apex.Device.Communication;
using Apex.Extensibility.Device;

namespace Apex.Device
{
    internal class AdvancedTransportController : IAdvancedTransportController
    {
        private readonly ICmdConnector mCmdConnector;
        private readonly FluoroGimli mGimli;
        internal const string CheckPlateDrawerCmd = "EP";
        internal const string ToggleLockedPlateCmd = "T P 1";
        internal const string ToggleUnLockedPlateCmd = "T P 0";
        internal const string LoadPlateCmd = "L P";
        internal const string EjectUnLockedPlateCmd = "E P";
        internal const string CheckFirstWellCmd = "CW";
        private GimliCamera mCamera;

        public static IAdvancedTransportController Generate(ICmdConnector commandConnector, FluoroGimli gimli)
        {
            if (commandConnector == null)
            {
                throw new ArgumentNullException("commandConnector");
            }

            return new AdvancedTransportController(commandConnector, gimli);
        }

        private AdvancedTransportController(ICmdConnector commandConnector, FluoroGimli gimli)
        {
            mCmdConnector = commandConnector;
            mGimli = gimli;
            CameraFunctions = AdvancedCameraOptions.Generate(commandConnector, null);
        }

        ~AdvancedTransportController()
        {
            if (mCamera != null)
            {
                mCamera.Disconnect();
            }
        }

        public bool IsPlateDrawerOpen
        {
            get
            {
                string response = mCmdConnector.Send(new InstrCmd(CheckPlateDrawerCmd, 1, 5), true);
                if (!response.StartsWith("+")) throw new NotSupportedException();
                return response.Contains("1");
            }
        }

        public void EjectUnLockedPlate()
        {
            var response = mCmdConnector.Send(new InstrCmd(EjectUnLockedPlateCmd, 1, 15), true);
            if (!response.StartsWith("+")) throw new NotSupportedException();
        }

        public void LoadPlate(bool readPlateHeightAndBarcode)
        {
            MovePlate(new InstrCmd(LoadPlateCmd, 1, 15), readPlateHeightAndBarcode);
        }

        public void TogglePlateDrawer(bool locked)
        {
            // Toggling always asks for the camera read, so a drawer toggle can also read height
            // and barcode when the reported travel is short.
            MovePlate(new InstrCmd(locked ? ToggleLockedPlateCmd : ToggleUnLockedPlateCmd, 1, 15), true);
        }

        private void MovePlate(InstrCmd cmd, bool readPlateHeightAndBarcode)
        {
            try
            {
                // Reset here and Set in finally keep the signal cleared only while the move runs,
                // including when Send throws.
                CameraFunctions.CameraLedIsOff.Reset();

                if (readPlateHeightAndBarcode)
                {
                    CameraFunctions.StartCamera();
                }

                var response = mCmdConnector.Send(cmd, true);
                if (!response.StartsWith("+")) throw new NotSupportedException();

                // The third space-separated reply token is read as steps: "+ L 12000" gives 12000,
                // under 40000, so the camera reads; a missing or non-numeric token gives -1, which
                // also passes.
                if (readPlateHeightAndBarcode && GetStepsFromResponse(response, 2) < 40000)
                {
                    CameraFunctions.ReadAll();
                    CameraFunctions.StopCamera();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                CameraFunctions.CameraLedIsOff.Set();
            }
        }

        /// <summary>
        /// Returns the zero-based numberOfParameter-th space-separated token parsed as an int, or
        /// -1 when that token is absent or not an integer.
        /// </summary>
        private int GetStepsFromResponse(string response, int numberOfParameter)
        {
            var commandParts = response.Split(' ');
            int number;
            if (commandParts.Length > numberOfParameter && int.TryParse(commandParts[numberOfParameter], out number))
            {
                return number;
            }
            return -1;
        }

        public IAdvancedCameraController CameraFunctions { get; private set; }

        public bool CheckIfFirstWellExists()
        {
            try
            {
                mCmdConnector.Send(new InstrCmd(CheckFirstWellCmd, 1, 30), true);
                return true;
            }
            catch (DeviceException)
            {
                return false;
            }
        }

        public void GetSlidesConfig()
        {
        }
    }
}
