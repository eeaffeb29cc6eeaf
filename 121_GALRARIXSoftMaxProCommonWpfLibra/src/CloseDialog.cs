using System;
using System.Windows;
using System.Windows.Interop;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// This attached property class sets the DialogResult to a value bound to the VM. It also closes the window.
    /// 
    /// If the thread is modal and the window accepts a DialogResult, it is set, which closes the dialog;
    /// otherwise the window is closed directly.
    /// </summary>
    public static class CloseDialog
    {
        #region DependencyProperty

        public static readonly DependencyProperty DialogResultProperty =
          DependencyProperty.RegisterAttached("DialogResult", typeof(Boolean?), typeof(CloseDialog),
            new PropertyMetadata(DialogResultChanged));

        #endregion

        #region event handled function

        /// <summary>
        /// Setting DialogResult is only allowed on a window shown with ShowDialog. Otherwise the
        /// window is closed directly.
        /// </summary>
        private static void DialogResultChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Window window = dependencyObject as Window;
            //Get if the current window is modal
            bool isModal = ComponentDispatcher.IsThreadModal;
            if (window != null)
            {
                if (isModal)
                {
                    try
                    {
                        // Assigning DialogResult closes the modal window. Setting it to null does not.
                        window.DialogResult = e.NewValue as bool?; 
                        return;               
                    }
                    catch (InvalidOperationException)
                    {
                        // The window was not shown with ShowDialog; close it directly below.
                    }
                }
                
                window.Close();
            }
        }

        #endregion

        #region functions

        /// <summary>
        /// The changed callback runs only when the value actually changes. Setting the same result
        /// twice does nothing.
        /// </summary>
        public static void SetDialogResult(Window targetWindow, Nullable<bool> dialogResult)
        {
            targetWindow.SetValue(DialogResultProperty, dialogResult);
        }
        #endregion
    }
}
