/*
 * Entry point: sets the native-library search path from app config before creating the WPF
 * application and starting its dispatcher loop.
 */
using System;
using BelleRo.Utilities.Deployment;

namespace Pellalin.SegmentationTraining.Application
{
    static class ApplicationStartup
    {
        [STAThread]
        public static void Main()
        {
            SearchPath.ConfigureUnmanagedSearchPathUsingAppConfig();

            AppMain app = new AppMain();
            app.InitializeComponent();
            app.Run();
        }
    }
}
