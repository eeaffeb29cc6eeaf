/*
 * Carries a handler's answer on whether a wizard page may be shown: CanDisplay and IsVisible start
 * true and Reason starts null, so handlers only change what they object to.
 */
using System;


namespace Nordanix.Controls
{
	public class CanDisplayEventArgs : EventArgs
	{
        #region Member Variables

        private bool _CanDisplay = true;
		private bool _IsVisible = true;
		private string _Reason;

        #endregion

        #region Properties

        public bool CanDisplay {
			get { return _CanDisplay; }
			set { _CanDisplay = value; }
		}
		public bool IsVisible {
			get { return _IsVisible; }
			set { _IsVisible = value; }
		}
		public string Reason {
			get { return _Reason; }
			set { _Reason = value; }
		}

        #endregion
	}
}
