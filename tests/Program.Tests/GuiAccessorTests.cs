/*
 * Tests the static GuiAccessor registry. View models are registered under a name, their properties
 * are read and written by name, and their private methods are run as commands. The registry is
 * static and shared, so each test registers under its own names. In the blocking scenario, the
 * command registers a dialog and suppresses its display. ExecuteBlockingCommand then returns while
 * the command thread stays held, and it resumes only when the dialog's releasing command calls
 * ReleaseDisplay.
 */
using System;
using System.Reflection;
using System.Threading;
using GALRARIX.GuiAccessor;
using GALRARIX.GuiAccessorInterface;
using Xunit;

namespace Program.Tests
{
    public class GuiAccessorTests
    {
        private class LogOnViewModel
        {
            public string UserId { get; set; }

            public bool Successful { get; set; }

            public ApartmentState CommandApartment { get; private set; }

            /// <summary>
            /// Private and never called directly; it runs only by name through ExecuteCommand.
            /// </summary>
            private void LogOnOk()
            {
                // Records the apartment the command actually ran in, so the test can check it was
                // STA.
                CommandApartment = Thread.CurrentThread.GetApartmentState();
                Successful = UserId == "admin";
            }
        }

        private class StatementsViewModel
        {
            public const string DialogName = "Tests.SignStatementViewModel";

            /// <summary>
            /// Volatile because the command thread sets it while the test thread polls it.
            /// </summary>
            public volatile bool DialogReturned;

            private void OnSign()
            {
                // Registers the dialog under the name ExecuteBlockingCommand waits for.
                GuiAccessor.AddViewModel(DialogName, new SignStatementViewModel());
                // What the dialog's view does on show while displays are suppressed.
                GuiAccessor.GetGuiAccessor(DialogName).SuppressDisplay();
                // Reached only after the dialog's OnOk has released the display.
                DialogReturned = true;
            }
        }

        private class SignStatementViewModel
        {
            public string Note { get; set; }

            private void OnOk()
            {
                // Releases the display and lets the held OnSign thread continue.
                GuiAccessor.GetGuiAccessor(StatementsViewModel.DialogName).ReleaseDisplay();
            }
        }

        [Fact]
        public void AccessorsAreFoundByNameUntilRemovedOrClosed()
        {
            GuiAccessor.AddViewModel("Tests.Lookup", new LogOnViewModel { UserId = "first" });
            // Adding under a name already in use replaces the earlier view model.
            GuiAccessor.AddViewModel("Tests.Lookup", new LogOnViewModel { UserId = "second" });

            Assert.Equal("second", GuiAccessor.GetGuiAccessor("Tests.Lookup").GetPropertyValue<string>("UserId"));
            Assert.Null(GuiAccessor.GetGuiAccessor("Tests.NeverAdded"));

            GuiAccessor.RemoveViewModel("Tests.Lookup");
            Assert.Null(GuiAccessor.GetGuiAccessor("Tests.Lookup"));

            GuiAccessor.AddViewModel("Tests.Closed", new LogOnViewModel());
            // Once ViewCloseRequested is set, lookup by name returns null, just as after
            // RemoveViewModel.
            GuiAccessor.GetGuiAccessor("Tests.Closed").ViewCloseRequested = true;
            Assert.Null(GuiAccessor.GetGuiAccessor("Tests.Closed"));
        }

        [Fact]
        public void ExecuteCommandRunsANonPublicMethodOnAnStaThreadAndWaitsForIt()
        {
            var viewModel = new LogOnViewModel { UserId = "admin" };
            GuiAccessor.AddViewModel("Tests.Command", viewModel);

            // ExecuteCommand returns only after the method has finished, so its effects can be
            // checked immediately.
            GuiAccessor.GetGuiAccessor("Tests.Command").ExecuteCommand("LogOnOk");

            Assert.True(viewModel.Successful);
            Assert.Equal(ApartmentState.STA, viewModel.CommandApartment);
        }

        [Fact]
        public void PropertiesAreReadAndWrittenByName()
        {
            var viewModel = new LogOnViewModel();
            GuiAccessor.AddViewModel("Tests.Properties", viewModel);
            IGuiAccessor accessor = GuiAccessor.GetGuiAccessor("Tests.Properties");

            accessor.SetPropertyValue("UserId", "operator");
            accessor.SetPropertyValue("Successful", true);

            Assert.Equal("operator", viewModel.UserId);
            Assert.True(accessor.GetPropertyValue<bool>("Successful"));
            // GetPropertyType is available only on the concrete GuiAccessor, not on the interface.
            Assert.Equal(typeof(string), ((GuiAccessor)accessor).GetPropertyType("UserId"));
        }

        [Fact]
        public void BlockingCommandReturnsAtTheSuppressedDialogAndReleasingCommandEndsIt()
        {
            var statements = new StatementsViewModel();
            GuiAccessor.AddViewModel("Tests.Statements", statements);

            ((GuiAccessor)GuiAccessor.GetGuiAccessor("Tests.Statements"))
                .ExecuteBlockingCommand("OnSign", StatementsViewModel.DialogName);

            IGuiAccessor dialog = GuiAccessor.GetGuiAccessor(StatementsViewModel.DialogName);
            // Blocking stays true while the dialog holds the command thread, and OnSign has not
            // yet returned.
            Assert.True(dialog.Blocking);
            Assert.False(statements.DialogReturned);

            // The dialog's properties can still be written while it blocks.
            dialog.SetPropertyValue("Note", "reviewed");
            ((GuiAccessor)dialog).ExecuteReleasingCommand("OnOk");

            // The command thread resumes on its own schedule, so the test polls for up to 5 s.
            Assert.True(SpinWait.SpinUntil(() => statements.DialogReturned, TimeSpan.FromSeconds(5)));
            Assert.False(dialog.Blocking);
            // Registering the dialog again gives a fresh, non-blocking accessor, so no block state
            // is left behind.
            GuiAccessor.AddViewModel(StatementsViewModel.DialogName, new SignStatementViewModel());
            Assert.False(GuiAccessor.GetGuiAccessor(StatementsViewModel.DialogName).Blocking);
        }

        [Fact]
        public void ABlockingCommandThatIsMissingIsThrownToTheCallerAndLeavesNoBlock()
        {
            GuiAccessor.AddViewModel("Tests.Missing", new LogOnViewModel());

            // A missing method is thrown to the caller as TargetInvocationException instead of
            // leaving the caller waiting for a dialog that never appears.
            Assert.Throws<TargetInvocationException>(() => ((GuiAccessor)GuiAccessor.GetGuiAccessor("Tests.Missing"))
                .ExecuteBlockingCommand("NoSuchCommand", "Tests.MissingDialog"));

            // A dialog registered later under the awaited name does not start out blocking.
            GuiAccessor.AddViewModel("Tests.MissingDialog", new SignStatementViewModel());
            Assert.False(GuiAccessor.GetGuiAccessor("Tests.MissingDialog").Blocking);
        }

        [Fact]
        public void ACommandThatIsMissingIsThrownToTheCaller()
        {
            GuiAccessor.AddViewModel("Tests.MissingCommand", new LogOnViewModel());

            // A plain command that is missing produces the same exception type.
            Assert.Throws<TargetInvocationException>(() => GuiAccessor.GetGuiAccessor("Tests.MissingCommand").ExecuteCommand("NoSuchCommand"));
        }
    }
}
