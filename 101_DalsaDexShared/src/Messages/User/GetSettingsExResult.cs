/*
 * Result carrying the user settings in their UI model form.
 */
using DalsaDex.Shared.Models.User;
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public class GetSettingsExResult
    {
        public SettingsModelUI Settings { get; set; }
    }
}
