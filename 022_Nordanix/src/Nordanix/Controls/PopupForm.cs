namespace Nordanix.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A form which can be made to appear on demand.
	/// </summary>
	public class PopupForm : Form
	{
		#region MINMAXINFO structure

		// specifies the minimum and maximum sizes and positions of a window - sent by WM_GETMINMAXINFO
		[StructLayout(LayoutKind.Sequential)]
		private struct MINMAXINFO
		{
			/// <summary>
			/// Field order and layout must match the native MINMAXINFO, since the struct is
			/// marshalled to and from lParam.
			/// </summary>
			public NativeMethods.POINT ptReserved;
			public NativeMethods.POINT ptMaxSize;
			public NativeMethods.POINT ptMaxPosition;
			public NativeMethods.POINT ptMinTrackSize;
			public NativeMethods.POINT ptMaxTrackSize;
			public MINMAXINFO(Size minSize)
			{
				ptReserved.x = 0;        // ignored
				ptReserved.y = 0;        // ignored
				ptMaxSize.x = 0;         // ignored
				ptMaxSize.y = 0;         // ignored
				ptMaxPosition.x = 0;     // ignored
				ptMaxPosition.y = 0;     // ignored
				ptMinTrackSize.x = minSize.Width;
				ptMinTrackSize.y = minSize.Height;
				ptMaxTrackSize.x = 0;    // ignored
				ptMaxTrackSize.y = 0;    // ignored
			}
		}

		#endregion

		#region DeactivateEater class

        /// <summary>
        /// Handles the messages that cause the popup to disappear as well as dismissing the popup on all such messages.
        /// This allows us to not worry about dealing with the differing dismisal messaging while still keeping the
        /// popup orderly in dealing with dismisal.
        /// </summary>
		private class DeactivateEater : NativeWindow
		{
			private PopupForm _PopupForm;

			public DeactivateEater(PopupForm popupForm, IntPtr handle)
			{
				_PopupForm = popupForm;

				// The owner's root ancestor is subclassed, so messages for the top-level window
				// reach WndProc below even when the owner is a child window.
				IntPtr hwndParent = NativeMethods.GetAncestor(handle, NativeMethods.GA_ROOT);
				if (NativeMethods.IsWindow(hwndParent))
				{
					// If subclassing fails, the popup still shows, but nothing watches the owner
					// and these messages will not dismiss it.
					try { AssignHandle(hwndParent); }
					catch {}
				}
			}

			public void Dismiss()
			{
                // just disassociate from the handle, pending garbage collection
				ReleaseHandle();
			}

			protected override void WndProc(ref Message m)
			{
				switch (m.Msg)
				{
					// When wParam is zero and lParam is the popup's handle, the message is
					// swallowed with a zero result.
					case NativeMethods.WM_NCACTIVATE:
						// eat if we've just dismissed the popup
						if (m.WParam == IntPtr.Zero && _PopupForm.IsHandleCreated && m.LParam == _PopupForm.Handle)
						{
							m.Result = IntPtr.Zero;
							break;
						}
						else if (!_PopupForm.DismissPopup() && ((Form)_PopupForm).TopMost)
						{
							m.Result = IntPtr.Zero;
							break;
						}
						base.WndProc(ref m);
						break;

					case NativeMethods.WM_ACTIVATE:
						// The low word of wParam is zero (WA_INACTIVE) when the root window loses
						// activation.
						if ((((int)m.WParam) & 0xFFFF) == 0)
							_PopupForm.DismissPopup();
						base.WndProc(ref m);
						break;

					case NativeMethods.WM_ACTIVATEAPP:
					case NativeMethods.WM_NCLBUTTONDOWN:
					case NativeMethods.WM_LBUTTONDOWN:
					case NativeMethods.WM_XBUTTONDOWN:
					case NativeMethods.WM_KEYDOWN:
					case NativeMethods.WM_RBUTTONDOWN:
					case NativeMethods.WM_NCRBUTTONDOWN:
					case NativeMethods.WM_MBUTTONDOWN:
					case NativeMethods.WM_NCMBUTTONDOWN:
						// The popup is dismissed first and the message is still passed on, so the
						// click or key press that closed it also reaches the owner.
						_PopupForm.DismissPopup();
						base.WndProc(ref m);
						break;

					default:
						base.WndProc(ref m);
						break;
				}
			}
		}

		#endregion

		private DeactivateEater _Eater;
		bool _EnteredMenuLoop;
		bool _Dismissing;

		/// <summary>
		/// Initializes a new instance of the <see cref="PopupForm"/> class.
		/// </summary>
		public PopupForm()
		{
            // Set up the popup appearance properties
            base.FormBorderStyle = FormBorderStyle.None;
			// These are set through base because the shadowing properties below ignore their
			// setters.
			base.ControlBox = false;
			base.ShowInTaskbar = false;
			base.MinimizeBox = false;
			base.MaximizeBox = false;
			base.TopMost = false;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; otherwise, <c>false</c>.
		/// </param>
		/// <remarks>
		/// Dismiss when disposed.
		/// </remarks>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Dismissing before base disposal lets the eater release the owner window while
				// the popup's handle still exists.
				DismissPopup();
			}
			base.Dispose(disposing);
		}

		#region Appearance properties

		// Popup forms are always drawn as floating windows without border or title bar.
		// These properties always return the same value and may not be changed.

		/// <summary>
		/// Gets or sets the window style for the target popup form.  FormBorderStyle.None is always returned.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new FormBorderStyle FormBorderStyle
		{
			// The getter always reports None, and the setter discards any value, so callers and
			// designers cannot give the popup a border.
			get { return FormBorderStyle.None; }
			set {}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a control box is displayed in the upper-left corner of the form.  <b>false</b> is always returned.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool ControlBox
		{
			get { return false; }
			set {}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the minimize button is displayed in
		/// the upper-left corner of the form.  <b>false</b> is always returned.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool MinimizeBox
		{
			get { return false; }
			set {}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the maximize button is displayed in
		/// the upper-left corner of the form.  <b>false</b> is always returned.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool MaximizeBox
		{
			get { return false; }
			set {}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to display the form as a top-level window
		/// in the taskbar.  <b>false</b> is always returned.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool ShowInTaskbar
		{
			get { return false; }
			set {}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the form should be displayed as the top-most form
		/// even when the user selects another form.  <b>false</b> is always returned.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool TopMost
		{
			get { return false; }
			set {}
		}

		/// <summary>
		/// Whether the popup form stays above other windows.
		/// </summary>
		protected bool IsTopMost
		{
			get { return base.TopMost; }
			set { base.TopMost = value; }
		}

		#endregion

        /// <summary>
        /// Called to notify the derived class that the popup is about to show.
        /// Derived classes can perform popup setup logic at this point.
        /// </summary>
		protected virtual void OnShowPopup()
		{
		}
		
		/// <summary>
		/// Shows the form as a popup over the active window.
		/// </summary>
		public void ShowPopup()
		{
			IntPtr hwndActive = NativeMethods.GetActiveWindow();
			ShowPopup(NativeMethods.GetAncestor(hwndActive, NativeMethods.GA_ROOT));
		}

		/// <summary>
		/// Shows the form as a popup over another form.
		/// </summary>
		/// <param name="ownerForm">The owner form.</param>
		public void ShowPopup(Form ownerForm)
		{
			// A null owner shows nothing.
			if (ownerForm == null)
				return;
			ShowPopup(ownerForm.Handle);
		}

		private void ShowPopup(IntPtr hwndActive)
		{
			// Derived setup runs before the eater is attached and before the window is shown.
			OnShowPopup();

			// Watch the owner window for messages that should dismiss the popup.
			_Eater = new DeactivateEater(this, hwndActive);

			_EnteredMenuLoop = base.TopMost;
			if (_EnteredMenuLoop)
				NativeMethods.PostMessage(hwndActive, NativeMethods.WM_ENTERMENULOOP, 0, 0);

			// Show the popup without activating it.
			NativeMethods.ShowWindow(this.Handle, NativeMethods.SW_SHOWNOACTIVATE);
		}

		/// <summary>
		/// Returns <b>true</b> if popup can be dismissed.
		/// Derived clases can use this method to prevent the popup from being
		/// dismissed in certain conditions.
		/// </summary>
		/// <returns></returns>
		protected virtual bool CanDismissPopup()
		{
			return true;
		}
		
		/// <summary>
		/// Called to notify the derived class that the popup has closed.
		/// Derived classes can perform clean-up after closing the popup.
		/// </summary>
		protected virtual void OnDismissPopup()
		{
		}

		/// <summary>
		/// Dismisses the form along with any child popups.
		/// </summary>
		/// <returns><c>false</c> if the popup refused to be dismissed or dismissing failed.</returns>
		public bool DismissPopup()
		{
			try
			{
				// Dismissing a hidden popup does nothing and reports success, so repeated calls
				// are harmless.
				if (!Visible)
					return true;

				if (_Dismissing)
					return true;

				// DismissPopup re-enters itself: hiding the form and calling SetActiveWindow
				// produce activation messages that the eater routes back here. The flag makes
				// those nested calls return true at once, and finally clears it even when a step
				// throws.
				_Dismissing = true;
				try
				{
					// Allow the window to refuse to dismiss the popup if necessary.
					if (!CanDismissPopup())
						return false;

					// Reached only when CanDismissPopup allowed it. A refusal leaves the popup
					// visible and returns false.
					Visible = false;

					if (_Eater != null)
					{
						// The handle is read before Dismiss because ReleaseHandle sets the
						// NativeWindow's Handle to zero.
						IntPtr hwndEater = _Eater.Handle;
						_Eater.Dismiss();

						// Activation returns to the owner's root window so keyboard focus goes
						// back there.
						NativeMethods.SetActiveWindow(hwndEater);

						// Trigger MenuDeactivate event if a menu was tracked.
						if (_EnteredMenuLoop)
						{
							NativeMethods.SendMessage(hwndEater, NativeMethods.WM_EXITMENULOOP, 0, 0);
						}

						_EnteredMenuLoop = false;
					}

					OnDismissPopup();

					return true;
				}
				finally
				{
					_Dismissing = false;
				}
			}
			catch
			{
				// Any exception from hiding or from the native calls is reported as false rather
				// than propagated.
				return false;
			}
		}

		/// <summary>
		/// This method is called by the .NET Framework to obtain the required <see cref="CreateParams"/> for this window.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;

				// Ask Windows to draw a drop shadow border below this window for
				// a nice XPish effect.  Note that this class style has no effect
				// on pre-XP versions.
				if (Tip.SupportsShadows)
					cp.ClassStyle |= NativeMethods.CS_DROPSHADOW;

				return cp;
			}
		}

		/// <summary>
		/// This method is called by the .NET Framework to process all incoming Windows messages.
		/// </summary>
		/// <param name="m">The current window message.</param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				case NativeMethods.WM_MOUSEACTIVATE:
					// Don't allow the window to be activated when the mouse is
					// clicked.  That could be annoying.
					m.Result = new IntPtr(NativeMethods.MA_NOACTIVATE);
					return;

				case NativeMethods.WM_GETMINMAXINFO:
					// Allow the popup to be sized down to any dimension.
					MINMAXINFO mmi = (MINMAXINFO) m.GetLParam(typeof(MINMAXINFO));
					mmi.ptMinTrackSize.x = 0;
					mmi.ptMinTrackSize.y = 0;
					// GetLParam returns a copy, so the changed struct must be marshalled back into
					// lParam. Returning here skips the base handling, which would otherwise
					// replace the zeros.
					Marshal.StructureToPtr(mmi, m.LParam, false);
					return;
			}
			base.WndProc(ref m);
		}
    }
}
