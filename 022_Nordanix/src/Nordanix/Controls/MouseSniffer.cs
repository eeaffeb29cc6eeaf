/*
 * Forwards mouse messages aimed at disabled controls to the ToolTipManager instances registered on
 * the current thread. Managers join through AddManager and leave through RemoveManager, which keep
 * a per-thread list of weak references. The first registration installs one message filter, and it
 * is removed when the list empties. PreFilterMessage resolves the target control from the window
 * handle. For each live manager it then either signals a leave for a disabled current control or
 * turns the message into a MouseMove, MouseDown or MouseUp call on that manager.
 */
namespace Nordanix.Controls {
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Drawing;

    internal class MouseSniffer : IMessageFilter {
        /// <summary>
        /// ThreadStatic gives each UI thread its own list and filter, matching
        /// Application.AddMessageFilter, which acts on the calling thread's message loop. The list
        /// holds WeakReference entries, so registration alone does not keep a manager alive.
        /// </summary>
        [ThreadStatic]
        private static ArrayList _Managers;
        [ThreadStatic]
        private static MouseSniffer _Sniffer;

        /// <summary>
        /// Created lazily because a ThreadStatic field initializer would run only on the first
        /// thread; every other thread would see null.
        /// </summary>
        public static ArrayList Managers {
            get {
                if (_Managers == null) {
                    _Managers = new ArrayList();
                }
                return _Managers;
            }
        }
        private static void CleanManagerList() {
            for (int i = Managers.Count - 1; i >= 0; i--) {
                if (!(((WeakReference)Managers[i]).IsAlive)) {
                    Managers.RemoveAt(i);
                }
            }
        }
        private static bool AlreadyHaveManager(ToolTipManager manager) {
            return !(IndexOfManager(manager) == -1);
        }
        /// <summary>
        /// Scans from the end so RemoveAt on a dead entry does not shift the indices still to be
        /// visited. Dead entries found on the way are pruned, so the returned index is valid for an
        /// immediate RemoveAt; -1 means absent.
        /// </summary>
        private static int IndexOfManager(ToolTipManager manager) {
            for (int i = Managers.Count - 1; i >= 0; i--) {
                WeakReference wr = (WeakReference)Managers[i];
                if (!wr.IsAlive) {
                    Managers.RemoveAt(i);
                    continue;
                }
                if (wr.Target == manager) {
                    return i;
                }
            }
            return -1;
        }
        public static void AddManager(ToolTipManager manager) {
            // The filter is installed when none is registered yet; it may outlive collected
            // entries that have been dropped.
            if (_Sniffer == null) {
                _Sniffer = new MouseSniffer();
                Application.AddMessageFilter(_Sniffer);
            }
            // The duplicate check keeps one entry per manager, so a single RemoveManager removes
            // it completely.
            if (!AlreadyHaveManager(manager)) {
                Managers.Add(new WeakReference(manager));
            }
        }
        public static void RemoveManager(ToolTipManager manager) {
            int idx = IndexOfManager(manager);
            if (idx != -1) {
                Managers.RemoveAt(idx);
            }
            // Once the last entry is gone the filter is removed and cleared, so the next
            // AddManager installs a fresh one.
            if (Managers.Count == 0 && _Sniffer != null) {
                Application.RemoveMessageFilter(_Sniffer);
                _Sniffer = null;
            }
        }
        /// <summary>
        /// Point(int) splits the packed lParam into low word X and high word Y in c's client
        /// coordinates. MapToChild takes the local c and p by ref and may replace them. The event
        /// carries the current button state with zero clicks and zero delta.
        /// </summary>
        private MouseEventArgs MakeMouseEventArgs(System.Windows.Forms.Message m, Control c) {
            Point p = new Point((int)m.LParam);
            global::Utilities.ControlUtils.MapToChild(ref c, ref p);
            return new MouseEventArgs(Control.MouseButtons, 0, p.X, p.Y, 0);
        }

        public bool PreFilterMessage(ref Message m) {
            Control c = null;
            int msg = m.Msg;
            // Only these codes are examined; for any other message, or a handle that is not a
            // Windows Forms control, c stays null and nothing happens.
            if ((msg == 512) || (msg == 513) || (msg == 514) || (msg == 516) || (msg == 517) || (msg == 519) || (msg == 520) || (msg == 523) || (msg == 524) || (msg == 675)) {
                c = Control.FromHandle(m.HWnd);
            }
            if (c != null) {
                // A message for an enabled control is left to that control's own mouse events,
                // which the manager hooked; only disabled targets and code 675 go further.
                if (((m.Msg == 675) || !c.Enabled)) {
                    // Walks backward so managers that have been collected can be removed in place.
                    for (int i = Managers.Count - 1; i >= 0; i--) {
                        ToolTipManager manager = (ToolTipManager)((WeakReference)Managers[i]).Target;
                        if (manager == null) {
                            Managers.RemoveAt(i);
                            continue;
                        }
                        // For 675 the manager's current control gets a leave only when it is
                        // disabled; c itself is not checked against the manager's tooltips.
                        if (m.Msg == 675) {
                            if ((manager.CurrentToolTipControl != null) && !manager.CurrentToolTipControl.Enabled) {
                                manager.MouseLeave(c, MakeMouseEventArgs(m, c));
                                continue;
                            }
                            continue;
                        }
                        // Other codes reach only managers holding a tooltip for c: 512 goes to
                        // MouseMove, and the codes in the two groups below go to MouseDown and
                        // MouseUp.
                        if (manager.ContainsToolTip(c)) {
                            MouseEventArgs e = MakeMouseEventArgs(m, c);
                            msg = m.Msg;
                            if (msg == 512) {
                                manager.MouseMove(c, e);
                                continue;
                            }
                            if ((msg == 513) || (msg == 516) || (msg == 519) || (msg == 523)) {
                                manager.MouseDown(c, e);
                                continue;
                            }
                            if ((msg == 514) || (msg == 517) || (msg == 520) || (msg == 524)) {
                                manager.MouseUp(c, e);
                            }
                        }
                    }
                }
            }
            // Returning false lets every message continue to normal dispatch; the filter only
            // observes.
            return false;
        }
    }
}
