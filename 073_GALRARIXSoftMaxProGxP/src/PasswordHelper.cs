/*
 * Makes a PasswordBox's text bindable through an attached Password property, since
 * PasswordBox.Password is not a dependency property. Setting Attach to true subscribes to
 * PasswordChanged, which copies the box's text into the attached property. Changes to the attached
 * property are written back into the box. A private IsUpdating flag is raised during the copy from
 * the box, so the resulting property change does not write the same text back.
 */
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxProGxP
{
    /// <summary>
    /// Registers three attached properties: Password with a null default, Attach with a false
    /// default, and the private IsUpdating flag.
    /// </summary>
    public static class PasswordHelper
    {
        // Password  
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password",
            typeof(string), typeof(PasswordHelper),
            new FrameworkPropertyMetadata(null, OnPasswordPropertyChanged));
        //Attach  
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached
            ("Attach", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, Attach));
        // IsUpdating  
        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));
        //Attach  
        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }
        //Attach  
        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(AttachProperty);
        }

        //Password  
        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }
        //Password  
        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }
        //IsUpdating  
        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }
        //IsUpdating  
        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        //Password property changed  
        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Precondition: the Password property is set only on PasswordBox elements.
            PasswordBox passwordBox = sender as PasswordBox;
            // Removing and re-adding the handler keeps the write below from raising
            // passwordBox_PasswordChanged and leaves one subscription, even when Attach was never
            // set.
            passwordBox.PasswordChanged -= passwordBox_PasswordChanged;
            // When the change came from the box itself, writing the value back is skipped.
            if (!GetIsUpdating(passwordBox))
            {
                passwordBox.Password = (string)e.NewValue;
            }
            passwordBox.PasswordChanged += passwordBox_PasswordChanged;
        }

        //Attach Property Changed  
        private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox == null)
                return;

            // Toggling Attach from true to false removes the handler, and from false to true adds
            // it, so a box is subscribed only while Attach is true.
            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= passwordBox_PasswordChanged;
            }

            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += passwordBox_PasswordChanged;
            }
        }
        //PasswordChanged event handler  
        private static void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            //set attached property  
            SetIsUpdating(passwordBox, true);
            // IsUpdating is true around this set, so OnPasswordPropertyChanged leaves the box's
            // text alone.
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }
    }
}
