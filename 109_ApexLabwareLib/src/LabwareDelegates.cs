/*
 * Delegate signatures for passing a lot name and for validating or saving labware settings.
 */
using System;

namespace Apex.LabwareLib
{
    #region Delegate

    public delegate void UpdateLabwareLot(string lotName);
    public delegate void SetCurrentLabwareLot(string lotName);
    public delegate bool ValidateLabwareSettings();
    public delegate bool SaveLabwareSettings();

    #endregion
}
