/*
 * Event data carrying a camera parameter, its ID and a per-channel flag; the constructor sets each
 * value once, and private setters keep them fixed afterwards.
 */
using System;

namespace BelleRo.Acquisition
{
    internal class CameraSettingPerChannelChangedEventArgs : EventArgs
    {
        public ProtocolCameraParameter EventCameraParameter { get; private set; }
        /// <summary>
        /// Unique Camera Parameter ID
        /// </summary>
        public string CameraParameterID { get; private set; }
        public bool IsPerChannel { get; private set; }
        /// <summary>
        /// No argument is checked, so a null parameter or ID reaches handlers unchanged.
        /// </summary>
        public CameraSettingPerChannelChangedEventArgs(bool isPerChannel, ProtocolCameraParameter cameraParameter, string cameraParameterID)
        {
            IsPerChannel = isPerChannel;
            EventCameraParameter = cameraParameter;
            CameraParameterID = cameraParameterID;
        }
    }
}
