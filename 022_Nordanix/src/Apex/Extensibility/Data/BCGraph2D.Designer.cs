namespace Apex.Extensibility.Data
{
    partial class BCGraph2D
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pctDummy;
        private System.Windows.Forms.Label lblLegend;
        private System.Windows.Forms.CheckBox chkColor;
        private System.Windows.Forms.CheckBox chkLogScale;
        private System.Windows.Forms.CheckBox chkGradient;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuReject;
        private System.Windows.Forms.ToolStripMenuItem copyRawDataIntoClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyRawData90CToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveRawDataToDiskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveImageToDiskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normalToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem stretchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomToolStripMenuItem;
        private System.Windows.Forms.ToolTip tlTip1;
        private System.Windows.Forms.PictureBox pctSelected;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.PictureBox pctStokeShift;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblLegend = new System.Windows.Forms.Label();
            this.chkColor = new System.Windows.Forms.CheckBox();
            this.chkLogScale = new System.Windows.Forms.CheckBox();
            this.chkGradient = new System.Windows.Forms.CheckBox();
            this.contextMenuReject = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyRawDataIntoClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyRawData90CToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveRawDataToDiskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageToDiskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.stretchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tlTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pctDummy = new System.Windows.Forms.PictureBox();
            this.pctSelected = new System.Windows.Forms.PictureBox();
            this.pctStokeShift = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.contextMenuReject.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctDummy)).BeginInit();
            this.pctDummy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctSelected)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctStokeShift)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLegend
            // 
            this.lblLegend.AutoSize = true;
            this.lblLegend.BackColor = System.Drawing.Color.Black;
            this.lblLegend.ForeColor = System.Drawing.Color.White;
            this.lblLegend.Location = new System.Drawing.Point(284, 0);
            this.lblLegend.Name = "lblLegend";
            this.lblLegend.Size = new System.Drawing.Size(49, 13);
            this.lblLegend.TabIndex = 12;
            this.lblLegend.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Legend");
            this.lblLegend.LocationChanged += new System.EventHandler(this.lblLegend_LocationChanged);
            this.lblLegend.SizeChanged += new System.EventHandler(this.lblLegend_SizeChanged);
            // 
            // chkColor
            // 
            this.chkColor.BackColor = System.Drawing.Color.White;
            this.chkColor.ForeColor = System.Drawing.Color.Black;
            this.chkColor.Location = new System.Drawing.Point(0, 0);
            this.chkColor.Name = "chkColor";
            this.chkColor.Size = new System.Drawing.Size(88, 16);
            this.chkColor.TabIndex = 11;
            this.chkColor.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Use_Color");
            this.chkColor.UseVisualStyleBackColor = false;
            this.chkColor.CheckedChanged += new System.EventHandler(this.chkColor_CheckedChanged);
            // 
            // chkLogScale
            // 
            this.chkLogScale.BackColor = System.Drawing.Color.White;
            this.chkLogScale.ForeColor = System.Drawing.Color.Black;
            this.chkLogScale.Location = new System.Drawing.Point(178, 0);
            this.chkLogScale.Name = "chkLogScale";
            this.chkLogScale.Size = new System.Drawing.Size(93, 16);
            this.chkLogScale.TabIndex = 8;
            this.chkLogScale.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Use_LogScale");
            this.chkLogScale.UseVisualStyleBackColor = false;
            this.chkLogScale.CheckedChanged += new System.EventHandler(this.chkLogScale_CheckedChanged);
            // 
            // chkGradient
            // 
            this.chkGradient.BackColor = System.Drawing.Color.White;
            this.chkGradient.ForeColor = System.Drawing.Color.Black;
            this.chkGradient.Location = new System.Drawing.Point(89, 0);
            this.chkGradient.Name = "chkGradient";
            this.chkGradient.Size = new System.Drawing.Size(88, 16);
            this.chkGradient.TabIndex = 9;
            this.chkGradient.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Use_Gradient");
            this.chkGradient.UseVisualStyleBackColor = false;
            this.chkGradient.CheckedChanged += new System.EventHandler(this.chkGradient_CheckedChanged);
            // 
            // contextMenuReject
            // 
            this.contextMenuReject.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyRawDataIntoClipboardToolStripMenuItem,
            this.copyRawData90CToolStripMenuItem,
            this.copyToClipboardToolStripMenuItem,
            this.saveRawDataToDiskToolStripMenuItem,
            this.saveImageToDiskToolStripMenuItem,
            this.imageToolStripMenuItem});
            this.contextMenuReject.Name = "contextMenuReject";
            this.contextMenuReject.Size = new System.Drawing.Size(228, 114);
            // 
            // copyRawDataIntoClipboardToolStripMenuItem
            // 
            this.copyRawDataIntoClipboardToolStripMenuItem.Name = "copyRawDataIntoClipboardToolStripMenuItem";
            this.copyRawDataIntoClipboardToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.copyRawDataIntoClipboardToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Copy_Raw_Data");
            this.copyRawDataIntoClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyRawDataIntoClipboardToolStripMenuItem_Click);
            // 
            // copyRawData90CToolStripMenuItem
            // 
            this.copyRawData90CToolStripMenuItem.Name = "copyRawData90CToolStripMenuItem";
            this.copyRawData90CToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.copyRawData90CToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Copy_Raw_Data_Rotate90");
            this.copyRawData90CToolStripMenuItem.Visible = false;
            this.copyRawData90CToolStripMenuItem.Click += new System.EventHandler(this.copyRawData90CToolStripMenuItem_Click);
            // 
            // copyToClipboardToolStripMenuItem
            // 
            this.copyToClipboardToolStripMenuItem.Name = "copyToClipboardToolStripMenuItem";
            this.copyToClipboardToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.copyToClipboardToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Copy_Image");
            this.copyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyToClipboardToolStripMenuItem_Click);
            // 
            // saveRawDataToDiskToolStripMenuItem
            // 
            this.saveRawDataToDiskToolStripMenuItem.Name = "saveRawDataToDiskToolStripMenuItem";
            this.saveRawDataToDiskToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.saveRawDataToDiskToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Save_RawData_to_Disk");
            this.saveRawDataToDiskToolStripMenuItem.Click += new System.EventHandler(this.saveRawDataToDiskToolStripMenuItem_Click);
            // 
            // saveImageToDiskToolStripMenuItem
            // 
            this.saveImageToDiskToolStripMenuItem.Name = "saveImageToDiskToolStripMenuItem";
            this.saveImageToDiskToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.saveImageToDiskToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Save_Image_to_Disk");
            this.saveImageToDiskToolStripMenuItem.Click += new System.EventHandler(this.saveImageToDiskToolStripMenuItem_Click);
            // 
            // imageToolStripMenuItem
            // 
            this.imageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normalToolStripMenuItem1,
            this.stretchToolStripMenuItem,
            this.zoomToolStripMenuItem});
            this.imageToolStripMenuItem.Name = "imageToolStripMenuItem";
            this.imageToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.imageToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Image");
            // 
            // normalToolStripMenuItem1
            // 
            this.normalToolStripMenuItem1.CheckOnClick = true;
            this.normalToolStripMenuItem1.Name = "normalToolStripMenuItem1";
            this.normalToolStripMenuItem1.Size = new System.Drawing.Size(114, 22);
            this.normalToolStripMenuItem1.Text = Nordanix.ResourceReader.Resources.Text.GetText("Normal");
            this.normalToolStripMenuItem1.Click += new System.EventHandler(this.normalToolStripMenuItem1_Click);
            // 
            // stretchToolStripMenuItem
            // 
            this.stretchToolStripMenuItem.CheckOnClick = true;
            this.stretchToolStripMenuItem.Name = "stretchToolStripMenuItem";
            this.stretchToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.stretchToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Stretch");
            this.stretchToolStripMenuItem.Click += new System.EventHandler(this.stretchToolStripMenuItem_Click);
            // 
            // zoomToolStripMenuItem
            // 
            this.zoomToolStripMenuItem.CheckOnClick = true;
            this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
            this.zoomToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.zoomToolStripMenuItem.Text = Nordanix.ResourceReader.Resources.Text.GetText("BCGraph2D_Zoom");
            this.zoomToolStripMenuItem.Click += new System.EventHandler(this.zoomToolStripMenuItem_Click);
            // 
            // pctDummy
            // 
            this.pctDummy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pctDummy.BackColor = System.Drawing.Color.Black;
            this.pctDummy.Controls.Add(this.pctSelected);
            this.pctDummy.Controls.Add(this.pctStokeShift);
            this.pctDummy.Location = new System.Drawing.Point(0, 16);
            this.pctDummy.Name = "pctDummy";
            this.pctDummy.Size = new System.Drawing.Size(544, 381);
            this.pctDummy.TabIndex = 13;
            this.pctDummy.TabStop = false;
            this.pctDummy.Paint += new System.Windows.Forms.PaintEventHandler(this.pctDummy_Paint);
            this.pctDummy.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pctDummy_MouseDown);
            this.pctDummy.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pctDummy_MouseMove);
            this.pctDummy.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pctDummy_MouseUp);
            // 
            // pctSelected
            // 
            this.pctSelected.BackColor = System.Drawing.Color.Transparent;
            this.pctSelected.Location = new System.Drawing.Point(33, 58);
            this.pctSelected.Name = "pctSelected";
            this.pctSelected.Size = new System.Drawing.Size(100, 50);
            this.pctSelected.TabIndex = 14;
            this.pctSelected.TabStop = false;
            this.pctSelected.Paint += new System.Windows.Forms.PaintEventHandler(this.pctSelected_Paint);
            this.pctSelected.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pctSelected_MouseDown);
            this.pctSelected.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pctSelected_MouseMove);
            this.pctSelected.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pctSelected_MouseUp);
            // 
            // pctStokeShift
            // 
            this.pctStokeShift.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pctStokeShift.BackColor = System.Drawing.Color.Transparent;
            this.pctStokeShift.Location = new System.Drawing.Point(0, 0);
            this.pctStokeShift.Name = "pctStokeShift";
            this.pctStokeShift.Size = new System.Drawing.Size(544, 381);
            this.pctStokeShift.TabIndex = 16;
            this.pctStokeShift.TabStop = false;
            this.pctStokeShift.Paint += new System.Windows.Forms.PaintEventHandler(this.pctStokeShift_Paint);
            this.pctStokeShift.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pctStokeShift_MouseDown);
            this.pctStokeShift.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pctStokeShift_MouseMove);
            this.pctStokeShift.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pctStokeShift_MouseUp);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(335, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(202, 16);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(335, 22);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(202, 21);
            this.comboBox1.TabIndex = 14;
            this.comboBox1.Visible = false;
            // 
            // comboBox2
            // 
            this.comboBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new System.Drawing.Point(335, 49);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(202, 21);
            this.comboBox2.TabIndex = 15;
            this.comboBox2.Visible = false;
            // 
            // BCGraph2D
            // 
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.pctDummy);
            this.Controls.Add(this.chkColor);
            this.Controls.Add(this.lblLegend);
            this.Controls.Add(this.chkLogScale);
            this.Controls.Add(this.chkGradient);
            this.Controls.Add(this.pictureBox1);
            this.Name = "BCGraph2D";
            this.Size = new System.Drawing.Size(544, 398);
            this.Resize += new System.EventHandler(this.BCGraph2D_Resize);
            this.contextMenuReject.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctDummy)).EndInit();
            this.pctDummy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctSelected)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctStokeShift)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
