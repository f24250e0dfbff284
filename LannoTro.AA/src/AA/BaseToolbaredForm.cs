/*
 * Lays out a panel docked to the top that holds two flat toolbars and a thin sunken line label,
 * with both toolbars sharing one image list. The layout is recomputed on Load, on Resize, and when
 * the host reports the form loaded. Each pass keeps the right toolbar flush right, lets the left
 * toolbar fill the remaining width, and runs the line along the toolbar bottom. The host pass
 * first turns off the toolbar dividers and paints the panel with the host's named toolbar color.
 */
using System;
using System.Windows.Forms;
using Tamersoft.DexToNET.Forms;

namespace LannoTro.AA
{
	/// <summary>
	/// This is the base form for other forms.  It handles the toolbar and color
	/// changes that occur with Formula.
	/// </summary>
	public class BaseToolbaredForm : DexMDIChildForm 
	{
		protected System.Windows.Forms.Panel toolbarPanel;
		protected System.Windows.Forms.ToolBar topLeftToolBar;
		private System.Windows.Forms.Label lineLabel;
		protected System.Windows.Forms.ToolBar topRightToolbar;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public BaseToolbaredForm()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Setup the imagelists on the toolbar
			this.topLeftToolBar.ImageList =  LannoTro.AA.SharedFormResources.ToolbarImageList;
			// Both toolbars use the same image list, so a button's image index means the same
			// image on either toolbar.
			this.topRightToolbar.ImageList = LannoTro.AA.SharedFormResources.ToolbarImageList;
		}

		private void BaseToolbaredForm_Load(object sender, System.EventArgs e)
		{
			this.RepositionToolbars();
		}

		private void BaseToolbaredForm_AfterShowInDex(object sender, System.EventArgs e)
		{
			this.topLeftToolBar.Divider = false;
			this.topRightToolbar.Divider = false;
			this.toolbarPanel.BackColor = this.HostApplication.ColorNameToValue("System - Toolbar");
			this.RepositionToolbars();
		}
  
		private void BaseToolbaredForm_Resize(object sender, System.EventArgs e)
		{
			this.RepositionToolbars();
		}

		/// <summary>
		/// This positions the toolbars.
		/// </summary>
		private void RepositionToolbars()
		{
			// The panel's height follows the left toolbar, so the line label placed at its bottom
			// stays inside the panel.
			this.toolbarPanel.Height = this.topLeftToolBar.Height;
			// Only Location is applied, so the -1 size values are ignored. For example, a panel
			// 565 wide and a toolbar 30 wide give x = 535.
			this.topRightToolbar.SetBounds(
				this.toolbarPanel.ClientRectangle.Width - this.topRightToolbar.Width,
				0,
				-1,
				-1,
				BoundsSpecified.Location);
			// The left toolbar's width is the panel width minus the right toolbar, 565 - 30 = 535
			// here. Its height is left unchanged.
			this.topLeftToolBar.SetBounds(0,
				0,
				this.toolbarPanel.ClientRectangle.Width - this.topRightToolbar.Width,
				-1,
				BoundsSpecified.X | BoundsSpecified.Y |BoundsSpecified.Width );
			// The 2-pixel line spans the full panel and overlaps the last two rows of the left
			// toolbar.
			this.lineLabel.SetBounds(0,
				this.topLeftToolBar.Bounds.Bottom - 2,
				this.toolbarPanel.ClientRectangle.Width,
				2,
				BoundsSpecified.All);
			// Keeps the line drawn above the toolbar it overlaps.
			lineLabel.BringToFront();
		}
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolbarPanel = new System.Windows.Forms.Panel();
            this.topRightToolbar = new System.Windows.Forms.ToolBar();
            this.lineLabel = new System.Windows.Forms.Label();
            this.topLeftToolBar = new System.Windows.Forms.ToolBar();
            this.toolbarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolbarPanel
            // 
            this.toolbarPanel.Controls.Add(this.topRightToolbar);
            this.toolbarPanel.Controls.Add(this.lineLabel);
            this.toolbarPanel.Controls.Add(this.topLeftToolBar);
            this.toolbarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarPanel.Location = new System.Drawing.Point(0, 0);
            this.toolbarPanel.Name = "toolbarPanel";
            this.toolbarPanel.Size = new System.Drawing.Size(565, 32);
            this.toolbarPanel.TabIndex = 5;
            // 
            // topRightToolbar
            // 
            this.topRightToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.topRightToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.topRightToolbar.ButtonSize = new System.Drawing.Size(24, 24);
            this.topRightToolbar.Dock = System.Windows.Forms.DockStyle.None;
            this.topRightToolbar.DropDownArrows = true;
            this.topRightToolbar.Location = new System.Drawing.Point(533, 0);
            this.topRightToolbar.Name = "topRightToolbar";
            this.topRightToolbar.ShowToolTips = true;
            this.topRightToolbar.Size = new System.Drawing.Size(30, 30);
            this.topRightToolbar.TabIndex = 8;
            // 
            // lineLabel
            // 
            this.lineLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lineLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lineLabel.Location = new System.Drawing.Point(262, 22);
            this.lineLabel.Name = "lineLabel";
            this.lineLabel.Size = new System.Drawing.Size(33, 3);
            this.lineLabel.TabIndex = 0;
            // 
            // topLeftToolBar
            // 
            this.topLeftToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.topLeftToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.topLeftToolBar.ButtonSize = new System.Drawing.Size(24, 24);
            this.topLeftToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.topLeftToolBar.DropDownArrows = true;
            this.topLeftToolBar.Location = new System.Drawing.Point(3, 0);
            this.topLeftToolBar.Name = "topLeftToolBar";
            this.topLeftToolBar.ShowToolTips = true;
            this.topLeftToolBar.Size = new System.Drawing.Size(540, 30);
            this.topLeftToolBar.TabIndex = 5;
            // 
            // BaseToolbaredForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(565, 238);
            this.Controls.Add(this.toolbarPanel);
            this.Name = "BaseToolbaredForm";
            this.Resize += new System.EventHandler(this.BaseToolbaredForm_Resize);
            this.LoadedInHostApplication += new System.EventHandler(this.BaseToolbaredForm_AfterShowInDex);
            this.Load += new System.EventHandler(this.BaseToolbaredForm_Load);
            this.toolbarPanel.ResumeLayout(false);
            this.toolbarPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
