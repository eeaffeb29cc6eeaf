/*
 * Message carrying a user id and source settings, a Result slot for UI-form settings, and the
 * sender actor.
 */
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Shared.Models.User;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class FillUserSettingsMessage
    {
        public string UserId { get; set; }
        public SettingsModelRep Source { get; set; }
        public SettingsModelUI Result { get; set; }
        public IActor Sender { get; set; }
    }
}
