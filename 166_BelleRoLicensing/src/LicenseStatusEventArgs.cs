using System;

// Required for "System.EventArgs"

namespace BelleRo.Licensing
{
    /// <summary>
    /// "LicenseStatusEventArgs" defines the event args that Indicates the key
    /// availability status 
    /// </summary>
    public class LicenseStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the "LicenseStatusEventArgs" class
        /// </summary>
        /// <param name="keyAvailable">Set to true if the key is now present 
        /// or false if it is now absent</param>
        public LicenseStatusEventArgs(bool keyAvailable)
        {
            // The value is fixed at construction; the private setter keeps handlers from changing
            // it.
            KeyAvailable = keyAvailable;
        }

        /// <summary>
        /// Determines whether the license is now available
        /// </summary>
        public bool KeyAvailable
        {
            get;
            private set;
        }

    }

}
