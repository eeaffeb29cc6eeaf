/*
 * Provides a WPF window base that stays out of the taskbar, centers on its owner and strips
 * caption buttons from the native window style once its handle exists. Construction sets the
 * startup properties and schedules the style change on SourceInitialized. Loaded then subscribes
 * the global mouse hook and installs a message hook that resets the auto log-off timer on mouse
 * and keyboard messages, and Closed forces the global hook off. Setting Result hides the window
 * instead of closing it, and Dispose only detaches the three event handlers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Gma.UserActivityMonitor;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Model;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class CustomizableWindow : System.Windows.Window, IDisposable
    {
        /// <summary>
        /// Set after the first Dispose call, so later calls skip DoDispose.
        /// </summary>
        private bool disposed;
        private SystemMenuMode mMenuMode = SystemMenuMode.CloseButtonOnly;
        private bool? mResult = false;

        public CustomizableWindow()
        {
            InitializeWindowProperties();
            // Subscribes WinSourceInitialized with the default mode, so every instance loses its
            // minimize and maximize boxes unless a later ModifyWindow call picks another removing
            // mode.
            ModifyWindow(mMenuMode);

            Loaded += CustomizableWindow_Loaded;
            Closed += CustomizableWindow_Closed;
        }

        void CustomizableWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A Win32Exception from installing the global hook is swallowed so the window still
            // finishes loading.
            IgnoreWin32Exception(HookManager.EnsureSubscribedToGlobalMouseEvents);
            this.InitializeAutoLogoffFeature();
        }

        void CustomizableWindow_Closed(object sender, EventArgs e)
        {
            IgnoreWin32Exception(HookManager.ForceUnsunscribeFromGlobalMouseEvents);
        }

        public CustomizableWindow(IntPtr ownerHandle)
            :this()
        {
            SetOwner(ownerHandle);
        }


        /// <summary>
        /// KeepSystemMenu returns without touching mMenuMode or the existing subscription, so it
        /// cannot undo the handler added by the constructor. Each other call adds one more
        /// subscription, but the handler reads mMenuMode when it runs, so the last mode set before
        /// SourceInitialized wins. Calls made after the handle exists have no effect because that
        /// event has already fired.
        /// </summary>
        public void ModifyWindow(SystemMenuMode menuMode)
        {
            if (menuMode == SystemMenuMode.KeepSystemMenu)
            {
                return;
            }

            mMenuMode = menuMode;
            SourceInitialized += WinSourceInitialized;
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            internal static extern int GetWindowLong(IntPtr handle, int index);

            [DllImport("user32.dll")]
            internal static extern int SetWindowLong(IntPtr handle, int index, int style);
        }


        /// <summary>
        /// Clears the remove bits and sets the add bits in the style read at the style offset. It
        /// returns false without writing when nothing would change, for example when both removed
        /// bits are already clear. Otherwise it reports success when SetWindowLong returns a
        /// nonzero previous style.
        /// </summary>
        private static bool ModifyStyle(IntPtr handle, int remove, int add)
        {
            const int windowStyleOffset = -16;
            int currentStyle = NativeMethods.GetWindowLong(handle, windowStyleOffset);
            int updatedStyle = (currentStyle & ~remove) | add;

            if (currentStyle == updatedStyle)
            {
                return false;
            }

            return (NativeMethods.SetWindowLong(handle, windowStyleOffset, updatedStyle) != 0);
        }

        void WinSourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            const int removeMinMaxBoxOffset = 0x00030000;
            int removeItem = removeMinMaxBoxOffset;

            // NoButtons removes only the system menu bit, which takes every caption button with
            // it; CloseButtonOnly and any other mode remove the minimize and maximize boxes and
            // keep the close button.
            if (mMenuMode == SystemMenuMode.NoButtons)
            {
                const int removeButtonsOffset = 0x00080000;
                removeItem = removeButtonsOffset;
            }
            
            else if (mMenuMode == SystemMenuMode.CloseButtonOnly)
            {
                removeItem = removeMinMaxBoxOffset;
            }

            ModifyStyle(handle, removeItem, 0);
        }

        /// <summary>
        /// Sets a native owner handle, which lets a non-WPF window own this one and gives
        /// CenterOwner a window to center on.
        /// </summary>
        public void SetOwner(System.IntPtr ownerHandle)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            helper.Owner = ownerHandle;
        }

        public bool? Result
        {
            get 
            { 
                return mResult; 
            }

            // Hides rather than closes, so the Closed handler does not run here and the hooks stay
            // in place until the window is actually closed.
            set 
            { 
                mResult = value;
                Hide();
            }
        }

        private void InitializeWindowProperties()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        #region IDisposable Members
        /// <summary>
        /// Only detaches the event handlers; it neither closes the window nor removes hooks already
        /// installed. Derived classes extend cleanup through DoDispose.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DoDispose();
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Overrides should call the base so the handlers are still detached.
        /// </summary>
        protected virtual void DoDispose()
        {
            UnsubscribeEvents();
        }

        private void UnsubscribeEvents()
        {
            SourceInitialized -= WinSourceInitialized;
            this.Loaded -= CustomizableWindow_Loaded;
            Closed -= CustomizableWindow_Closed;
        }
        #endregion

        private static void IgnoreWin32Exception(Action action)
        {
            try
            {
                action();
            }
            catch (Win32Exception)
            { /*ignored*/
            }

        }

        #region auto log-off functions
        /// <summary>
        /// Runs on Loaded, when the native handle exists and HwndSource can wrap it.
        /// </summary>
        private void InitializeAutoLogoffFeature()
        {
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            HwndSource source = HwndSource.FromHwnd(windowHandle);
            source.AddHook(CallBackMethod);
        }
         
        /// <summary>
        /// Resets the log-off timer for messages in the mouse range, for messages from the first
        /// non-client mouse message up to the last keyboard message, and for the mouse-activate
        /// message. It always returns zero and leaves handled unchanged, so every message still
        /// reaches normal WPF processing.
        /// </summary>
        private IntPtr CallBackMethod(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) 
        {
            const int mouseMessageFirst = 0x0200;
            const int mouseMessageLast = 0x020A;
            const int nonClientMouseMessageFirst = 0x00A0;
            const int keyboardMessageLast = 0x0106;
            const int mouseActivateMessage = 0x0021;

            var windowsMessageBelongsToMouseMessagesRange = msg >= mouseMessageFirst && msg <= mouseMessageLast;
            var windowsMessageBelongsToInputMessagesRange = (msg <= keyboardMessageLast
                                                          && msg >= nonClientMouseMessageFirst)
                                                          || msg == mouseActivateMessage;
            if (windowsMessageBelongsToMouseMessagesRange || windowsMessageBelongsToInputMessagesRange)
            {
                AutoLogOffHelper.ResetLogoffTimer();
            }
            return IntPtr.Zero; 
        }


        #endregion auto log-off functions
    }
}
