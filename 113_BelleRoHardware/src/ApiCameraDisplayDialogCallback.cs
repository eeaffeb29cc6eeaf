using System;
using BelleRo.Utilities.Core;

namespace BelleRo.Hardware
{
    // Callback provided by the client to receive and respond to
    // dialog requests (message, title, button type and icon type).
    [CLSCompliant(false)]
    public delegate DialogResult CameraDisplayDialogCallback(string message, string title, DialogButtonType buttonType, DialogIconType iconType);
}
