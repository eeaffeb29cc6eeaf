using System;

namespace Gimli.JsonObjects.Outbound
{
    /// <summary>
    /// Machine a user works on.
    /// </summary>
    [Serializable]
    public class ConnectionInfo
    {
        public string HostName { get; set; }

        public string IP { get; set; }
    }
}
