/*
 * Splash window code-behind that binds to its view model and tells the model when the presentation
 * is done.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace SoftMaxProApp.Splashscreen
{
    /// <summary>
    /// Interaction logic for SpashScreenView.xaml
    /// </summary>
    public partial class SpashScreenView
    {
        #region Fields

        private readonly SplashScreenViewModel _vm;
        #endregion

        internal SpashScreenView(SplashScreenViewModel splashScreenViewModel)
        {
            if (splashScreenViewModel == null)
            {
                throw new System.ArgumentNullException("splashScreenViewModel");
            }
            InitializeComponent();
            DataContext = _vm = splashScreenViewModel;
            // Both this handler and Timeline_OnCompleted set the model's AutoResetEvent. The first
            // signal lets SplashScreenManager.ShowSpashScreen return, and the second releases a
            // later wait in that manager.
            Loaded += (sender, args) => _vm.NotifyPresentationHasCompleted();
        }
        private void Timeline_OnCompleted(object sender, System.EventArgs e)
        {
            _vm.NotifyPresentationHasCompleted();
        }
    }
}
