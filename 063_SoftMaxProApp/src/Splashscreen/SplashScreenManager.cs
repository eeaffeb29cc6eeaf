using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SoftMaxProApp.Splashscreen
{
    internal class SplashScreenManager
    {
        #region Private Fields
        /// <summary>
        /// The splash runs on its own STA thread with its own dispatcher so it keeps animating
        /// while start-up blocks the main thread.
        /// </summary>
        private Thread _splashThread;
        private SpashScreenView _mainSpashScreenView;
        private AutoResetEvent _splashSync;
        private SplashScreenViewModel _splashScreenViewModel;
        #endregion

        #region Public Methods
        public void ShowSpashScreen()
        {
            //create a thread to show splash, and wait until it is shown to continue
            _splashSync = new AutoResetEvent(false);

            //Show the splash screen in its own thread
            _splashThread = new Thread(ShowSplash);
            _splashThread.Priority = ThreadPriority.AboveNormal;
            _splashThread.SetApartmentState(ApartmentState.STA);
            // As a background thread, it cannot keep the process alive if Close is never called.
            _splashThread.IsBackground = true;
            _splashThread.Name = "Splash Screen";
            _splashThread.Start();
            // This blocks until the view model sets the event, which happens first on the window's
            // Loaded.
            _splashSync.WaitOne(); //wait for the splash to be shown
        }

        private void ShowSplash()
        {
            _splashScreenViewModel = new SplashScreenViewModel(_splashSync);
            _mainSpashScreenView = new SpashScreenView(_splashScreenViewModel);
            _mainSpashScreenView.Show();
            // The dispatcher loop keeps this thread alive until Close calls InvokeShutdown.
            Dispatcher.Run(); //This makes the thread to create a dispatcher loop so we can talk to it
        }


        /// <summary>
        /// If there is a special version for the splash screen, applies it
        /// </summary>
        public void DisplayProductSpecificArt()
        {
            // Only the plugin whose base name is "SoftMaxProGxP" triggers the special branding.
            if (GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<GALRARIX.SoftMaxProGxPInterface.ISoftMaxProGxP>(
                GALRARIX.PluginManager.PluginManager.GxPPlugin)
                .GetPluginInformation.BaseName == "SoftMaxProGxP")
            {
                //wait until the splash screen had all the transitions completed
                _splashSync.WaitOne();
                //keep the completion signalled so Close does not wait for a signal already taken
                _splashSync.Set();

                //marshal the call to the thread created by the splash screen to update its art
                _mainSpashScreenView.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() =>
                {
                    // The image is created and the bound properties are raised on the splash
                    // thread, which owns the view.
                    _splashScreenViewModel.SetProductBranding(new BitmapImage(new System.Uri(@"pack://application:,,,/Resources/GxPBadge.png"))
                        , "GxP", "Data Compliance Software");
                }));
            }
        }

        public void Close()
        {
            //wait until the splash screen had all the transitions completed
            _splashSync.WaitOne();

            //marshal the call to the thread created by the splash screen to close it
            _mainSpashScreenView.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() =>
            {
                // The window closes before the dispatcher shuts down, so this queued action still
                // runs; ShowSplash then returns and the thread ends.
                _mainSpashScreenView.Close();
                _mainSpashScreenView.Dispatcher.InvokeShutdown();
            }));
        }
        #endregion
        
    }
}
