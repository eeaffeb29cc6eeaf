/*
 * Handler signature that reports an error as an exception plus a message string.
 */
using System;

namespace BelleRo.NX.Logic
{
    public delegate void ErrorNotificationHandler( Exception exception, string message );
}
