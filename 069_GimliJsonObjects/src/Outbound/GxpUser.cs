using System;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// The GxP user logged in at the remote client and what the user may do.
    /// </summary>
    [Serializable]
    public class GxpUser
    {
        public string User { get; set; }

        public bool ReadEnabled { get; set; }

        public bool StopEnabled { get; set; }

        public ConnectionInfo Connection { get; set; }
    }
}
