/*
 * Drives the plate transport of a remote instrument by sending named command strings through the
 * command connector and waiting for each reply. Camera work goes to a remote camera controller
 * built from the same connector at construction. GetSlidesConfig pulls filter slider data from the
 * instrument as JSON and pushes each slider into the FluoroGimli passed to Generate; only the
 * connector is checked for null.
 */
using GALRARIX.Nfc.Basic.StrTagConverting;
using Newtonsoft.Json;
using System;
using Apex.Device.Camera;
using Apex.Device.Communication;
using Apex.Extensibility.Device;

namespace Apex.Device {
	internal class AdvancedRemoteTransportController : IAdvancedTransportController {
		private readonly ICmdConnector mCmdConnector;
		private GimliCamera mCamera;
		private FluoroGimli mGimli;

		public static IAdvancedTransportController Generate(ICmdConnector commandConnector, FluoroGimli gimli) {
			if (commandConnector == null) {
				throw new ArgumentNullException("commandConnector");
			}

			return new AdvancedRemoteTransportController(commandConnector, gimli);
		}

		private AdvancedRemoteTransportController(ICmdConnector commandConnector, FluoroGimli gimli) {
			mCmdConnector = commandConnector;
			mGimli = gimli;
			CameraFunctions = AdvancedRemoteCameraOptions.Generate(commandConnector);
		}

		public void TogglePlateDrawer(bool locked) {
			var moveCmd = locked ? @"REMOTE_TOGGLEPLATELOCKEDCOMMAND" : @"REMOTE_TOGGLEPLATEUNLOCKEDCOMMAND";
			mCmdConnector.Send(new InstrCmd(moveCmd, 1, 25), true);
		}

        public bool IsPlateDrawerOpen {
			get {
				string response = mCmdConnector.Send(new InstrCmd(@"EP", 1, 5), true);
				// A reply not starting with "+" is treated as unsupported; otherwise any "1" in
				// the reply, such as "+ 1", means open.
				if (!response.StartsWith("+")) throw new NotSupportedException();
				return response.Contains("1");
			}
		}


		public void EjectUnLockedPlate() {
			var response = mCmdConnector.Send(new InstrCmd(@"E P", 1, 15), true);
			if (!response.StartsWith("+")) throw new NotSupportedException();
		}

		public void LoadPlate(bool readPlateHeightAndBarcode) {
			mCmdConnector.Send(new InstrCmd($"REMOTE_LOADPLATECOMMAND {readPlateHeightAndBarcode.ToString()}", 1, 15), true);
		}

        public IAdvancedCameraController CameraFunctions { get; }

		public bool CheckIfFirstWellExists() {
			try {
				// The reply itself is ignored: a DeviceException from Send is what signals a
				// missing first well, and other exceptions still propagate.
				mCmdConnector.Send(new InstrCmd(@"CW", 1, 30), true);
				return true;
			}
			catch (DeviceException) {
				return false;
			}
		}

		public void GetSlidesConfig() {
			var response = mCmdConnector.Send(new InstrCmd(@"REMOTE_GETSLIDESCONFIG", 1, 5), true);

			if (response.StartsWith("+ ")) {
                response = response.Substring(2);
			}

            // A reply like "+ {json}==payload=={json}" loses its "+ " prefix and splits into one
            // JSON text per slider, taken in order as A then B.
            var splitSettings = response.Split(new string[] { "==payload==" }, StringSplitOptions.None);

			string[] sliderKeys = new string[] { "A", "B" };

			for (int i = 0; i < splitSettings.Length; i++) {
				// A JSON text of null gives a null tag, and the filter is then passed as null as
				// well.
				SliderTagData sliderTag = JsonConvert.DeserializeObject<SliderTagData>(splitSettings[i]);
				mGimli.UpdateFilterConfiguration(sliderKeys[i], sliderTag, sliderTag?.Filter);
			}

		}
	}
}
