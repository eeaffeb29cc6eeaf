/*
 * Internal contract exposing a settable read mode title string.
 */
namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    internal interface ISettingsReadModeTitle
    {
        string  ReadModeTitle { get; set; }
    }
}
