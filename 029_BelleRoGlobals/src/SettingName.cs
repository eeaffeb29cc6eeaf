/*
 * Reserved setting names; the None value includes angle brackets and the spaces inside them.
 */
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Globals
{
    [Scriptable]
    public static class SettingName
    {
        public const string None = "< None >";
        public const string NewSetting = "NewSetting";
    }
}
