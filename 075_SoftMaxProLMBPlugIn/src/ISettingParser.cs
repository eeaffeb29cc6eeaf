/*
 * Parses a settings string into an analysis settings attribute object.
 */
#region Using Directives

using Pellalin.Analysis.Logic.AnalysisSettings;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public interface ISettingParser
    {
        ISettingsAttribute ParseSettings(string settings);
    }
}
