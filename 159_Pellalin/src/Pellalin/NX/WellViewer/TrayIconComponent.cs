/*
 * Puts a tray icon in the notification area with a context menu whose only item shuts down the WPF
 * application. The constructor builds the controls, wires the menu click and shows a start-up
 * balloon.
 */
namespace Pellalin.NX.WellViewer
{
    using BelleRo.CacheManager;
    using BelleRo.Globals;
    using BelleRo.Utilities.Deployment;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    internal class TrayIconComponent : Component
    {
        public TrayIconComponent()
        {
            InitializeComponent();
            WellViewerCloseMenuItem.Click += _HandleCloseMenuItem;
            // The balloon is shown once per construction; the first argument is the timeout in
            // milliseconds.
            WellViewerTrayIcon.ShowBalloonTip(1000, UserStrings.ApplicationTitle, UserStrings.TrayIconNotificationWellViewerStarted, ToolTipIcon.Info);
        }

        #region Button handlers

        private void _HandleCloseMenuItem(object sender, EventArgs e)
        {
            // Shutdown makes application.Run in Main return, and Main's finally then releases the
            // forwarding channel and the single-instance mutex.
            System.Windows.Application.Current.Shutdown();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip wellViewerContextMenuStrip;
        private NotifyIcon WellViewerTrayIcon;
        private ToolStripMenuItem WellViewerCloseMenuItem;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The menu strip and the tray icon were both created with components, so disposing the
            // container also removes the icon from the tray.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TrayIconComponent));
            wellViewerContextMenuStrip = new ContextMenuStrip(components);
            WellViewerCloseMenuItem = new ToolStripMenuItem();
            WellViewerTrayIcon = new NotifyIcon(components);
            wellViewerContextMenuStrip.SuspendLayout();
            wellViewerContextMenuStrip.Items.AddRange(new ToolStripItem[] { WellViewerCloseMenuItem });
            wellViewerContextMenuStrip.Name = "wellViewerContextMenuStrip";
            wellViewerContextMenuStrip.Size = new Size(284, 26);
            WellViewerCloseMenuItem.Name = "WellViewerCloseMenuItem";
            WellViewerCloseMenuItem.Size = new Size(283, 22);
            WellViewerCloseMenuItem.Text = "Close SoftMax Pro MiniMax Well Viewer";
            WellViewerCloseMenuItem.ToolTipText = "Close the SoftMax Pro MiniMax Well Viewer Application";
            WellViewerTrayIcon.ContextMenuStrip = wellViewerContextMenuStrip;
            WellViewerTrayIcon.Icon = ((Icon)(resources.GetObject("WellViewerTrayIcon.Icon")));
            WellViewerTrayIcon.Text = "SoftMax Pro MiniMax Well Viewer";
            WellViewerTrayIcon.Visible = true;
            wellViewerContextMenuStrip.ResumeLayout(false);
        }

        #endregion
    }
}
