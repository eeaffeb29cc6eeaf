/*
 * Subclasses Button without adding any members or behavior; its constructor is empty.
 */
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Constants;
using Infragistics.Windows.Ribbon;

namespace SoftMaxProApp
{
    public class RecentFileButton : Button
    {
        #region Constructor

        public RecentFileButton()
        {
        }

        #endregion
    }
}
