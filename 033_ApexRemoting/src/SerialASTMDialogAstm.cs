using System;

namespace Apex.Remoting
{
    public partial class SerialASTMDialog
    {
        /// <summary>
        /// Opens the ASTM session on the dialog's port at its rate, with the settings used
        /// everywhere in this class (even parity, 7 data bits, 1 stop bit, "STOP", "+"). The ASTM
        /// object is made once and its responses go to _astm_OnResponse; a later call opens it
        /// again after OnEnded or GetBootLoaderVersion closed it.
        /// </summary>
        private void InitASTMCom()
        {
            if (_astm == null)
            {
                _astm = new VelvoVex.AlASTMCommClass();
                _astm.OnResponse += _astm_OnResponse;
            }
            _astm.Init(_port, _bdrate, "E", 7, 1, false, "STOP", "+");
        }

        /// <summary>
        /// Serves the "&lt;BL_VERSION&gt;" pseudo-command on a pool thread: ASTM releases the port,
        /// the boot loader is asked over the simple protocol, ASTM is opened again and the
        /// version (or "- " and the error) is the command's one response.
        /// </summary>
        private void GetBootLoaderVersion(object state)
        {
            string version;
            _astm.UnInit();
            try
            {
                OpenSimpleProtocolTunel();
                try
                {
                    version = _conn.GetBootLoaderVersion();
                }
                finally
                {
                    CloseSimpleProtocolTunel();
                }
            }
            catch (Exception e)
            {
                version = "- " + e.Message;
            }
            InitASTMCom();
            SetResponses(0);
            OnMessageReceived(version, 0, string.Empty, string.Empty);
        }
    }
}
