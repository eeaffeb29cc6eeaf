/*
 * Lists the two shake modes: before a read and between reads.
 */
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.View
{
    public enum ShakeMode
    {
        BeforeRead,
        BetweenRead
    }
}
