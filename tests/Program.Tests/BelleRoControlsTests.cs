/*
 * Tests the controller logic of the controls library without creating WPF windows. It covers the
 * static create-controller hook, view locations tracked and saved through UemStorage, and a view
 * controller's close and activation announcements through GlobalEvents. Handlers and subscriptions
 * are removed in finally blocks, because the events and the storage are static and shared with
 * other tests.
 */
using System;
using System.IO;
using BelleRo.Controls;
using BelleRo.PersistentStorage;
using BelleRo.Utilities;
using Xunit;

namespace Program.Tests
{
    // Only the controller logic beneath the WPF controls; it shares the static UemStorage.
    [Collection("UemStorage")]
    public class BelleRoControlsTests
    {
        private class TestViewController : UIViewController
        {
            /// <summary>
            /// Counts OnClose calls, so the test can show that a second Close does nothing.
            /// </summary>
            public int Closed;

            public TestViewController() : base("view", "View", "A view")
            {
            }

            protected override void OnClose()
            {
                Closed++;
            }
        }

        [Fact]
        public void RequestCreateController_PassesTheNameToTheHook()
        {
            string requested = null;
            EventHandler<CreateControllerArgsEventArgs> hook = (sender, e) => requested = e.ControllerName;
            UIController.RequestCreateControllerEvent += hook;
            try
            {
                // The hook receives the name given here in ControllerName.
                UIController.RequestCreateController("Histogram");
            }
            finally
            {
                UIController.RequestCreateControllerEvent -= hook;
            }

            Assert.Equal("Histogram", requested);
        }

        [Fact]
        public void ViewLocations_AreAnsweredPerControllerAndSavedAtShutdown()
        {
            // Loading a saved collection back needs WPF (PresentationCore), so only the saving is
            // run here.
            var file = Path.Combine(Path.GetTempPath(), "uem-" + Guid.NewGuid().ToString("N") + ".xml");
            var controller = new UIController("controller", "Controller", string.Empty);
            // A controller with no location recorded for a name answers ViewLocationNotSpecified.
            Assert.Equal(UIController.ViewLocationNotSpecified, controller.GetControllerViewLocation("unknown"));

            // Storage points at a fresh temporary file, so the saved text can be read back and
            // deleted.
            UemStorage.Initialize(null, file);
            try
            {
                UIController.SetControllerViewLocation("chart", "LeftPane");
                // The location set through the static setter before tracking starts is answered
                // afterwards by an instance that was created earlier.
                UIController.LoadAndTrackViewLocations();
                Assert.Equal("LeftPane", controller.GetControllerViewLocation("chart"));
            }
            finally
            {
                // Shutdown writes the tracked locations to the file, which is read back below.
                UemStorage.Shutdown();
            }

            var saved = File.ReadAllText(file);
            File.Delete(file);
            Assert.Contains("chart", saved);
            Assert.Contains("LeftPane", saved);
        }

        [Fact]
        public void ViewController_ClosesOnceAndAnnouncesClosingAndActivation()
        {
            var controller = new TestViewController();
            ControllerClosingParameters closing = null;
            object activated = null;
            var closingToken = GlobalEvents.Subscribe<ControllerClosing, ControllerClosingParameters>(p => closing = p);
            var activatedToken = GlobalEvents.Subscribe<ControllerActivated, object>(p => activated = p);
            try
            {
                controller.Activate();
                // Close(true) raises ControllerClosing with ClosingAllControllers set and the
                // controller itself as Controller.
                controller.Close(true);
                // A second Close does not call OnClose again, so Closed stays at 1.
                controller.Close();
            }
            finally
            {
                GlobalEvents.Unsubscribe<ControllerClosing>(closingToken);
                GlobalEvents.Unsubscribe<ControllerActivated>(activatedToken);
            }

            Assert.Same(controller, activated);
            Assert.Same(controller, closing.Controller);
            Assert.True(closing.ClosingAllControllers);
            Assert.Equal(1, controller.Closed);
        }
    }
}
