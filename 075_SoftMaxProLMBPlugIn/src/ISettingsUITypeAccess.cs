/*
 * Gives the display name and the UI class type for an additional settings view.
 */
#region Using Directives

using System;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public interface ISettingsUITypeAccess
    {
        string MoreSettingsDisplayName { get; }

        Type GetMoreSettingsUIClassType();
    }
}
