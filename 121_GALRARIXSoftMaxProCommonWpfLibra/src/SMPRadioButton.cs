/*
 * Mirrors RadioButton.IsChecked into IsCheckedReal, a dependency property that binds two-way by
 * default, and back again. Writes from the binding go through IsCheckedRealChanged, which sets
 * IsChecked while m_bIsChanging is raised. User clicks raise Checked or Unchecked, and their
 * handlers copy the state into IsCheckedReal unless that flag is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <SUMMARY>
    /// This Class is help to make a RadioButton generating from Soft Max Pro and set the Value 
    /// to IsCheckedReal.  
    /// Note: need to dispose this object to unregister events.
    /// </SUMMARY>

    public class SMPRadioButton : RadioButton
    {        
        #region Property
        public bool IsCheckedReal
        {
            get { return (bool)GetValue(IsCheckedRealProperty); }
            set { SetValue(IsCheckedRealProperty, value); }
        }
        #endregion

        public static readonly DependencyProperty IsCheckedRealProperty =
            DependencyProperty.Register("IsCheckedReal", typeof(bool?), typeof(SMPRadioButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, IsCheckedRealChanged));

        #region constructor
        public SMPRadioButton()
        {
            this.Checked += new RoutedEventHandler(SMPRadioButton_Checked);
            this.Unchecked += new RoutedEventHandler(SMPRadioButton_Unchecked);
        }
        #endregion

        #region dependency event handle function

        /// <summary>
        /// Raising the flag stops the Checked and Unchecked handlers, which fire because of this
        /// assignment, from writing IsCheckedReal again while it is already changing.
        /// </summary>
        public static void IsCheckedRealChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SMPRadioButton).m_bIsChanging = true;
            (d as SMPRadioButton).IsChecked = (bool)e.NewValue;
            (d as SMPRadioButton).m_bIsChanging = false;
        }

        /// <summary>
        /// This also runs when another button in the same group is checked, so this button's
        /// IsCheckedReal drops to false.
        /// </summary>
        void SMPRadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!m_bIsChanging)
            {
                IsCheckedReal = false;
            }
        }

        void SMPRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bIsChanging)
            {
                IsCheckedReal = true;
            }
        }

        /// <summary>
        /// A new delegate for the same instance method compares equal, so this removes the handlers
        /// added in the constructor.
        /// </summary>
        public void Dispose()
        {
            this.Checked -= new RoutedEventHandler(SMPRadioButton_Checked);
            this.Unchecked -= new RoutedEventHandler(SMPRadioButton_Unchecked);
        }
        #endregion

        #region variable
        private bool m_bIsChanging;
        #endregion
    }
}
