/*
 * Settings extended with a list of stain changes, each naming a stain and its changed properties.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.Collections.Generic;
    
    [Serializable]
    public class SettingsModelStainChanges : SettingsModel
    {
        public IList<StainChange> StainChanges { get; set; }
    }
}
