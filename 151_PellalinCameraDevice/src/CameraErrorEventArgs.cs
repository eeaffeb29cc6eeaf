/*
 * Event arguments that wrap one component error for CameraError handlers; Error is set once, in
 * the constructor, and is read-only outside the class.
 */
using System;
using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.CameraDevice
{
    public class CameraErrorEventArgs : EventArgs
    {
        public CameraErrorEventArgs(IComponentError componentError)
        {
            Error = componentError;
        }


        public IComponentError Error { get; private set; }
    }
}
