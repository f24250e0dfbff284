// Stand-in of DevExpress WinForms (DevExpress.XtraBars): each bar of a bar manager is a ToolStrip,
// made when the manager's initialization ends, in the manager's dock control of the bar's side
// (or on its form). Buttons are ToolStripButtons, a sub item a drop-down button, an edit item a label.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }

    public enum BarLinkUserDefines { None, Caption, Glyph, PaintStyle, Width }

    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public abstract class BarItem : Component
    {
        private bool _enabled = true;
        internal readonly List<ToolStripItem> ToolItems = new List<ToolStripItem>();

        public string Caption { get; set; } = "";
        public string Description { get; set; }
        public string Hint { get; set; }
        public int Id { get; set; }
        public int ImageIndex { get; set; } = -1;
        public string Name { get; set; }
        public event ItemClickEventHandler ItemClick;

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                foreach (ToolStripItem item in ToolItems) item.Enabled = value;
            }
        }

        /// <summary>Makes the item's tool strip item: on the bar itself, or as an entry of a drop-down.</summary>
        internal virtual ToolStripItem CreateToolItem(bool inDropDown)
        {
            ToolStripItem item = inDropDown ? (ToolStripItem)new ToolStripMenuItem(Caption) : new ToolStripButton(Caption);
            Prepare(item);
            item.Click += delegate { if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this)); };
            return item;
        }

        internal void Prepare(ToolStripItem item)
        {
            item.ToolTipText = Hint;
            if (ImageIndex >= 0) item.ImageIndex = ImageIndex;
            item.Enabled = _enabled;
            ToolItems.Add(item);
        }
    }

    public class BarButtonItem : BarItem { }

    public class BarSubItem : BarItem
    {
        private readonly List<BarItem> _items = new List<BarItem>();

        public void AddItem(BarItem item)
        {
            _items.Add(item);
        }

        internal override ToolStripItem CreateToolItem(bool inDropDown)
        {
            ToolStripDropDownItem item = inDropDown ? (ToolStripDropDownItem)new ToolStripMenuItem(Caption) : new ToolStripDropDownButton(Caption);
            Prepare(item);
            foreach (BarItem subItem in _items) item.DropDownItems.Add(subItem.CreateToolItem(true));
            return item;
        }
    }

    public class BarEditItem : BarItem
    {
        public bool AutoFillWidth { get; set; }
        public bool CanOpenEdit { get; set; }
        public RepositoryItem Edit { get; set; }
        public object EditValue { get; set; }

        internal override ToolStripItem CreateToolItem(bool inDropDown)
        {
            // The label shows EditValue as text only once, when EndInit creates it. DevExpress
            // hosts an editor built from the Edit repository item and shows later EditValue
            // changes, which this stub ignores.
            ToolStripLabel item = new ToolStripLabel(EditValue == null ? "" : EditValue.ToString());
            Prepare(item);
            return item;
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item, false)
        {
            PaintStyle = paintStyle;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get; }
        public BarItemPaintStyle PaintStyle { get; }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class Bar
    {
        public string BarName { get; set; }
        public string Text { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarOptions OptionsBar { get; } = new BarOptions();
    }

    public class BarDockControl : Control { }

    public class BarControllerPropertiesBar
    {
        public bool AllowLinkLighting { get; set; }
    }

    public class BarControllerAppearances
    {
        public AppearanceObject Bar { get; } = new AppearanceObject();
    }

    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController() { }
        public BarAndDockingController(IContainer container) { container.Add(this); }

        public BarControllerPropertiesBar PropertiesBar { get; } = new BarControllerPropertiesBar();
        public BarControllerAppearances AppearancesBar { get; } = new BarControllerAppearances();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarManager : Component, ISupportInitialize
    {
        private BarAndDockingController _defaultController;

        public BarManager() { }
        public BarManager(IContainer container) { container.Add(this); }

        public bool AllowCustomization { get; set; }
        public bool AllowMoveBarOnToolbar { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public bool AllowShowToolbarsPopup { get; set; }
        public bool CloseButtonAffectAllTabs { get; set; }
        public bool ShowFullMenus { get; set; }
        public int MaxItemId { get; set; }
        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public BarAndDockingController Controller { get; set; }
        public Control Form { get; set; }
        public ImageList Images { get; set; }

        public BarAndDockingController GetController()
        {
            if (Controller != null) return Controller;
            if (_defaultController == null) _defaultController = new BarAndDockingController();
            return _defaultController;
        }

        public void BeginInit() { }

        /// <summary>Makes each bar's ToolStrip.</summary>
        public void EndInit()
        {
            foreach (Bar bar in Bars)
            {
                ToolStrip strip = new ToolStrip();
                // The grip is always hidden, whatever OptionsBar.DrawDragBorder says. In
                // DevExpress, that option decides whether the bar shows its drag border.
                strip.GripStyle = ToolStripGripStyle.Hidden;
                strip.ImageList = Images;
                strip.Text = bar.Text;
                foreach (LinkPersistInfo link in bar.LinksPersistInfo)
                {
                    if (link.BeginGroup) strip.Items.Add(new ToolStripSeparator());
                    // Each link's PaintStyle is kept but never applied, so the tool item keeps
                    // ToolStrip's default caption-and-image display. In DevExpress, PaintStyle
                    // chooses between caption and glyph.
                    strip.Items.Add(link.Item.CreateToolItem(false));
                }
                // Bars docked None or Standalone go to the top side here. DevExpress floats a None
                // bar and places a Standalone bar in a standalone dock control.
                DockStyle side = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom
                    : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left
                    : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
                BarDockControl dockControl = DockControls.FirstOrDefault(d => d.Dock == side);
                strip.Dock = side;
                if (dockControl != null)
                {
                    dockControl.Controls.Add(strip);
                    if (side == DockStyle.Top || side == DockStyle.Bottom) dockControl.Height = strip.Height;
                    else dockControl.Width = strip.Width;
                }
                else if (Form != null)
                {
                    Form.Controls.Add(strip);
                }
            }
        }
    }
}
