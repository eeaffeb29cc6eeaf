/*
 * Windows Forms component that shows a notify icon in the system tray, with a context menu holding
 * one Exit item. Only the parameterless constructor wires Exit to shut down the current WPF
 * application and shows a startup balloon tip; the container constructor skips both. All
 * designer-created parts are added to the components container, so Dispose releases them together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pellalin.Analysis.Application
{
    public class TrayIconComponent : Component
    {
        #region Construction and Destruction
        private IContainer components;

        public TrayIconComponent()
        {
            // This call is required by the Component Designer.
            InitializeComponent();

            ContextMenuExitItem.Click += _HandleExitItemClick;

            // 1000 is the balloon tip timeout in milliseconds.
            AcquistionTrayIcon.ShowBalloonTip(1000, UserStrings.ApplicationTitle, UserStrings.TrayIconNotificationAcquisitionServiceStarted, ToolTipIcon.Info);
        }

        private void _HandleExitItemClick(Object sender, EventArgs e)
        {
            // Shutdown must be explicit because AppMain sets OnExplicitShutdown. It leads to
            // AppMain.OnExit, which disposes this component.
            System.Windows.Application.Current.Shutdown();
        }

        public TrayIconComponent(IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);

            //
            // This call is required by the Windows.Forms Designer.
            //
            InitializeComponent();
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }                       
            base.Dispose(disposing);
        }
        #endregion Construction and Destruction

        #region Component Designer Generated Code
        private NotifyIcon AcquistionTrayIcon;
        private ContextMenuStrip TrayIconContextMenu;
        private ToolStripMenuItem ContextMenuExitItem;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrayIconComponent));
            this.AcquistionTrayIcon = new NotifyIcon(this.components);
            this.TrayIconContextMenu = new ContextMenuStrip(this.components);
            this.ContextMenuExitItem = new ToolStripMenuItem();
            this.TrayIconContextMenu.SuspendLayout();
            // 
            // AcquistionTrayIcon
            // 
            this.AcquistionTrayIcon.ContextMenuStrip = this.TrayIconContextMenu;
            this.AcquistionTrayIcon.Icon = ((Icon)(resources.GetObject("AcquistionTrayIcon.Icon")));
            this.AcquistionTrayIcon.Text = "SoftMax Pro MiniMax Analysis";
            this.AcquistionTrayIcon.Visible = true;
            // 
            // TrayIconContextMenu
            // 
            this.TrayIconContextMenu.Items.AddRange(new ToolStripItem[] {
            this.ContextMenuExitItem});
            this.TrayIconContextMenu.Name = "TrayIconContextMenu";
            this.TrayIconContextMenu.Size = new Size(93, 26);
            // 
            // ContextMenuExitItem
            // 
            this.ContextMenuExitItem.Name = "ContextMenuExitItem";
            this.ContextMenuExitItem.Size = new Size(92, 22);
            this.ContextMenuExitItem.Text = "Exit";
            this.TrayIconContextMenu.ResumeLayout(false);

        }
        #endregion
    }
}
