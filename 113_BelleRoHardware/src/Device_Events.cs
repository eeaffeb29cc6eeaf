#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Image;

namespace BelleRo.Hardware
{
    /// <summary>
    /// Event arguments for telling listening classes that the live pixel data has been updated.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", 
        Justification = "Reviewed. Suppression is OK here.")]
    public class LiveFrameReadyEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the id of the event for this live image.
        /// </summary>
        /// <value>The frame id.</value>
        public int FrameId
        {
            // The setter is private, so the frame id is fixed once the event arguments are built
            // and every listener sees the same value.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the pixel data from the MM DLL.
        /// </summary>
        public Pixels LivePixels
        {
            // Only the reference is stored, so listeners share the same Pixels instance rather
            // than each getting a copy.
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveFrameReadyEventArgs"/> class.
        /// </summary>
        /// <param name="frameId">The id of the event for this frame.</param>
        /// <param name="livePixels">The MM DLL pixel data.</param>
        public LiveFrameReadyEventArgs(int frameId, Pixels livePixels)
        {
            // No validation is done here, so a null Pixels passes through to listeners unchanged.
            FrameId = frameId;
            LivePixels = livePixels;
        }
    }

    /// <summary>
    /// Gets the details of what notification was received for a device parameter.
    /// </summary>
    public class DeviceParameterChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the unique ID of the parameter changed.
        /// </summary>
        public int UniqueID
        {
            // All three values are set only by the constructor, so a listener cannot alter what
            // later listeners receive.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the name of the parameter that changed.
        /// </summary>
        public string ParameterName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the value that changed on this parameter.
        /// </summary>
        public object Value
        {
            // Typed as object so one event type can carry int, double or string values; listeners
            // must cast to the parameter's actual type.
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceParameterChangeEventArgs"/> class.
        /// </summary>
        /// <param name="uniqueID">The unique ID of the parameter changed.</param>
        /// <param name="parameterName">Name of the parameter changed.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public DeviceParameterChangeEventArgs(int uniqueID, string parameterName, object parameterValue)
        {
            UniqueID = uniqueID;
            ParameterName = parameterName;
            Value = parameterValue;
        }
    }
}
