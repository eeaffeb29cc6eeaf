/*
 * Raises a Tick event from a Win32 timer bound to a hidden native window that the component owns.
 * Start and Stop call SetTimer and KillTimer on that window with one fixed timer ID, and the
 * window's WndProc turns the matching WM_TIMER into OnTick. Interval and Enabled both work through
 * Start and Stop, so changing Interval on a running timer re-arms it. Once Dispose has destroyed
 * the window, every Start or Stop throws ObjectDisposedException.
 */
namespace Nordanix.Controls {
    using System;
    using System.Security;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Runtime;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    public class NativeTimer : Component {

        private bool _Enabled;
        private TimerWindow _Window;

        public NativeTimer() : this(null) {
        }

        public NativeTimer(IContainer container) {
            if (container != null) {
                container.Add(this);
            }
            // The window is created here, so the timer can be started right after construction;
            // its handle lives until Dispose.
            _Window = new TimerWindow(this);
        }

        protected override void Dispose(bool disposing) {
            // Stopping before DestroyHandle kills the timer while the handle is still valid; a
            // second Dispose sees no handle and does nothing.
            if (disposing && _Window.HasHandle) {
                Enabled = false;
                _Window.DestroyHandle();
            }
        }

        [DefaultValue(1000), Description("Gets or sets the time, in milliseconds, between timer ticks.")]
        public int Interval {
            get {
                return _Interval;
            }
            set {
                // Zero or negative values are rejected, so callers passing a zero delay get this
                // exception.
                if (value < 1) {
                    throw new ArgumentOutOfRangeException("value", value, "Interval must be greater than zero");
                }
                if (_Interval != value) {
                    _Interval = value;
                    // Only a running timer is re-armed; a stopped timer just keeps the new value
                    // for its next Start.
                    ResetTimer();
                }
            }
        }

        [DefaultValue(false), Description("Gets or sets whether the timer is running.")]
        public bool Enabled {
            get {
                return _Enabled;
            }
            set {
                // Setting the current value does nothing; otherwise Start or Stop does the work
                // and updates _Enabled, so their exceptions surface here.
                if (_Enabled != value) {
                    if (value) {
                        Start();
                    } else {
                        Stop();
                    }
                }
            }
        }

        [Description("Occurs when the specified timer interval has elapsed and the timer is enabled.")]
        public event EventHandler Tick;
        private int _Interval = 1000;

        protected virtual void OnTick(EventArgs e) {
            // Handler exceptions are sent to Application.OnThreadException rather than escaping
            // through WndProc.
            try {
                if (Tick != null) {
                    Tick(this, e);
                }
            } catch (Exception ex) {
                Application.OnThreadException(ex);
            }
        }

        protected void ResetTimer() {
            if (Enabled) {
                Start();
            }
        }

        public void Start() {
            if (!_Window.HasHandle) {
                throw new ObjectDisposedException("NativeTimer");
            }
            // SetTimer with the same window and ID replaces a pending timer, so calling Start
            // again restarts the countdown with the current Interval. Interval is at least 1, so
            // the unsigned cast never wraps.
            int r = NativeMethods.SetTimer(_Window.Handle, TimerWindow.TimerID, unchecked((uint)Interval), IntPtr.Zero);
            // A zero return means failure and the last Win32 error is thrown; _Enabled is set only
            // after success.
            if (r == 0) {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            _Enabled = true;
        }

        public void Stop() {
            if (!_Window.HasHandle) {
                throw new ObjectDisposedException("NativeTimer");
            }
            NativeMethods.KillTimer(_Window.Handle, TimerWindow.TimerID);
            _Enabled = false;
        }

        private class TimerWindow : NativeWindow {
            private NativeTimer _Owner;
            /// <summary>
            /// One fixed ID is shared by SetTimer, KillTimer and the WndProc check, so WM_TIMER
            /// messages with any other ID are ignored.
            /// </summary>
            public const int TimerID = 13;
            public TimerWindow(NativeTimer owner) {
                _Owner = owner;
                CreateParams cp = new CreateParams();
                // Style 0 and no parent leave the window hidden; it exists only to receive timer
                // messages.
                cp.Style = 0;
                cp.ExStyle = 0;
                CreateHandle(cp);
            }

            public bool HasHandle {
                get {
                    return Handle != IntPtr.Zero;
                }
            }

            protected override void WndProc(ref Message m) {
                if ((m.Msg == NativeMethods.WM_TIMER) && (m.WParam.ToInt32() == TimerID)) {
                    // WM_TIMER				
                    _Owner.OnTick(EventArgs.Empty);
                }
                // Every message, WM_TIMER included, still goes on to the default handling.
                base.WndProc(ref m);
            }
        }

    }
}
