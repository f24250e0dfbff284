/*
 * Owns the toolbar and button image lists for the add-in inside one hidden form, which the static
 * constructor creates once. The static properties return that form's lists, so every caller shares
 * the same ImageList objects. CreateToolBarButton makes a standard button with a tooltip and an
 * image index into the toolbar list and adds it to the given toolbar. The form exists only to host
 * the designer-loaded images and is never shown by this code.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LannoTro.AA
{
	public class SharedFormResources : Form
	{
		/// <summary>
		/// The single instance behind the static properties.
		/// </summary>
		private static SharedFormResources _resources;

		protected ImageList toolbarImageList;
		private ImageList buttonImageList;
		private System.ComponentModel.IContainer components;
		
		public SharedFormResources()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Designer code: both lists load their images from the form's resource stream, and silver
		/// pixels are drawn transparent.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharedFormResources));
			this.toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.buttonImageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// toolbarImageList
			// 
			this.toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImageList.ImageStream")));
			this.toolbarImageList.TransparentColor = System.Drawing.Color.Silver;
			this.toolbarImageList.Images.SetKeyName(0, "");
			this.toolbarImageList.Images.SetKeyName(1, "");
			this.toolbarImageList.Images.SetKeyName(2, "");
			this.toolbarImageList.Images.SetKeyName(3, "");
			this.toolbarImageList.Images.SetKeyName(4, "");
			this.toolbarImageList.Images.SetKeyName(5, "");
			this.toolbarImageList.Images.SetKeyName(6, "");
			this.toolbarImageList.Images.SetKeyName(7, "");
			this.toolbarImageList.Images.SetKeyName(8, "");
			this.toolbarImageList.Images.SetKeyName(9, "");
			this.toolbarImageList.Images.SetKeyName(10, "");
			this.toolbarImageList.Images.SetKeyName(11, "");
			this.toolbarImageList.Images.SetKeyName(12, "");
			this.toolbarImageList.Images.SetKeyName(13, "");
			this.toolbarImageList.Images.SetKeyName(14, "");
			this.toolbarImageList.Images.SetKeyName(15, "");
			this.toolbarImageList.Images.SetKeyName(16, "");
			this.toolbarImageList.Images.SetKeyName(17, "");
			this.toolbarImageList.Images.SetKeyName(18, "Favorite.png");
			// 
			// buttonImageList
			// 
			this.buttonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("buttonImageList.ImageStream")));
			this.buttonImageList.TransparentColor = System.Drawing.Color.Silver;
			this.buttonImageList.Images.SetKeyName(0, "");
			this.buttonImageList.Images.SetKeyName(1, "");
			//
			// SharedFormResources
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(283, 159);
			this.Name = "SharedFormResources";
			this.ResumeLayout(false);
		}
        
		/// <summary>
		/// Runs before any static member is used, so the static properties always have an instance
		/// to read.
		/// </summary>
		static SharedFormResources()
		{
			_resources = new SharedFormResources();
		}
        
		public static ImageList ToolbarImageList
		{
			get { return _resources.toolbarImageList; }
		}
        
		public static ImageList ButtonImageList
		{
			get { return _resources.buttonImageList; }
		}

		/// <summary>
		/// Image indexes come from StandardToolbarImageIndex and must match positions in the
		/// toolbar image list; a ToolBarButton shows an image only from its toolbar's ImageList. A
		/// type not listed in the switch still gets a plain button, which is added and returned.
		/// </summary>
		public static ToolBarButton CreateToolBarButton(ToolBar toolBar, StandardToolbarButton buttonType)
		{
			ToolBarButton button = new ToolBarButton();
            switch (buttonType)
            {
                case StandardToolbarButton.Separator:
                    button.Style = ToolBarButtonStyle.Separator;
                    break;
                case StandardToolbarButton.Ok:
                    button.ToolTipText = "OK";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Ok;
                    break;
                case StandardToolbarButton.Clear:
                    button.ToolTipText = "Clear";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Clear;
                    break;
                case StandardToolbarButton.Print:
                    button.ToolTipText = "Print (Ctrl+P)";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Printer;
                    break;
                case StandardToolbarButton.PrintPreview:
                    button.ToolTipText = "Print Preview";
                    button.ImageIndex = (int)StandardToolbarImageIndex.PrintPreview;
                    break;
                case StandardToolbarButton.Save:
                    button.ToolTipText = "Save";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Save;
                    break;
                case StandardToolbarButton.Export:
                    button.ToolTipText = "Export";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Export;
                    // Export is a drop-down button, so the caller can attach a menu to it.
                    button.Style = ToolBarButtonStyle.DropDownButton;
                    break;
                case StandardToolbarButton.Redisplay:
                    button.ToolTipText = "Redisplay";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Redisplay;
                    break;
                case StandardToolbarButton.Refresh:
                    button.ToolTipText = "Refresh (F5)";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Refresh;
                    break;
                case StandardToolbarButton.Help:
                    button.ToolTipText = "Help About This Product (F1)";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Help;
                    break;
                case StandardToolbarButton.Favorites:
                    button.ToolTipText = "Favorites";
                    button.ImageIndex = (int)StandardToolbarImageIndex.Favorites;
                    break;
            }
			// The button is added before it is returned, so callers must not add it again.
			toolBar.Buttons.Add(button);
			return button;
		}

		/// <summary>
		/// Disposing the container also disposes both image lists, since both were created with it
		/// as their container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
