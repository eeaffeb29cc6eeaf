using System;
using System.Windows;
namespace MessagingProxy
{
    public class App : System.Windows.Application
    {
        private Emulator mMessagingEmulator;

        public App()
        {
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args.Length > 0 && e.Args[0] == "AutomationMode")
            {
                mMessagingEmulator = new Emulator(true);
            }
            else
            {
                mMessagingEmulator = new Emulator();
            }
            if (!mMessagingEmulator.AutomationInitialized())
            {
                Shutdown();
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            MessagingProxy.App app = new MessagingProxy.App();
            app.Run();
        }
    }
}
