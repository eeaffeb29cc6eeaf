/*
 * Abstract base for plate section hosts with overridable hooks for the zoom, 3D graph, group view
 * and TIF image windows. Each hook is a no-op by default. IsMouseOnPlateControl returns true
 * unless overridden.
 */
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Utilities;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ApplicationController;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.Logger;
using System.Xml.Serialization;
using SoftMaxPro.AutomationServer;

namespace SoftMaxProApp
{
    public abstract class PlateSectionUserControlBase : UserControl
    {
        /// <summary>
        /// Shows the 3D graph window.
        /// </summary>
        public virtual void Show3DGraphWindow()
        {
        }

        public virtual bool IsMouseOnPlateControl
        {
            // Defaults to true, so a subclass that does not override it always reports the mouse
            // as over the plate.
            get { return true; }
        }

        public virtual void ShowZoomedGraphWindow()
        {
        }

        internal virtual void ShowGroupView()
        {
        }

        public virtual void ShowOpenTifImageWindow()
        {
        }
    }
}
