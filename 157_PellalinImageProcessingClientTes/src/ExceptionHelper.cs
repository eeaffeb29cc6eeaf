/*
 * Builds a one-line error message by putting a label chosen from the exception's type before its
 * Message, which separates communication and timeout failures from all other errors.
 */
using System;
using GALRARIX.ImagingSystemInterface;

namespace Pellalin.ImageProcessingClientTestApp
{
    internal static class ExceptionHelper
    {
        public static string ProcessException(this Exception ex)
        {
            if (ex is ImagingCommunicationException)
            {
                return "Application communication exception. Error Description: " + ex.Message;
            }

            if (ex is ImagingTimeoutException)
            {
                return "Application timeout exception. Error Description: " + ex.Message;
            }

            // Every other exception type gets the command label. A null exception fails both type
            // checks and then throws here when Message is read.
            return "Command exception. Error Description: " + ex.Message;
        }
    }
}
