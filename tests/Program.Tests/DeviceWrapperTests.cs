/*
 * Calls the wrapper's native-callback implementations directly, through delegates built by
 * reflection, passing null self pointers and hand-made ASCII buffers. It then checks what they
 * raise on the static PeripheralEvents events or hand to the static VInputCallbackWrapper hooks.
 * Because those events and hooks are static, each test subscribes to them or swaps them only for a
 * single call. It restores them in a finally block, so a failing assertion leaves no handler or
 * hook behind for other tests.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using BelleRo.DeviceWrapper;
using BelleRo.Utilities.Core;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The managed side of the device wrapper: the device callback's notifications, requests and
    /// licence answers, the camera callback's live-image and message-box handling, and the guard on
    /// an unloaded camera driver. The native driver layer is not reached.
    /// </summary>
    public unsafe class DeviceWrapperTests
    {
        /// <summary>
        /// Each delegate's shape must match its callback method's signature, because
        /// Delegate.CreateDelegate throws when the signatures differ, and that would fail the
        /// static field initialisers below.
        /// </summary>
        private delegate int AppNotifyCallback(DeviceCallback* self, DriversLib.tagECallbackAppNotify notify, long data);

        private delegate int AppRequestActionCallback(DeviceCallback* self, DriversLib.tagECallbackAppRequestAction action, long data);

        private delegate bool DeviceLicenseCallback(DeviceCallback* self, sbyte* name, DriversLib.tagECallbackLicenseError* disposition);

        private delegate bool VInputLicenseCallback(VInputCallback* self, sbyte* name, DalsaDex.Camera.ECallbackLicenseError* disposition);

        /// <summary>
        /// The module's native-callback implementations are internal to the wrapper; they are
        /// reached by name, as the native side reaches them.
        /// </summary>
        private static T ModuleCallback<T>(string name) where T : class
        {
            // The module is found by its type name in the assembly that also holds
            // PeripheralEvents. If GetType finds no such type it returns null, and the GetMethod
            // call on that null fails.
            Type module = typeof(PeripheralEvents).Assembly.GetType("Module1");
            // The cast goes through object because C# allows no direct cast from Delegate to a
            // type parameter whose only constraint is class.
            return (T)(object)Delegate.CreateDelegate(typeof(T), module.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static));
        }

        private static readonly AppNotifyCallback s_appNotify = ModuleCallback<AppNotifyCallback>("DeviceCallback_AppNotify");

        private static readonly AppRequestActionCallback s_appRequestAction = ModuleCallback<AppRequestActionCallback>("DeviceCallback_AppRequestAction");

        private static readonly DeviceLicenseCallback s_deviceLicense = ModuleCallback<DeviceLicenseCallback>("DeviceCallback_IsLicenseAllowed");

        private static readonly VInputLicenseCallback s_vinputLicense = ModuleCallback<VInputLicenseCallback>("VInputCallback_IsLicenseAllowed");

        /// <summary>
        /// Subscribes a handler that keeps the last event argument raised, runs the callback, and
        /// unsubscribes even if the callback throws. It returns null when no event was raised, so a
        /// missing event shows up as a null dereference in the first assertion that reads it.
        /// </summary>
        private static T Capture<T>(Action<EventHandler<T>> subscribe, Action<EventHandler<T>> unsubscribe, Action raise) where T : EventArgs
        {
            T received = null;
            EventHandler<T> handler = (sender, args) => received = args;
            subscribe(handler);
            try
            {
                raise();
            }
            finally
            {
                unsubscribe(handler);
            }
            return received;
        }

        [Fact]
        public void DriverNotificationsAreRaisedAsApplicationNotifications()
        {
            // The driver sends data 42 here so that the assertion below can show the value is
            // dropped.
            var positionChanged = Capture<ApplicationNotificationEventArgs>(
                h => PeripheralEvents.ApplicationNotificationEvent += h,
                h => PeripheralEvents.ApplicationNotificationEvent -= h,
                () => s_appNotify(null, DriversLib.tagECallbackAppNotify.PositionChanged, 42));
            var asyncMoveEnded = Capture<ApplicationNotificationEventArgs>(
                h => PeripheralEvents.ApplicationNotificationEvent += h,
                h => PeripheralEvents.ApplicationNotificationEvent -= h,
                () => s_appNotify(null, DriversLib.tagECallbackAppNotify.AsyncStageMoveEnded, 0));

            Assert.Equal(ApplicationNotification.PositionChanged, positionChanged.NotificationType);
            // The driver's data is not passed on.
            Assert.Equal(0, positionChanged.Data);
            // The driver's async-stage-move-ended notification arrives as the application's own
            // enum member for it.
            Assert.Equal(ApplicationNotification.OlympusAsyncStageMoveEnded, asyncMoveEnded.NotificationType);
        }

        [Fact]
        public void OnlyTheKeypadJournalRequestCarriesItsData()
        {
            // Both requests send data 7. Only the keypad-journal request keeps it, and the
            // splash-screen request arrives with 0.
            var journal = Capture<ApplicationRequestActionEventArgs>(
                h => PeripheralEvents.ApplicationRequestActionEvent += h,
                h => PeripheralEvents.ApplicationRequestActionEvent -= h,
                () => s_appRequestAction(null, DriversLib.tagECallbackAppRequestAction.RunKeypadJournal, 7));
            var splash = Capture<ApplicationRequestActionEventArgs>(
                h => PeripheralEvents.ApplicationRequestActionEvent += h,
                h => PeripheralEvents.ApplicationRequestActionEvent -= h,
                () => s_appRequestAction(null, DriversLib.tagECallbackAppRequestAction.CloseSplashScreen, 7));

            Assert.Equal(ApplicationRequest.RunOlympusKeypadJournal, journal.RequestType);
            Assert.Equal(7, journal.Data);
            Assert.Equal(ApplicationRequest.CloseSplashScreen, splash.RequestType);
            Assert.Equal(0, splash.Data);
        }

        /// <summary>
        /// Passes the name as a NUL-terminated ASCII string and starts the disposition at -1, so a
        /// value the callback never wrote would still show. The call sits inside the fixed block
        /// because the pointer into the pinned array is valid only there. The disposition enum is
        /// read back through its int storage.
        /// </summary>
        private static bool IsDeviceLicenseAllowed(string name, out int disposition)
        {
            byte[] text = Encoding.ASCII.GetBytes(name + "\0");
            int result = -1;
            bool allowed;
            fixed (byte* pszName = text)
            {
                allowed = s_deviceLicense(null, (sbyte*)pszName, (DriversLib.tagECallbackLicenseError*)&result);
            }
            disposition = result;
            return allowed;
        }

        /// <summary>
        /// Follows the same steps for the camera-input licence callback, which uses its own
        /// disposition enum type.
        /// </summary>
        private static bool IsVInputLicenseAllowed(string name, out int disposition)
        {
            byte[] text = Encoding.ASCII.GetBytes(name + "\0");
            int result = -1;
            bool allowed;
            fixed (byte* pszName = text)
            {
                allowed = s_vinputLicense(null, (sbyte*)pszName, (DalsaDex.Camera.ECallbackLicenseError*)&result);
            }
            disposition = result;
            return allowed;
        }

        [Fact]
        public void DriverLicenceChecksExemptOnlyTheBuiltInNames()
        {
            // In both callbacks an allowed name sets disposition 1 and a refused name sets 0.
            Assert.True(IsDeviceLicenseAllowed("SHELL", out int shell));
            Assert.Equal(1, shell);
            // StageX is checked as the Stage feature, which no licence enables here.
            Assert.False(IsDeviceLicenseAllowed("StageX", out int stage));
            Assert.Equal(0, stage);
            // Camera drivers get only NULL for free.
            Assert.True(IsVInputLicenseAllowed("NULL", out int none));
            Assert.Equal(1, none);
            // The camera callback refuses SHELL, which the device callback allows, so each
            // callback keeps its own list of exempt names.
            Assert.False(IsVInputLicenseAllowed("SHELL", out int cameraShell));
            Assert.Equal(0, cameraShell);
        }

        /// <summary>
        /// The wrapper's message-box callback takes the text and title as C strings plus Win32
        /// MessageBox type flags, and returns a Win32 dialog answer ID.
        /// </summary>
        private delegate int MessageBoxCallback(sbyte* text, sbyte* title, uint type);

        private static readonly MessageBoxCallback s_displayDialog = (MessageBoxCallback)Delegate.CreateDelegate(
            typeof(MessageBoxCallback), typeof(VInputCallbackWrapper).GetMethod("_DisplayDialogCallbackImpl", BindingFlags.NonPublic | BindingFlags.Static));

        /// <summary>
        /// Swaps in a DisplayDialog hook that logs the decoded text, title, buttons and icon into
        /// seen, one entry per call, and answers with the given result. It restores the previous
        /// hook in finally, so other tests see the hook unchanged.
        /// </summary>
        private static int DisplayDialog(uint type, DialogResult answer, List<string> seen)
        {
            DisplayDialogCallback previous = VInputCallbackWrapper.DisplayDialog;
            VInputCallbackWrapper.DisplayDialog = (text, title, buttons, icon) =>
            {
                seen.Add(string.Format("{0}|{1}|{2}|{3}", text, title, buttons, icon));
                return answer;
            };
            try
            {
                // Both buffers stay pinned only for the call; the int result is returned before
                // the pins are released.
                fixed (byte* text = Encoding.ASCII.GetBytes("Cooler off\0"))
                fixed (byte* title = Encoding.ASCII.GetBytes("Camera\0"))
                {
                    return s_displayDialog((sbyte*)text, (sbyte*)title, type);
                }
            }
            finally
            {
                VInputCallbackWrapper.DisplayDialog = previous;
            }
        }

        [Fact]
        public void DriverMessageBoxesGoToTheDialogCallbackAndMapTheAnswerBack()
        {
            var seen = new List<string>();

            // 0x24: Yes/No buttons with a question icon; Yes is IDYES (6).
            Assert.Equal(6, DisplayDialog(0x24, DialogResult.Yes, seen));
            // A dialog closed without a choice gives the most negative answer of its buttons.
            Assert.Equal(7, DisplayDialog(0x24, DialogResult.None, seen));
            // The 0x31 call is the third one logged, so it appears as seen[2], decoded as OkCancel
            // with a Warning icon. Closed without a choice, it returns 2, the Win32 Cancel answer.
            Assert.Equal(2, DisplayDialog(0x31, DialogResult.None, seen));

            Assert.Equal("Cooler off|Camera|YesNo|Question", seen[0]);
            Assert.Equal("Cooler off|Camera|OkCancel|Warning", seen[2]);
        }

        [Fact]
        public void LiveImageNotificationReachesTheRegisteredCallback()
        {
            // Reflection's Invoke takes the arguments as boxed objects, so this callback needs no
            // delegate type of its own.
            MethodInfo appNotify = typeof(VInputCallbackWrapper).GetMethod("_AppNotifyCallbackImpl", BindingFlags.NonPublic | BindingFlags.Static);
            int calls = 0;
            LiveImageAcquiredCallback previous = VInputCallbackWrapper.LiveImageAcquired;
            // The counter shows that one live-image notification reaches the hook exactly once.
            VInputCallbackWrapper.LiveImageAcquired = () => calls++;
            try
            {
                appNotify.Invoke(null, new object[] { DalsaDex.Camera.tagECallbackAppNotify.cbLiveImageAcquired, 0 });
            }
            finally
            {
                VInputCallbackWrapper.LiveImageAcquired = previous;
            }

            Assert.Equal(1, calls);
        }

        [Fact]
        public void AnUnloadedCameraDriverRefusesCalls()
        {
            // The wrapper is constructed but never loaded, so every driver call is refused before
            // it reaches the driver.
            var wrapper = new VInputWrapper();

            var error = Assert.Throws<DeviceWrapperFailureException>(() => wrapper.CamGetParameter(CameraParameter.Gain));

            Assert.Equal("Cannot call vinput device that has not been loaded.", error.Message);
            Assert.False(wrapper.IsOpen);
            // Dispose runs outside any try block, so the test also fails if disposing a wrapper
            // that never opened throws.
            wrapper.Dispose();
        }
    }
}
