/*
 * Shows SmartList data in a DevExpress grid laid over the host's native list view and keeps the
 * two in step. Once the host loads the control, it subscribes to the SmartList integrator's events
 * and subclasses the list view window so the grid takes its bounds, hides it on paint and takes
 * its focus; it then ends initialization and loads the grid. A data cycle runs ProcessingStarted,
 * which sets the working flag, then ListViewCleared, which empties the grid, then
 * ProcessingCompleted, where RefreshGrid binds the new DataTable, formats columns and reapplies
 * the saved layout. The layout is captured as XML, column order and widths are written back to the
 * favorites table through generated DexScript code, and the XML is stored in or removed from host
 * database storage under an MD5-derived id when the favorites window closes. Toolbar and menu
 * handlers add snapshot, Excel and XML export, printing, selection-aware custom summaries and
 * navigation back into SmartList.
 */
namespace LannoTro.AdvancedSmartList
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;
	using System.Security.Cryptography;
	using Tamersoft.DexToNET;
	using DevExpress.Data;
	using DevExpress.XtraBars;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Localization;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.Utils;
	using DevExpress.Utils.Menu;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using DevExpress.XtraEditors;
    using LannoTro.Windows.Forms;

	/// <summary>
	/// This is the class that displays Advanced SmartList.
	/// </summary>
	internal sealed class EmbeddedSmartListGridControl : DexEmbeddedControl
	{
		/// <summary>
		/// Fills the control and uses detailView as its main view. Whenever DataSource is set it
		/// holds a DataTable, and ClearGrid, the summary code and the XML export all cast it back
		/// to DataTable.
		/// </summary>
		private DevExpress.XtraGrid.GridControl detailGridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView detailView;
		/// <summary>
		/// Printing system whose single link, gridPrintLink, prints detailGridControl.
		/// </summary>
		private DevExpress.XtraPrinting.PrintingSystem printingSystem;
		private DevExpress.XtraPrinting.PrintableComponentLink gridPrintLink;
		/// <summary>
		/// Hosts the one top toolbar; customization, moving and the toolbars popup are all switched
		/// off in InitializeComponent, so users cannot rearrange the buttons.
		/// </summary>
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarAndDockingController barController;
		private DevExpress.XtraBars.Bar toolbar;
		/// <summary>
		/// Drop-down on the toolbar holding the two Excel export buttons, with and without currency
		/// symbols.
		/// </summary>
		private DevExpress.XtraBars.BarSubItem excelExportList;
		private DevExpress.XtraBars.BarButtonItem excelExportButton;
		private DevExpress.XtraBars.BarButtonItem xmlExportButton;
		private DevExpress.XtraBars.BarButtonItem printPreviewButton;
		private DevExpress.XtraBars.BarButtonItem helpButton;
		private DevExpress.XtraBars.BarButtonItem printButton;
		private System.Windows.Forms.ImageList toolbarImageList;
		/// <summary>
		/// Asks the user to confirm, then turns the whole add-in off through PromptToDisableASL.
		/// </summary>
		private DevExpress.XtraBars.BarButtonItem disableASLButton;
		private DevExpress.XtraBars.BarButtonItem snapshotButton;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit toolbarTitleTextEdit;
		private DevExpress.XtraBars.BarEditItem toolbarTitle;
		/// <summary>
		/// Designer container that owns the printing system, bar manager, bar controller and image
		/// list; Dispose releases it only when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Source of the data and of every SmartList event this control handles. It is assigned in
		/// the LoadedInHostApplication handler, and most members dereference it without a null
		/// check, so they rely on that handler having run.
		/// </summary>
		private SmartListIntegrator _smartList              = null;
		/// <summary>
		/// Native handle of the host's list view; IntPtr.Zero means no list view was reported, and
		/// then no subclasser is created.
		/// </summary>
		private IntPtr _listViewHandle                      = IntPtr.Zero;
		/// <summary>
		/// Intercepts the list view's window messages and routes them to _listSubclasser_Message;
		/// it is disposed first in Dispose.
		/// </summary>
		private NativeWindowSubclasser _listSubclasser      = null;
		/// <summary>
		/// Created in the constructor with the current session and used for print and print
		/// preview; Dispose releases it.
		/// </summary>
		private XtraHelper _xtraHelper                      = null;
		/// <summary>
		/// Captured from the session on each RefreshGrid.
		/// </summary>
		private Currency _functionalCurrency                = null;
		/// <summary>
		/// Nesting depth of RefreshGrid. Only when it returns to zero are the working flag, the
		/// cursor and the group panel text reset; it is clamped so it cannot go below zero.
		/// </summary>
		private int _updateCount                            = 0;
		/// <summary>
		/// True from construction until LoadedInHostApplication has subscribed to events and sized
		/// the grid; while it is true, most handlers and ClearGrid/RefreshGrid return at once.
		/// </summary>
		private bool _initializing                          = true;
		/// <summary>
		/// Set by ProcessingStarted and cleared in RefreshGrid's finally block once _updateCount
		/// reaches zero; while it is set, DataAvailable is false and layout write-back and the
		/// disable button do nothing.
		/// </summary>
		private bool _working                               = false;
		/// <summary>
		/// Set once the user confirms disabling; from then on, the Closing property makes every
		/// guarded handler return at once.
		/// </summary>
		private bool _closing                               = false;
		/// <summary>
		/// Group panel text as it was when the control loaded; RefreshGrid restores it after an
		/// update when the grid has more than the hidden index column.
		/// </summary>
		private string _groupPanelText                      = null;
		/// <summary>
		/// Cache from field name to FormattingOptions, filled lazily by the summary calculation;
		/// RefreshGrid replaces it with an empty table because a new data set may format its
		/// columns differently.
		/// </summary>
		private Hashtable _columnFormats                    = null;
		/// <summary>
		/// Shown for the row menu in place of the grid's own; it holds Copy and Refresh.
		/// </summary>
		internal System.Windows.Forms.ContextMenu ContextMenu1;
        internal System.Windows.Forms.MenuItem Copy;
        internal System.Windows.Forms.MenuItem Refresh;

		/// <summary>
		/// InitializeComponent must run first because it creates the grid and the toolbar;
		/// _smartList stays null until the control is loaded in the host.
		/// </summary>
		public EmbeddedSmartListGridControl()
		{
			this.InitializeComponent();
			this._xtraHelper = new XtraHelper(ThisApplication.Session);
		}

		/// <summary>
		/// Builds the read-only grid with cell multi-select and footers, the toolbar with its image
		/// indexes, and the row context menu. It also wires every grid, button and menu handler,
		/// plus LoadedInHostApplication, which starts the control's real work.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmbeddedSmartListGridControl));
			this.detailGridControl = new DevExpress.XtraGrid.GridControl();
			this.detailView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.printingSystem = new DevExpress.XtraPrinting.PrintingSystem(this.components);
			this.gridPrintLink = new DevExpress.XtraPrinting.PrintableComponentLink(this.components);
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.toolbar = new DevExpress.XtraBars.Bar();
			this.snapshotButton = new DevExpress.XtraBars.BarButtonItem();
			this.excelExportButton = new DevExpress.XtraBars.BarButtonItem();
			this.excelExportButtonNoCurr = new DevExpress.XtraBars.BarButtonItem();
			this.excelExportList = new DevExpress.XtraBars.BarSubItem();
			this.xmlExportButton = new DevExpress.XtraBars.BarButtonItem();
			this.toolbarTitle = new DevExpress.XtraBars.BarEditItem();
			this.toolbarTitleTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.helpButton = new DevExpress.XtraBars.BarButtonItem();
			this.printPreviewButton = new DevExpress.XtraBars.BarButtonItem();
			this.printButton = new DevExpress.XtraBars.BarButtonItem();
			this.disableASLButton = new DevExpress.XtraBars.BarButtonItem();
			this.barController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.ContextMenu1 = new System.Windows.Forms.ContextMenu();
			this.Copy = new System.Windows.Forms.MenuItem();
			this.Refresh = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.detailView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.printingSystem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridPrintLink.ImageCollection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.toolbarTitleTextEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barController)).BeginInit();
			this.SuspendLayout();
			// 
			// detailGridControl
			// 
			this.detailGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailGridControl.Location = new System.Drawing.Point(0, 0);
			this.detailGridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.detailGridControl.MainView = this.detailView;
			this.detailGridControl.Name = "detailGridControl";
			this.detailGridControl.Size = new System.Drawing.Size(513, 406);
			this.detailGridControl.TabIndex = 7;
			this.detailGridControl.TabStop = false;
			this.detailGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
				this.detailView});
			this.detailGridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.detailGridControl_KeyDown);
			this.detailGridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.detailGridControl_MouseDown);
			// 
			// detailView
			// 
			this.detailView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.detailView.GridControl = this.detailGridControl;
			this.detailView.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.VisibleAlways;
			this.detailView.Name = "detailView";
			this.detailView.OptionsBehavior.AllowIncrementalSearch = true;
			this.detailView.OptionsBehavior.Editable = false;
			this.detailView.OptionsFilter.UseNewCustomFilterDialog = true;
			this.detailView.OptionsPrint.ExpandAllGroups = false;
			this.detailView.OptionsPrint.PrintDetails = true;
			this.detailView.OptionsPrint.PrintFilterInfo = true;
			this.detailView.OptionsPrint.PrintHorzLines = false;
			this.detailView.OptionsPrint.PrintVertLines = false;
			this.detailView.OptionsPrint.UsePrintStyles = true;
			this.detailView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.detailView.OptionsSelection.EnableAppearanceHideSelection = false;
			this.detailView.OptionsSelection.MultiSelect = true;
			this.detailView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
			this.detailView.OptionsView.ColumnAutoWidth = false;
			this.detailView.OptionsView.EnableAppearanceEvenRow = true;
			this.detailView.OptionsView.ShowFooter = true;
			this.detailView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.detailView_CustomDrawCell);
			this.detailView.GridMenuItemClick += new DevExpress.XtraGrid.Views.Grid.GridMenuItemClickEventHandler(this.detailView_GridMenuItemClick);
			this.detailView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.detailView_ShowGridMenu);
			this.detailView.CustomSummaryCalculate += new DevExpress.Data.CustomSummaryEventHandler(this.detailView_CustomSummaryCalculate);
			this.detailView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.detailView_SelectionChanged);
			this.detailView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.detailView_KeyDown);
			this.detailView.Click += new System.EventHandler(this.detailView_Click);
			this.detailView.DoubleClick += new System.EventHandler(this.detailView_DoubleClick);
			// 
			// printingSystem
			// 
			this.printingSystem.Links.AddRange(new object[] {
				this.gridPrintLink});
			// 
			// gridPrintLink
			// 
			this.gridPrintLink.Component = this.detailGridControl;
			this.gridPrintLink.ImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("gridPrintLink.ImageCollection.ImageStream")));
			this.gridPrintLink.PrintingSystem = this.printingSystem;
			this.gridPrintLink.PrintingSystemBase = this.printingSystem;
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowMoveBarOnToolbar = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				this.toolbar});
			this.barManager.CloseButtonAffectAllTabs = false;
			this.barManager.Controller = this.barController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Images = this.toolbarImageList;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.excelExportList,
				this.xmlExportButton,
				this.printPreviewButton,
				this.helpButton,
				this.printButton,
				this.disableASLButton,
				this.snapshotButton,
				this.toolbarTitle});
			this.barManager.MaxItemId = 8;
			this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
				this.toolbarTitleTextEdit});
			this.barManager.ShowFullMenus = true;
			// 
			// toolbar
			// 
			this.toolbar.BarName = "Toolbar";
			this.toolbar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.toolbar.DockCol = 0;
			this.toolbar.DockRow = 0;
			this.toolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.snapshotButton, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
				new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.excelExportList, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
				new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.xmlExportButton, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
				new DevExpress.XtraBars.LinkPersistInfo(this.toolbarTitle),
				new DevExpress.XtraBars.LinkPersistInfo(this.helpButton),
				new DevExpress.XtraBars.LinkPersistInfo(this.printPreviewButton, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.printButton),
				new DevExpress.XtraBars.LinkPersistInfo(this.disableASLButton, true)});
			this.toolbar.OptionsBar.AllowQuickCustomization = false;
			this.toolbar.OptionsBar.DisableClose = true;
			this.toolbar.OptionsBar.DisableCustomization = true;
			this.toolbar.OptionsBar.DrawDragBorder = false;
			this.toolbar.OptionsBar.UseWholeRow = true;
			this.toolbar.Text = "Custom 1";
			// 
			// snapshotButton
			// 
			this.snapshotButton.Caption = "Snapshot";
			this.snapshotButton.Description = "Take a snapshot of the data";
			this.snapshotButton.Hint = "Take Advanced SmartList Snapshot";
			this.snapshotButton.Id = 6;
			this.snapshotButton.ImageIndex = 4;
			this.snapshotButton.Name = "snapshotButton";
			this.snapshotButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.snapshotButton_ItemClick);
			// 
			// excelExportButton
			// 
			this.excelExportButton.Caption = "Export with currency symbol";
			this.excelExportButton.Description = "Advanced SmartList Excel Export";
			this.excelExportButton.Hint = "Advanced SmartList Excel Export";
			this.excelExportButton.Id = 2;
			this.excelExportButton.Name = "excelExportButton";
			this.excelExportButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.excelExportButton_ItemClick);
			// 
			// excelExportButtonNoCurr
			// 
			this.excelExportButtonNoCurr.Caption = "Export without currency symbol";
			this.excelExportButtonNoCurr.Description = "Advanced SmartList Excel Export";
			this.excelExportButtonNoCurr.Hint = "Advanced SmartList Excel Export";
			this.excelExportButtonNoCurr.Id = 9;
			this.excelExportButtonNoCurr.Name = "excelExportButton";
			this.excelExportButtonNoCurr.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.excelExportButtonNoCurr_ItemClick);
			// 
			// excelExportList
			// 
			this.excelExportList.Caption = "Excel";
			this.excelExportList.Description = "Advanced SmartList Excel Export";
			this.excelExportList.Hint = "Advanced SmartList Excel Export";
			this.excelExportList.Id = 8;
			this.excelExportList.ImageIndex = 2;
			this.excelExportList.Name = "excelExportButton";
			this.excelExportList.AddItem(this.excelExportButton);
			this.excelExportList.AddItem(this.excelExportButtonNoCurr);
			// 
			// xmlExportButton
			// 
			this.xmlExportButton.Caption = "XML";
			this.xmlExportButton.Description = "Advanced SmartList XML Export";
			this.xmlExportButton.Hint = "Advanced SmartList XML Export";
			this.xmlExportButton.Id = 7;
			this.xmlExportButton.ImageIndex = 6;
			this.xmlExportButton.Name = "xmlExportButton";
			this.xmlExportButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.xmlExportButton_ItemClick);
			// 
			// toolbarTitle
			// 
			this.toolbarTitle.AutoFillWidth = true;
			this.toolbarTitle.CanOpenEdit = false;
			this.toolbarTitle.Caption = "barEditItem1";
			this.toolbarTitle.Edit = this.toolbarTitleTextEdit;
			this.toolbarTitle.EditValue = "Advanced SmartList";
			this.toolbarTitle.Id = 14;
			this.toolbarTitle.Name = "toolbarTitle";
			// 
			// toolbarTitleTextEdit
			// 
			this.toolbarTitleTextEdit.Appearance.Options.UseBackColor = true;
			this.toolbarTitleTextEdit.Appearance.Options.UseTextOptions = true;
			this.toolbarTitleTextEdit.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.toolbarTitleTextEdit.AutoHeight = false;
			this.toolbarTitleTextEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.toolbarTitleTextEdit.Name = "toolbarTitleTextEdit";
			this.toolbarTitleTextEdit.ReadOnly = true;
			// 
			// helpButton
			// 
			this.helpButton.Caption = "Help";
			this.helpButton.Description = "Advanced SmartList Help";
			this.helpButton.Hint = "Advanced SmartList Help";
			this.helpButton.Id = 6;
			this.helpButton.ImageIndex = 5;
			this.helpButton.Name = "helpButton";
			this.helpButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.helpButton_ItemClick);
			// 
			// printPreviewButton
			// 
			this.printPreviewButton.Caption = "Print Preview";
			this.printPreviewButton.Description = "Advanced SmartList Print Preview";
			this.printPreviewButton.Hint = "Advanced SmartList Print Preview";
			this.printPreviewButton.Id = 3;
			this.printPreviewButton.ImageIndex = 0;
			this.printPreviewButton.Name = "printPreviewButton";
			this.printPreviewButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.printPreviewButton_ItemClick);
			// 
			// printButton
			// 
			this.printButton.Caption = "Print";
			this.printButton.Description = "Advanced SmartList Print";
			this.printButton.Hint = "Advanced SmartList Print";
			this.printButton.Id = 4;
			this.printButton.ImageIndex = 1;
			this.printButton.Name = "printButton";
			this.printButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.printButton_ItemClick);
			// 
			// disableASLButton
			// 
			this.disableASLButton.Caption = "Disable";
			this.disableASLButton.Description = "Disable Advanced SmartList";
			this.disableASLButton.Hint = "Disable Advanced SmartList";
			this.disableASLButton.Id = 5;
			this.disableASLButton.ImageIndex = 3;
			this.disableASLButton.Name = "disableASLButton";
			this.disableASLButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.disableASLButton_ItemClick);
			// 
			// barController
			// 
			this.barController.PropertiesBar.AllowLinkLighting = false;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Size = new System.Drawing.Size(513, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 406);
			this.barDockControlBottom.Size = new System.Drawing.Size(513, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 406);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(513, 0);
			this.barDockControlRight.Size = new System.Drawing.Size(0, 406);
			// 
			// toolbarImageList
			// 
			this.toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImageList.ImageStream")));
			this.toolbarImageList.TransparentColor = System.Drawing.Color.Silver;
			this.toolbarImageList.Images.SetKeyName(0, "PrintPreview");
			this.toolbarImageList.Images.SetKeyName(1, "Print");
			this.toolbarImageList.Images.SetKeyName(2, "Excel");
			this.toolbarImageList.Images.SetKeyName(3, "Close");
			this.toolbarImageList.Images.SetKeyName(4, "Snapshot");
			this.toolbarImageList.Images.SetKeyName(5, "Help");
			this.toolbarImageList.Images.SetKeyName(6, "XML");
			// 
			// ContextMenu1
			// 
			this.ContextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.Copy,
				this.Refresh});
			// 
			// Copy
			// 
			this.Copy.Index = 0;
			this.Copy.Text = "Copy";
			this.Copy.Click += new System.EventHandler(this.Copy_Click);
			// 
			// Refresh
			// 
			this.Refresh.Index = 1;
			this.Refresh.Text = "Refresh";
			this.Refresh.Click += new System.EventHandler(this.Refresh_Click);
			// 
			// EmbeddedSmartListGridControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(513, 406);
			this.Controls.Add(this.detailGridControl);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.KeyPreview = true;
			this.Name = "EmbeddedSmartListGridControl";
			this.LoadedInHostApplication += new System.EventHandler(this.EmbeddedSmartListGridControl_LoadedInHostApplication);
			((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.detailView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.printingSystem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridPrintLink.ImageCollection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.toolbarTitleTextEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barController)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Gets the gridview which contains the imported data.
		/// </summary>
		internal GridControl Grid
		{
			get
			{
				return this.detailGridControl;
			}
		}

		/// <summary>
		/// Gets whether this control is still initializing the embedded view.
		/// The embedded view cannot be actively updated while Initializing is True.
		/// </summary>
		private bool Initializing
		{
			get
			{
				return this._initializing;
			}
		}

		/// <summary>
		/// Gets whether this control is still performing an important operation that shouldn't
		/// be interrupted.
		/// If Working is True, the embedded view shouldn't actively update its view or the
		/// ASL data.
		/// </summary>
		internal bool Working
		{
			get
			{
				return this._working;
			}
		}

		/// <summary>
		/// Gets whether this control is in the process of closing any frame or tab that it
		/// happens to be embedded within.
		/// </summary>
		private bool Closing
		{
			get
			{
				// Also true while the control is being disposed or already disposed, so late
				// events from SmartList or the list view are ignored.
				return this._closing || this.IsDisposed || this.Disposing;
			}
		}

		/// <summary>
		/// Gets whether or not Advanced SmartList has successfully imported data.
		/// </summary>
		internal bool DataAvailable
		{
			get
			{
				// All of snapshot, export, print and preview check this. It is false with no
				// current favorite, during a data cycle, or when the view shows no rows; for
				// example, a favorite with every row filtered out still reports no data.
				if(this._smartList.CurrentFavorite == null)
				{
					return false;
				}

				if(this.Working == true)
				{
					return false;
				}

				GridView view = this.detailGridControl.MainView as GridView;
				if(view.RowCount < 1)
				{
					return false;
				}

				return true;
			}
		}
		/// <summary>
		/// Delete all data and reset all properties of the control.
		/// </summary>
		private void ClearGrid()
		{
			// Skipped while initializing or closing, so the grid is only cleared once the control
			// is attached to SmartList.
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}

			// clear all of the data and settings that we have created
			GridView gridView = this.detailGridControl.MainView as GridView;
			gridView.GroupPanelText = "";
			// The table is detached from the grid before it is disposed, so the grid never stays
			// bound to a disposed DataTable.
			if(this.detailGridControl.DataSource != null)
			{
				DataTable data = (DataTable)this.detailGridControl.DataSource;
				this.detailGridControl.DataSource = null;
				data.Dispose();
				data = null;
			}
			// Filters, group summaries, grouping and sorting go before the columns themselves, so
			// the next PopulateColumns starts from an empty view.
			gridView.ClearColumnsFilter();

			gridView.GroupSummary.Clear();
			gridView.ClearGrouping();
			gridView.ClearSorting();
			gridView.Columns.Clear();
			
			this.detailGridControl.Refresh();
		}

		/// <summary>
		/// Update this control's view of data by retrieving a new set of data from Advanced SmartList.
		/// Before this method is called, the SmartList object must have been updated already with 
		/// the new data to be imported.
		/// </summary>
		public void RefreshGrid()
		{
			// Returns early while initializing or closing; during a SmartList search it only
			// resets the panel text and cursor and loads no data.
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}

			if(this._smartList.SmartListSearch == true)
			{
				(this.detailGridControl.MainView as GridView).GroupPanelText = ThisApplication.GetMessage(MessageId.DefaultGridText);
				this.detailGridControl.Cursor = Cursors.Arrow;
				return;
			}

			// Disable the 'Snapshot' and 'Xml export' buttons.
			// These operations shouldn't be allowed to execute until the entire pipeline is finished.
			// At the very end of this method, these two controls will be allowed to be used.
			this.snapshotButton.Enabled = false;
			// Snapshot and XML export stay disabled until the whole refresh, including
			// UpdateGridSettingsFromFavorite, has finished.
			this.xmlExportButton.Enabled = false;

			this.detailGridControl.Enabled = false;
			(this.detailGridControl.MainView as GridView).GroupPanelText = ThisApplication.GetMessage(MessageId.GroupPanelTextUpdating);

			GridView gridView = this.detailGridControl.MainView as GridView;

			// Increments the nesting counter alongside BeginUpdate; the finally block undoes both
			// whatever happens inside the try.
			this._updateCount++;
			this.detailGridControl.BeginUpdate();
			try
			{
				// Kept in _asiDataSet because UpdateFavoriteFromGridSettings later compares the
				// grid layout with its columns and primary sort.
				this._asiDataSet = this._smartList.GetData();
				if(this._asiDataSet == null)
				{
					return;
				}

				if(this._asiDataSet.Columns == null)
				{
					return;
				}

				// Rebuilt on every refresh to map field name to SmartListColumn; if two columns
				// shared a name, the later one would win.
				this._asiColumnsByName = new Hashtable();

				foreach(SmartListColumn gridColumn in this._asiDataSet.Columns)
				{
					this._asiColumnsByName[gridColumn.Name] = gridColumn;
				}

				DataTable table = this._asiDataSet.Data;
				if(table == null)
				{
					return;
				}

				// Every DateTime cell whose string form contains the text 1900 is replaced by
				// DBNull before binding, so it shows as empty. The test is on the formatted text,
				// not on the year value.
				foreach(DataRow row in table.Rows)
				{
					foreach(DataColumn column in table.Columns)
					{
						if(column.DataType == typeof(DateTime) && row[column].ToString().Contains("1900"))
						{
							row[column]= DBNull.Value;
						}
					}
				}

				this._functionalCurrency = ThisApplication.Session.FunctionalCurrency;
				
				this._columnFormats         = new Hashtable();
				// PopulateColumns creates one grid column per DataTable column in the same order,
				// so grid column i matches table column i; the caption loop and the export's
				// AbsoluteIndex lookups depend on that.
				this.detailGridControl.DataSource = table;
				gridView.PopulateColumns();

				// hide the first column since it is the internal row index
				gridView.Columns[0].VisibleIndex = -1;

				// set up all of the columns; the group sums of an earlier refresh are dropped first
				gridView.GroupSummary.Clear();
				// Starts at 1 to skip the index column. A decimal column is followed by its
				// formatted sibling, so the loop steps over it: for columns Row Index, Name,
				// Amount (decimal), Amount sibling, Date, it sets up Name and Amount, hides the
				// sibling at index 3, then handles Date.
				for(int i = 1; i < gridView.Columns.Count; i++)
				{
					gridView.Columns[i].Caption = table.Columns[i].Caption;
					
					// set up the group sums so that they are set but not visible
					gridView.GroupSummary.Add(SummaryItemType.None, gridView.Columns[i].FieldName, gridView.Columns[i]);

					// a currency column is followed by its formatted sibling
					if(gridView.Columns[i].ColumnType == typeof(decimal))
					{
						// The sibling gets no group summary and is hidden from the customization
						// form, so users cannot show it; it is read only by cell drawing,
						// summaries and export.
						DevExpress.XtraGrid.Columns.GridColumn column;
						++i;
						column = gridView.Columns[i];
						column.Caption = table.Columns[i].Caption;
						column.VisibleIndex = -1;
						column.OptionsColumn.ShowInCustomizationForm = false;
					}
					else
					{
						// Non-decimal columns are formatted by their SmartList data type: Date
						// uses the short date pattern "d" and Time the short time pattern "t";
						// other types, and columns SmartList does not describe, keep the default
						// display.
						SmartListColumn gridcol = (SmartListColumn)this._asiColumnsByName[gridView.Columns[i].FieldName];
						if(gridcol != null)
						{
							switch(gridcol.DataType)
							{
								case SmartListDatatype.Date:
									gridView.Columns[i].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
									gridView.Columns[i].DisplayFormat.FormatString = "d";
									break;
								case SmartListDatatype.Time:
									gridView.Columns[i].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
									gridView.Columns[i].DisplayFormat.FormatString = "t";
									break;
							}
						}
					}
				}
			}
			finally
			{
				// Runs even when GetData or a lookup returns early. Only the outermost refresh
				// clears the working flag and restores the cursor; a view with only the index
				// column gets an empty panel text.
				this.detailGridControl.EndUpdate();
				this._updateCount--;
				if(this._updateCount < 0)
				{
					this._updateCount = 0;
				}

				if(this._updateCount == 0)
				{
					this._working = false;
					this.detailGridControl.Cursor = Cursors.Default;
					if(gridView.Columns.Count > 1)
					{
						gridView.GroupPanelText = this._groupPanelText;
					}
					else
					{
						gridView.GroupPanelText = "";
					}
				}
			}
			// Must follow PopulateColumns because every column is found by name; it applies
			// widths, the default sort and the saved favorite XML.
			this.UpdateGridSettingsFromFavorite(this._asiDataSet);
			// Enable the 'Snapshot' and 'Xml export' buttons.
			this.detailGridControl.Enabled = true;
			this.snapshotButton.Enabled = true;
			this.xmlExportButton.Enabled = true;
            (this.detailGridControl.MainView as GridView).GroupPanelText = ThisApplication.GetMessage(MessageId.DefaultGridText);
		}

		/// <summary>
		/// If this control is focused on the embedded view and the user clicks on a row,
		/// then the corresponding row in the SmartList view is selected.
		/// </summary>
		/// <param name="rowHandle">The gridview's current row handle.</param>
		private void SelectRowInSmartList(int rowHandle)
		{
			// The hidden "Row Index" column links a grid row to its SmartList row and must hold an
			// int. GetDataRow returns null for group rows and invalid handles, and then nothing is
			// selected.
			GridView view = (GridView)this.detailGridControl.MainView;
			DataRow row = view.GetDataRow(rowHandle);
			if(row != null)
			{
				this._smartList.SelectRow((int)row["Row Index"]);
			}
		}

		/// <summary>
		/// Go to corresponding record.
		/// Called if the user double-clicks on a row in the imported data.
		/// </summary>
		private void ExecuteSmartListGoto()
		{
			// Triggers the change script of the explorer window's go-to field, which acts on the
			// SmartList row selected beforehand.
			this._smartList.ExplorerWindow.Fields["ASI_GoTo_List"].OnChange();
		}

		/// <summary>
		/// The gridview is compared to the current favorite and adjusted accordingly.
		/// Columns are added, removed, and reordered to match the current favorite.
		/// Primary and secondary sort columns are added but sorting of individual items is left intact.
		/// </summary>
		public void UpdateFavoriteFromGridSettings()
		{
			// Does nothing during initialization, a data cycle or closing, or when nothing is
			// bound. The grid layout is captured as XML first; then column order and widths are
			// written back to the favorites table in two script passes, and finally the SmartList
			// list view is re-sorted if the primary sort changed.
			SmartListColumn primarySortColumn = null;
			int primarySortColumnIndex = 0;
			SortOrder primarySortOrder = SortOrder.None;
			if(this.Initializing == true || this.Working == true || this.Closing == true)
			{
				return;
			}

			GridView gridView = this.detailGridControl.MainView as GridView;
			if(gridView.Columns.Count < 1 || this._asiDataSet == null)
			{
				return;
			}
			
			// Save the settings from the visual grid column customizing so they can be used again the
			// next time that the grid is populated.
			MemoryStream stream = new MemoryStream();
			// Writes UTF-16 XML into memory. Every column except Row Index records its visibility;
			// only visible or grouped columns record sort, filter, group index and footer summary.
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.Unicode);
			try
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("Favorite");
				writer.WriteStartElement("Columns");
				foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridView.Columns)
				{
                    if (column.FieldName != "Row Index")
					{
						writer.WriteStartElement("ColumnVisibility");
						writer.WriteAttributeString("FieldName", column.FieldName);
						writer.WriteAttributeString("Visible", column.Visible.ToString());
						writer.WriteEndElement();
					}

					if(column.GroupIndex > -1 || column.VisibleIndex > -1)
					{
						writer.WriteStartElement("Column");
						writer.WriteAttributeString("FieldName", column.FieldName);
						if(column.SortIndex > -1)
						{
							// The first column with SortIndex 0 becomes the primary sort. A column
							// grouped at level 0 (below) replaces it without the null check, so
							// grouping wins: with Date sorted and Customer grouped, Customer is
							// the primary sort.
							if(column.SortIndex == 0 && this._asiColumnsByName != null && primarySortColumn == null)
							{
								primarySortColumn = ((SmartListColumn)this._asiColumnsByName[column.FieldName]);
								if(column.SortOrder == ColumnSortOrder.Descending)
								{
									primarySortOrder = SortOrder.Descending;
								}
								else
								{
									primarySortOrder = SortOrder.Ascending;
								}
							}
							writer.WriteAttributeString("SortIndex", Convert.ToString(column.SortIndex));
							writer.WriteAttributeString("SortOrder", Convert.ToString((int)column.SortOrder));
						}
						if(column.FilterInfo != null && column.FilterInfo.FilterString != null && column.FilterInfo.FilterString.Length > 0)
						{
							writer.WriteAttributeString("Filter", column.FilterInfo.FilterString);
						}
						if(column.GroupIndex > -1)
						{
							if(column.GroupIndex == 0 && this._asiColumnsByName != null)
							{
								primarySortColumn = ((SmartListColumn)this._asiColumnsByName[column.FieldName]);
								if(column.SortOrder == ColumnSortOrder.Descending)
								{
									primarySortOrder = SortOrder.Descending;
								}
								else
								{
									primarySortOrder = SortOrder.Ascending;
								}
							}
							writer.WriteAttributeString("GroupIndex", Convert.ToString(column.GroupIndex));
						}
						if(column.SummaryItem != null && column.SummaryItem.SummaryType != SummaryItemType.None)
						{
							GridSummaryItem summary = column.SummaryItem;
							if(summary.SummaryType == SummaryItemType.Custom)
							{
								// A custom currency summary is saved as the standard type Misc
								// maps its tag to, and the restore maps it back with
								// XtraSummaryTypeToASLCustomTag; the two Misc conversions must
								// stay inverse of each other.
								writer.WriteAttributeString("SummaryType", Convert.ToString((int)Misc.ASLCustomTagToXtraSummaryType(summary.Tag)));
							}
							else
							{
								writer.WriteAttributeString("SummaryType", Convert.ToString((int)summary.SummaryType));
							}
							writer.WriteAttributeString("DisplayFormat", summary.DisplayFormat);
						}
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				
				if(primarySortColumn != null)
				{
					primarySortColumnIndex = primarySortColumn.DisplayIndex;
				}

				// Only group summaries the user actually chose are written, because RefreshGrid
				// adds a None entry for every column.
				writer.WriteStartElement("GroupSummaries");
				foreach(GridGroupSummaryItem groupSummary in gridView.GroupSummary)
				{
					if(groupSummary.SummaryType != SummaryItemType.None)
					{
						writer.WriteStartElement("GroupSummary");
						writer.WriteAttributeString("FieldName", groupSummary.FieldName);
						if(groupSummary.SummaryType == SummaryItemType.Custom)
						{
							writer.WriteAttributeString("SummaryType", Convert.ToString((int)Misc.ASLCustomTagToXtraSummaryType(groupSummary.Tag)));
						}
						else
						{
							writer.WriteAttributeString("SummaryType", Convert.ToString((int)groupSummary.SummaryType));
						}
						writer.WriteAttributeString("DisplayFormat", groupSummary.DisplayFormat);
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();

				writer.WriteStartElement("ColumnSummaries");
				foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridView.Columns)
				{
					if(column.GroupIndex > -1 || column.VisibleIndex > -1)
					{
						if(column.SummaryItem != null && column.SummaryItem.SummaryType != SummaryItemType.None)
						{
							writer.WriteStartElement("ColumnSummary");
							writer.WriteAttributeString("FieldName", column.FieldName);
							GridSummaryItem summary = column.SummaryItem;
							if(summary.SummaryType == SummaryItemType.Custom)
							{
								writer.WriteAttributeString("SummaryType", Convert.ToString((int)Misc.ASLCustomTagToXtraSummaryType(summary.Tag)));
							}
							else
							{
								writer.WriteAttributeString("SummaryType", Convert.ToString((int)summary.SummaryType));
							}
							writer.WriteAttributeString("DisplayFormat", summary.DisplayFormat);
							writer.WriteEndElement();
						}
					}
				}
				writer.WriteEndElement();

				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
				// The stream is rewound before loading; closing the writer in finally also closes
				// the memory stream.
				stream.Position = 0;
				this._currentFavoriteSettings = new XmlDocument();
				this._currentFavoriteSettings.Load(stream);
			}
			finally
			{
				writer.Close();
			}

			string[] actualColumnsByIndex;
			// Lays out the grid's column order in SmartList terms: grouped columns come first by
			// GroupIndex, then visible ungrouped columns by VisibleIndex shifted by the group
			// count. Customer grouped with Date and Amount visible gives Customer, Date, Amount,
			// and unused slots stay null.
			if(this._asiColumnsByName != null)
			{
				// rearrange all of the columns
				actualColumnsByIndex = new string[this._asiDataSet.Columns.Length];
				int groupedColumnCount = 0;
				foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridView.Columns)
				{
					if(column.GroupIndex > -1)
					{
						groupedColumnCount++;
						actualColumnsByIndex[column.GroupIndex] = column.FieldName;
					}
				}
				foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridView.Columns)
				{
					if(column.VisibleIndex > -1 && column.GroupIndex < 0)
					{
						actualColumnsByIndex[column.VisibleIndex + groupedColumnCount] = column.FieldName;
					}
				}
			}
			else
			{
				// Without a name map there is nothing to compare, so no changes are written below.
				actualColumnsByIndex = new string[0];
			}

			// Modify the display indexes of all of the columns that need it in order to reach
			// the desired display state.
			ArrayList logicalIndexes    = new ArrayList();
			ArrayList newDisplayIndexes = new ArrayList();
			ArrayList newDisplayWidths  = new ArrayList();
			// For each occupied slot whose SmartList position or width differs, it records the
			// physical index, the new one-based position (or the physical index when only the
			// width changed) and the new width (or -1 for unchanged). Column 5 moved to slot 0
			// with the same width gives 5, 1, -1.
			for(int index = 0;index < actualColumnsByIndex.Length;index++)
			{
				string columnName = actualColumnsByIndex[index];
				if(columnName != null)
				{
					SmartListColumn column   = (SmartListColumn)this._asiColumnsByName[columnName];
					DevExpress.XtraGrid.Columns.GridColumn guiColumn = gridView.Columns[columnName];
					if(column != null && guiColumn != null)
					{
						if(column.DisplayIndex != index || column.DisplayWidth != guiColumn.VisibleWidth)
						{
							logicalIndexes.Add(column.PhysicalIndex);
							if(column.DisplayIndex != index)
							{
								newDisplayIndexes.Add((short)(index + 1));
							}
							else
							{
								newDisplayIndexes.Add(column.PhysicalIndex);
							}
							if(column.DisplayWidth != guiColumn.VisibleWidth)
							{
								newDisplayWidths.Add((short)guiColumn.VisibleWidth);
							}
							else
							{
								newDisplayWidths.Add((short)(-1));
							}

							// Follows the primary sort column to its new slot so the re-sort below
							// uses the grid's position rather than the old one.
							if(primarySortColumn != null)
							{
								if(primarySortColumn.DisplayIndex == column.DisplayIndex)
								{
									primarySortColumnIndex = index;
								}
							}
						}
					}
				}
			}
			// Sends changes in batches of at most 100, with the local arrays sized to each batch;
			// 230 changes run as batches of 100, 100 and 30, in each of the two passes.
			using(DexScript script = this.HostApplication.CreateScript())
			{
				// the first pass changes the records directly; the second pass
				// resolves any duplicate sequence numbers left by the first one
				for(int tryNumber = 0;tryNumber <= 1;tryNumber++)
				{
					int currentIndex = 0;
					int remainingIndexes = logicalIndexes.Count;
					while(remainingIndexes > 0)
					{
						int currentCount = Math.Min(remainingIndexes, 100);
						remainingIndexes -= currentCount;

						// declare the locals
						script.Locals.Add("lIndex", DexPrimitiveDataType.Long);
						script.Locals.Add("lNewSeq", DexPrimitiveDataType.Long);
						script.Locals.Add("lOI", DexPrimitiveDataType.Long, currentCount);
						script.Locals.Add("lNI", DexPrimitiveDataType.Long, currentCount);
						script.Locals.Add("lNW", DexPrimitiveDataType.Long, currentCount);

						// assign the local values
						for(int index = 1;index <= currentCount;index++)
						{
							int actualIndex = index - 1 + currentIndex;
							script.Append("lOI[" + Convert.ToString(index) + "] = ");
							script.Append(logicalIndexes[actualIndex]);
							script.Append(";\r\n");
							script.Append("lNI[" + Convert.ToString(index) + "] = ");
							script.Append(newDisplayIndexes[actualIndex]);
							script.Append(";\r\n");
							script.Append("lNW[" + Convert.ToString(index) + "] = ");
							script.Append(newDisplayWidths[actualIndex]);
							script.Append(";\r\n");
						}

						// change the virtual table so that it points to the current favorite and current product
						script.Append("range clear table ASI_Explorer_Favorites_Columns;\r\nclear table ASI_Explorer_Favorites_Columns;\r\nASI_Favorite_Sequence of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Sequence of window ASI_Explorer of form ASI_Explorer - 1;\r\nASI_Favorite_Dict_ID of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Dict_ID of window ASI_Explorer of form ASI_Explorer;\r\nASI_Favorite_Type of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Type of window ASI_Explorer of form ASI_Explorer;\r\nASI_Favorite_Name of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Name of window ASI_Explorer of form ASI_Explorer;\r\n");
						// Pass 0 reads each record by its old sequence and, when it moves, saves
						// it under 32766 minus its new position (position 1 gives 32765), so no
						// target sequence is taken by a record still waiting to move; width
						// changes are saved in the same step.
						if(tryNumber == 0)
						{						
							script.Append("for lIndex = 1 to " + Convert.ToString(currentCount) + " do\r\nASI_Field_Sequence of table ASI_Explorer_Favorites_Columns = lOI[lIndex];\r\nchange table ASI_Explorer_Favorites_Columns by ASI_Explorer_Favorites_Columns_Key1;\r\nif lOI[lIndex] <> lNI[lIndex] then\r\nASI_Field_Sequence of table ASI_Explorer_Favorites_Columns = (32766 - lNI[lIndex]);\r\nend if;\r\nif lNW[lIndex] > -1 then\r\nASI_Display_Column_Width of table ASI_Explorer_Favorites_Columns = lNW[lIndex];\r\nend if;\r\nsave table ASI_Explorer_Favorites_Columns;\r\nend for;\r\n");
						}
						else
						{
							// Pass 1 finds each moved record by that intermediate value and saves
							// it under its new position. On a DUPLICATE error, it increments the
							// sequence and retries until the save succeeds.
							script.Append("for lIndex = 1 to " + Convert.ToString(currentCount) + " do\r\nif lOI[lIndex] <> lNI[lIndex] then\r\nlNewSeq = lNI[lIndex];\r\nASI_Field_Sequence of table ASI_Explorer_Favorites_Columns = (32766 - lNI[lIndex]);\r\nchange table ASI_Explorer_Favorites_Columns by ASI_Explorer_Favorites_Columns_Key1;\r\nASI_Field_Sequence of table ASI_Explorer_Favorites_Columns = lNewSeq;\r\nsave table ASI_Explorer_Favorites_Columns;\r\nwhile err() = DUPLICATE do\r\nincrement lNewSeq;\r\nASI_Field_Sequence of table ASI_Explorer_Favorites_Columns = (32766 - lNI[lIndex]);\r\nchange table ASI_Explorer_Favorites_Columns by ASI_Explorer_Favorites_Columns_Key1;\r\nASI_Field_Sequence of table ASI_Explorer_Favorites_Columns = lNewSeq;\r\nsave table ASI_Explorer_Favorites_Columns;\r\nend while;\r\nend if;\r\nend for;\r\n");
						}
	
						// Runs against the SmartList product; the locals and body are cleared
						// afterwards so the next batch declares fresh arrays of its own size.
						script.Execute(this._smartList.Product);
						script.Locals.Clear();
						script.ClearBody();

						currentIndex += currentCount;
					}
				}
			}

			// Now re-sort the list.
			if(this._asiDataSet != null && this._asiDataSet.PrimarySortColumn != null && primarySortColumn != null)
			{
				// Re-sorts only when SmartList had a primary sort, the grid has one, and the
				// column or direction differs; the list view call takes a one-based column, so
				// slot 2 is sent as 3.
				if(this._asiDataSet.PrimarySortColumn.DisplayIndex != primarySortColumnIndex || this._asiDataSet.PrimarySortOrder != primarySortOrder)
				{
					using(DexScript innerScript = this.HostApplication.CreateScript())
					{
						innerScript.Append("ListView_SetSortColumn(ASI_ExplorerListView of window ASI_Explorer of form ASI_Explorer, ");
						innerScript.Append(primarySortColumnIndex + 1);
						innerScript.Append(", ");
						if(primarySortOrder == SortOrder.Descending)
						{
							innerScript.Append("LV_SORT_DESCENDING");
						}
						else
						{
							innerScript.Append("LV_SORT_ASCENDING");
						}
						innerScript.Append(", false);\r\n");
						innerScript.Execute(this._smartList.Product);
					}
				}
			}
		}

		/// <summary>
		/// Updates the grid and its columns from the saved current favorite settings file 
		/// that we created in UpdateFavoriteFromGridSettings().
		/// </summary>
		private void UpdateGridSettingsFromFavorite(SmartListDataSet dataset)
		{
			// Column widths come from SmartList; a width of zero or less is best-fitted and
			// written back, so the next write-back sees no width change. The saved favorite XML,
			// when present, then sets visibility, grouping, sorting, filters and summaries.
			GridView view = this.detailGridControl.MainView as GridView;
			
			// Set column settings that we got from ASI.
			if(dataset != null && dataset.Columns != null)
			{
				view.BeginUpdate();
				try
				{
					foreach(SmartListColumn asiColumn in dataset.Columns)
					{
						DevExpress.XtraGrid.Columns.GridColumn gridColumn = view.Columns[asiColumn.Name];
						if(gridColumn != null)
						{
							if(asiColumn.DisplayWidth > 0)
							{
								gridColumn.Width = asiColumn.DisplayWidth;
							}
							else
							{
								gridColumn.BestFit();
								asiColumn.DisplayWidth = (short)gridColumn.VisibleWidth;
							}
						}
					}
				}
				finally
				{
					view.EndUpdate();
				}

				// SmartList's own primary sort is applied only when there are no saved settings;
				// otherwise the saved XML decides the sort.
				if(this._currentFavoriteSettings == null)
				{
					if(dataset.PrimarySortColumn != null)
					{
						view.BeginSort();
						try
						{
							DevExpress.XtraGrid.Columns.GridColumn column = view.Columns[dataset.PrimarySortColumn.Name];
							if(column != null)
							{
								column.SortIndex = 0;
								switch(dataset.PrimarySortOrder)
								{
									case SortOrder.Ascending:
										column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
										break;
									case SortOrder.Descending:
										column.SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
										break;
									default:
										column.SortOrder = DevExpress.Data.ColumnSortOrder.None;
										break;
								}
							}
						}
						finally
						{
							view.EndSort();
						}
					}
				}
			}

			if(this._currentFavoriteSettings == null)
			{
				return;
			}

			view.BeginUpdate();
			view.BeginSort();
			try
			{
				// Visibility is compared in upper case because it was written with bool.ToString,
				// which gives "True" or "False".
				foreach(XmlNode node in this._currentFavoriteSettings.SelectNodes("/Favorite/Columns/ColumnVisibility"))
				{
					DevExpress.XtraGrid.Columns.GridColumn column = view.Columns[node.Attributes["FieldName"].Value];
					if(column != null)
					{
						foreach(XmlAttribute attr in node.Attributes)
						{
							switch(attr.Name)
							{
								case "Visible":
									column.Visible = (attr.Value.ToUpper() == "TRUE");
									break;
							}
						}
					}
				}
				// Attributes are applied in document order inside one BeginSort/EndSort and
				// BeginUpdate/EndUpdate, so the view re-sorts and redraws once after all columns
				// are set.
				foreach(XmlNode node in this._currentFavoriteSettings.SelectNodes("/Favorite/Columns/Column"))
				{
					DevExpress.XtraGrid.Columns.GridColumn column = view.Columns[node.Attributes["FieldName"].Value];
					if(column != null)
					{
						foreach(XmlAttribute attr in node.Attributes)
						{
							switch(attr.Name)
							{
								case "Width":
									column.Width = int.Parse(attr.Value);
									break;
								case "GroupIndex":
									column.GroupIndex = int.Parse(attr.Value);
									break;
								case "SortIndex":
									column.SortIndex = int.Parse(attr.Value);
									break;
								case "VisibleIndex":
									column.VisibleIndex = int.Parse(attr.Value);
									break;
								case "SortOrder":
									column.SortOrder = (DevExpress.Data.ColumnSortOrder)int.Parse(attr.Value);
									break;
								case "Filter":
									// The filter is rebuilt from its saved filter string with an
									// empty display text.
									column.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo(attr.Value, "");
									break;
							}
						}
					}
				}
			}
			finally
			{
				view.EndSort();
				view.EndUpdate();
			}
			
			view.GroupSummary.BeginUpdate();
			try
			{
				// Only group summary entries already created by RefreshGrid are updated; a saved
				// field with no matching entry is skipped.
				foreach(XmlNode node in this._currentFavoriteSettings.SelectNodes("/Favorite/GroupSummaries/GroupSummary"))
				{
					DevExpress.XtraGrid.Columns.GridColumn column = view.Columns[node.Attributes["FieldName"].Value];
					if(column != null)
					{
						foreach(GridGroupSummaryItem summary in view.GroupSummary)
						{
							if(summary.FieldName == column.FieldName)
							{
								DevExpress.Data.SummaryItemType type = (DevExpress.Data.SummaryItemType)int.Parse(node.Attributes["SummaryType"].Value);
								object tag = Misc.XtraSummaryTypeToASLCustomTag(type);
								if(tag != null)
								{
									summary.SummaryType = DevExpress.Data.SummaryItemType.Custom;
									summary.Tag = tag;
									summary.DisplayFormat = node.Attributes["DisplayFormat"].Value;
								}
								else
								{
									summary.SummaryType = type;
									summary.DisplayFormat = node.Attributes["DisplayFormat"].Value;
								}
							}
						}
					}
				}
			}
			finally
			{
				view.GroupSummary.EndUpdate();
			}

			// All footer summaries share one collection, reached through the first column, so
			// batching it suspends updates for every column; the check covers a view with no
			// columns.
			if(view.Columns.Count > 0)
			{
				view.Columns[0].SummaryItem.Collection.BeginUpdate();
			}
			try
			{
				foreach(XmlNode node in this._currentFavoriteSettings.SelectNodes("/Favorite/ColumnSummaries/ColumnSummary"))
				{
					DevExpress.XtraGrid.Columns.GridColumn column = view.Columns[node.Attributes["FieldName"].Value];
					if(column != null)
					{
						DevExpress.Data.SummaryItemType type = (DevExpress.Data.SummaryItemType)int.Parse(node.Attributes["SummaryType"].Value);
						object tag = Misc.XtraSummaryTypeToASLCustomTag(type);
						if(tag != null)
						{
							column.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Custom;
							column.SummaryItem.Tag = tag;
						}
						else
						{
							column.SummaryItem.SummaryType = type;
						}
						column.SummaryItem.FieldName = column.FieldName;
						column.SummaryItem.DisplayFormat = node.Attributes["DisplayFormat"].Value;
					}
				}
			}
			finally
			{
				if(view.Columns.Count > 0)
				{
					view.Columns[0].SummaryItem.Collection.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Saves a favorite to the database.
		/// </summary>
		public void SaveFavorite(DbStorageScope scope, Guid storeType, Guid storeId)
		{
			// Writes the settings captured when a favorites window button was pressed, then makes
			// them current so the next refresh uses them; with nothing captured, nothing is
			// stored.
			if(this._favoriteSettingsToBeSaved != null)
			{
				using(DbStorageOutputStream stream = this.HostApplication.DbStorage.GetOutputStream(scope, storeType, storeId))
				{
					this._favoriteSettingsToBeSaved.Save(stream);
				}
				this._currentFavoriteSettings = this._favoriteSettingsToBeSaved;
			}
		}

		/// <summary>
		/// Loads the saved favorite settings from the database.
		/// </summary>
		public XmlDocument LoadFavorite(DbStorageScope scope, Guid storeType, Guid storeId)
		{
			// A document that fails to load makes the method return null, which callers treat as
			// no saved settings; GetInputStream itself is outside the try.
			XmlDocument doc = new XmlDocument();
			using(DbStorageInputStream stream = this.HostApplication.DbStorage.GetInputStream(scope, storeType, storeId))
			{
				try
				{
					doc.Load(stream);
				}
				catch
				{
					doc = null;
				}
			}
			return doc;
		}

		/// <summary>
		/// Obtain the MD5 hash of a string value.
		/// </summary>
		/// <param name="stringValue">A string.</param>
		/// <returns>Guid containing the MD5 hash of the string.</returns>
		private Guid GetMD5HashForString(string stringValue)
		{
			// Hashes the UTF-16 bytes the StreamWriter emits, including its byte order mark, and
			// turns the 16-byte MD5 digest into a Guid. Equal strings always give the same id, so
			// changing the encoding would orphan every stored favorite.
			using(StreamWriter writer = new StreamWriter(new MemoryStream(), Encoding.Unicode))
			{
				writer.Write(stringValue);
				writer.Flush();
				Stream writerStream = writer.BaseStream;
				writerStream.Position = 0;
				MD5 md5 = MD5.Create();
				return new Guid(md5.ComputeHash(writerStream));
				
			}
		}

		/// <summary>
		/// Export the grid contents, with its grouping and summaries, to a new Excel workbook.
		/// </summary>
		/// <param name="CurrencySymbol">Whether currency symbols are kept in the exported values.</param>
		internal void ExportGridToExcel(bool CurrencySymbol)
		{
			// Create the Excel Interop Objects
			Microsoft.Office.Interop.Excel.Application excelApp = null;
			// Builds a hidden Excel workbook from the expanded grid: grouped columns first, then
			// visible columns, with a frozen bold header, an auto-filter, Excel subtotals for each
			// group level and a footer row of column summaries. The workbook is then handed to the
			// user.
			Microsoft.Office.Interop.Excel.Workbook xlWorkbook = null;
			Microsoft.Office.Interop.Excel.Worksheet xlWorksheet = null;
			Microsoft.Office.Interop.Excel.Range xlCellRange, xlWholeRange;

			int groupCount, rowCount;
			Currency Currency = ThisApplication.Session.FunctionalCurrency;
			System.Globalization.NumberFormatInfo NumberFormatInfo = System.Globalization.NumberFormatInfo.CurrentInfo;
			string CurOfNumFmtString = string.Empty;

			try
			{
				// The footer symbol comes from the session's functional currency, then the current
				// culture, then "$"; any failure while reading them also gives "$". It is used
				// only to strip footer summaries when symbols are not wanted.
				if (Currency != null && Currency.NumberFormat.CurrencySymbol != string.Empty)
				{
					CurOfNumFmtString = Currency.NumberFormat.CurrencySymbol;
				}
				else if (NumberFormatInfo.CurrencySymbol != string.Empty)
				{
					CurOfNumFmtString = NumberFormatInfo.CurrencySymbol;
				}
				else
				{
					CurOfNumFmtString = "$";
				}
			}
			catch
			{
				CurOfNumFmtString = "$";
			}

			try
			{
				// get reference to the gridview control
				GridView gridView = (GridView)this.detailGridControl.MainView;
				// Expanding all groups gives every data row a visible row handle, so the row loop
				// below reaches all of them.
				gridView.ExpandAllGroups();

				rowCount = gridView.DataRowCount;
				if (rowCount < 1)
				{
					return;
				}
				// grouped columns come first, followed by the visible columns
				groupCount = (gridView.GroupedColumns.Count + gridView.VisibleColumns.Count);
				Dictionary<string, int> ColumnIndexFromFieldName = new Dictionary<string, int>();
				int[] gridGroupColumnsIndexArray = new int[groupCount];
				List<int> CountColumns = new List<int>();
				List<int> MinColumns = new List<int>();
				List<int> MaxColumns = new List<int>();
				List<int> AvgColumns = new List<int>();
				List<int> SumColumns = new List<int>();
				try
				{
					// If Excel cannot be started, the user sees an error and nothing else happens.
					excelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
				}
				catch
				{
					DexMessageBox.Show(ThisApplication.HostApplication, ThisApplication.GetMessage(MessageId.ErrorCouldNotLoadExcel), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				excelApp.Visible = false;
				// Don't show user dialogs since we are doing automation:
				excelApp.UserControl = false;

				// create an excel workbook and attach a sheet
				xlWorkbook = excelApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
				xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets[1];

				xlCellRange = xlWorksheet.Cells;

				// build the header and relate each field name to its excel column
				string[] headerArray = new string[groupCount];
				// put the group columns on the left
				foreach (GridColumn column in gridView.GroupedColumns)
				{
					// Each field is mapped three ways: header caption, DataRow index
					// (AbsoluteIndex matches the table column order from PopulateColumns), and
					// one-based Excel column, used later by the subtotal and footer lookups.
					headerArray[column.GroupIndex] = column.Caption;
					gridGroupColumnsIndexArray[column.GroupIndex] = column.AbsoluteIndex;
					ColumnIndexFromFieldName[column.FieldName] = column.GroupIndex + 1;
				}
				// put the visible columns on the right
				for (int columnIndex = 0; columnIndex < gridView.VisibleColumns.Count; columnIndex++)
				{
					GridColumn column = gridView.GetVisibleColumn(columnIndex);
					headerArray[columnIndex + gridView.GroupedColumns.Count] = column.Caption;
					gridGroupColumnsIndexArray[columnIndex + gridView.GroupedColumns.Count] = column.AbsoluteIndex;
					ColumnIndexFromFieldName[column.FieldName] = columnIndex + gridView.GroupedColumns.Count + 1;
				}
				// set the header values and style properties
				xlWholeRange = xlWorksheet.get_Range(xlCellRange[1, 1], xlCellRange[1, groupCount]);
				// The whole header row is written in a single range call.
				xlWholeRange.set_Value(System.Type.Missing, headerArray);
				xlWholeRange.WrapText = true;
				xlWholeRange = xlWorksheet.get_Range(xlCellRange[1, 1], xlCellRange[1, groupCount]);
				xlWholeRange.Font.Bold = true;
				// freeze the pane
				xlWholeRange = (Microsoft.Office.Interop.Excel.Range)xlCellRange[2, 1];
				// Selecting A2 before freezing keeps row 1 visible while scrolling.
				xlWholeRange.Select();
				excelApp.ActiveWindow.FreezePanes = true;

				// write data to a temporary two-dimension array so it can be written in a single range write
				object[,] dataArray = new object[rowCount, groupCount];

				int nextArrayRow = 0;
				// Walks the visible rows and skips group rows; nextArrayRow packs the data rows
				// without gaps in the array.
				for (int gridRow = 0; gridRow < gridView.RowCount; gridRow++)
				{
					int dataRow = gridView.GetVisibleRowHandle(gridRow);
					if (!gridView.IsGroupRow(dataRow))
					{
						DataRow row = gridView.GetDataRow(dataRow);
						for (int dataColumn = 0; dataColumn < groupCount; dataColumn++)
						{
							object obj = row[gridGroupColumnsIndexArray[dataColumn]];
							if (obj is string)
							{
								// prefix the value so excel treats it as text
								obj = "'" + obj;
							}
							else if (obj is decimal)
							{
								// The cell's currency symbol is taken from the sibling formatted
								// column by removing digits, dots, commas and the minus sign. For
								// example, "-$1,234.50" leaves "$". CurOfNumFmtString keeps the
								// session's symbol for the footer summaries.
								string cellSymbol = System.Text.RegularExpressions.Regex.Replace(row.ItemArray[gridGroupColumnsIndexArray[dataColumn] + 1].ToString(), @"[\d.,\-]", string.Empty);
								if (row.ItemArray[gridGroupColumnsIndexArray[dataColumn] + 1].ToString().Contains(cellSymbol))
								{
									// The sibling's text replaces the raw decimal when it contains
									// the stripped remainder; without currency symbols the
									// remainder is removed, so "$1,234.50" is written as
									// "1,234.50".
									obj = row.ItemArray[gridGroupColumnsIndexArray[dataColumn] + 1];
									if (!CurrencySymbol)
									{
										if (cellSymbol.Length > 0)
										{
											obj = obj.ToString().Replace(cellSymbol, "");
										}
									}
								}
								else if (row.ItemArray[gridGroupColumnsIndexArray[dataColumn] + 1].ToString().Contains("%"))
								{
									// keep the percentage text as it is in the formatted column
									obj = row.ItemArray[gridGroupColumnsIndexArray[dataColumn] + 1];
								}
								else if (row.ItemArray[gridGroupColumnsIndexArray[dataColumn] + 1].ToString().Contains(","))
								{
									obj = row.ItemArray[gridGroupColumnsIndexArray[dataColumn] + 1];
								}
							}
							dataArray[nextArrayRow, dataColumn] = obj;
						}
						nextArrayRow++;
					}
				}
				// Data goes to rows 2 through rowCount + 1, just below the header, in one range
				// write.
				xlWholeRange = xlWorksheet.get_Range(xlCellRange[2, 1], xlCellRange[(2 + rowCount - 1), groupCount]);
				xlWholeRange.set_Value(System.Type.Missing, dataArray);

				for (int Column = 0; Column < groupCount; Column++)
				{
					object obj = dataArray[0, Column];
					DateTime dt;
					string ObjString = obj.ToString();
					if (DateTime.TryParse(ObjString, out dt) && ObjString.Contains(".") == false)
					{
						xlWholeRange = xlWorksheet.get_Range(xlCellRange[2, Column + 1], xlCellRange[(2 + rowCount - 1), Column + 1]);
					}
				}

				// add an auto-filter to all the columns
				xlWholeRange = xlWorksheet.get_Range(xlCellRange[1, 1], xlCellRange[rowCount + 1, groupCount]);
				// Adds filter drop-downs to the header over the header and all data rows.
				xlWholeRange.AutoFilter(1, System.Type.Missing, Microsoft.Office.Interop.Excel.XlAutoFilterOperator.xlAnd, System.Type.Missing, true);

				// relate the group summaries to the excel subtotal functions
				for (int gridSummaryItemIndex = 0; gridSummaryItemIndex < gridView.GroupSummary.Count; gridSummaryItemIndex++)
				{
					GridSummaryItem summaryItem = gridView.GroupSummary[gridSummaryItemIndex];
					SummaryItemType summaryType = summaryItem.SummaryType;
					if (summaryType == SummaryItemType.Custom)
					{
						summaryType = Misc.ASLCustomTagToXtraSummaryType(gridView.GroupSummary[gridSummaryItemIndex].Tag);
					}

					switch (summaryType)
					{
						case SummaryItemType.Max:
							MaxColumns.Add(ColumnIndexFromFieldName[summaryItem.FieldName]);
							break;
						case SummaryItemType.Min:
							MinColumns.Add(ColumnIndexFromFieldName[summaryItem.FieldName]);
							break;
						case SummaryItemType.Count:
							CountColumns.Add(ColumnIndexFromFieldName[summaryItem.FieldName]);
							break;
						case SummaryItemType.Sum:
							SumColumns.Add(ColumnIndexFromFieldName[summaryItem.FieldName]);
							break;
						case SummaryItemType.Average:
							AvgColumns.Add(ColumnIndexFromFieldName[summaryItem.FieldName]);
							break;
						case SummaryItemType.Custom:
							SumColumns.Add(ColumnIndexFromFieldName[summaryItem.FieldName]);
							break;
					}
				}
				bool RemoveSubTotals = true;
				xlWholeRange = (Microsoft.Office.Interop.Excel.Range)xlCellRange[1, 1];

				// insert the grid's group summaries as excel subtotals
				for (int groupIndex = 1; groupIndex <= gridView.GroupedColumns.Count; groupIndex++)
				{
					bool Called = false;
					if (SumColumns.Count > 0)
					{
						xlWholeRange.Subtotal(groupIndex, Microsoft.Office.Interop.Excel.XlConsolidationFunction.xlSum, SumColumns.ToArray(), RemoveSubTotals, System.Type.Missing, Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryBelow);
						RemoveSubTotals = false;
						Called = true;
					}
					if (AvgColumns.Count > 0)
					{
						xlWholeRange.Subtotal(groupIndex, Microsoft.Office.Interop.Excel.XlConsolidationFunction.xlAverage, AvgColumns.ToArray(), RemoveSubTotals, System.Type.Missing, Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryBelow);
						RemoveSubTotals = false;
						Called = true;
					}
					if (CountColumns.Count > 0)
					{
						xlWholeRange.Subtotal(groupIndex, Microsoft.Office.Interop.Excel.XlConsolidationFunction.xlCount, CountColumns.ToArray(), RemoveSubTotals, System.Type.Missing, Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryBelow);
						RemoveSubTotals = false;
						Called = true;
					}
					if (MaxColumns.Count > 0)
					{
						xlWholeRange.Subtotal(groupIndex, Microsoft.Office.Interop.Excel.XlConsolidationFunction.xlMax, MaxColumns.ToArray(), RemoveSubTotals, System.Type.Missing, Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryBelow);
						RemoveSubTotals = false;
						Called = true;
					}
					if (MinColumns.Count > 0)
					{
						xlWholeRange.Subtotal(groupIndex, Microsoft.Office.Interop.Excel.XlConsolidationFunction.xlMin, MinColumns.ToArray(), RemoveSubTotals, System.Type.Missing, Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryBelow);
						RemoveSubTotals = false;
						Called = true;
					}
					// A level with no summary functions still gets a count subtotal so its groups
					// are marked in the sheet.
					if (!Called)
					{
						xlWholeRange.Subtotal(groupIndex, Microsoft.Office.Interop.Excel.XlConsolidationFunction.xlCount, System.Type.Missing, RemoveSubTotals, System.Type.Missing, Microsoft.Office.Interop.Excel.XlSummaryRow.xlSummaryBelow);
						RemoveSubTotals = false;
					}
				}
				// write the column footer summaries below the used range
				int AggRowIndexCount = xlWorksheet.UsedRange.Rows.Count + 1;
				for (int GridSummaryItemIndex = 0; GridSummaryItemIndex < gridView.GroupSummary.Count; GridSummaryItemIndex++)
				{
					GridSummaryItem summaryItem = gridView.GroupSummary[GridSummaryItemIndex];

					SummaryItemType summaryType = summaryItem.SummaryType;
					if (summaryType == SummaryItemType.Custom)
					{
						summaryType = Misc.ASLCustomTagToXtraSummaryType(gridView.GroupSummary[GridSummaryItemIndex].Tag);
					}

					if (summaryType == SummaryItemType.None)
					{

						// Entries with no group summary show the column's footer summary instead,
						// looked up by the same field name.
						summaryItem = gridView.Columns[gridView.GroupSummary[GridSummaryItemIndex].FieldName].SummaryItem;
						// Footer summaries that are null or read "0", and those of columns not
						// exported, are left out of the sheet.
						int excelColumn;
						if (summaryItem.SummaryValue != null && summaryItem.SummaryValue.ToString().Equals("0") == false
							&& ColumnIndexFromFieldName.TryGetValue(gridView.GroupSummary[GridSummaryItemIndex].FieldName, out excelColumn))
						{
							if (CurrencySymbol == false)
							{
								xlWorksheet.Cells[AggRowIndexCount, excelColumn] = summaryItem.SummaryValue.ToString().Replace(CurOfNumFmtString, "");
							}
							else
							{
								xlWorksheet.Cells[AggRowIndexCount, excelColumn] = summaryItem.SummaryValue.ToString();
							}

							Microsoft.Office.Interop.Excel.Range xlSummaryCell = (Microsoft.Office.Interop.Excel.Range)xlCellRange[AggRowIndexCount, excelColumn];
							xlSummaryCell.Font.Bold = true;
						}
					}
				}
				// fit the columns to their contents
				xlWholeRange = xlWorksheet.get_Range(xlCellRange[1, 1], xlCellRange[1, groupCount]);
				// Autofitting the header row's whole columns sizes each column to its widest cell.
				xlWholeRange.EntireColumn.AutoFit();
			}
			catch (Exception n1)
			{
				// Any failure during the export is reported in one message box showing the
				// message, source and target site.
				string MessageValue = "Exception Message:" + n1.Message 
							+ "; Exception Source:" + n1.Source 
							+ "; Exception Targetsite:" + n1.TargetSite.ToString();

				System.Windows.Forms.MessageBox.Show(MessageValue);
			}
			finally
			{
				xlCellRange = null;
				xlWholeRange = null;
				xlWorksheet = null;
				xlWorkbook = null;
				// Excel is made visible and handed to the user even after an error; references are
				// dropped and a collection forced so the COM wrappers are released.
				if (excelApp != null)
				{
					excelApp.Visible = true;
					excelApp.UserControl = true;
					excelApp = null;
				}
				System.GC.Collect();

			}
		}

		protected override void Dispose(bool disposing)
		{
			// The subclasser is detached first so no list view message reaches a control being
			// disposed; the nine SmartList handlers added on load are removed next.
			if (this._listSubclasser != null)
			{
				this._listSubclasser.Dispose();
				this._listSubclasser = null;
			}
			if (this._smartList != null)
			{
				this._smartList.ProcessingStarted -= new EventHandler(this._smartList_ProcessingStarted);
				this._smartList.ProcessingCompleted -= new EventHandler(this._smartList_ProcessingCompleted);
				this._smartList.UpdateFavoriteFromListView -= new EventHandler(this._smartList_UpdateFavoriteFromListView);
				this._smartList.ListViewCleared -= new EventHandler(this._smartList_ListViewCleared);
				this._smartList.RestartASL -= new EventHandler(this._smartList_RestartASL);
				this._smartList.CurrentFavoriteChanged -= new EventHandler(this._smartList_CurrentFavoriteChanged);
				this._smartList.FavoritesWindowClosing -= new CancelEventHandler(this._smartList_FavoritesWindowClosing);
				this._smartList.FavoritesWindowButtonPressed -= new EventHandler(this._smartList_FavoritesWindowButtonPressed);
				this._smartList.Closed -= new EventHandler(this._smartList_Closed);
			}
			if (this._xtraHelper != null)
			{
				this._xtraHelper.Dispose();
				this._xtraHelper = null;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void EmbeddedSmartListGridControl_LoadedInHostApplication(object sender, EventArgs e)
		{
			// Runs once the host has placed the control; each step below depends on the ones
			// before it.
			if(this.Closing == true)
			{
				return;
			}

			if(this._smartList == null)
			{
				_smartList = ThisApplication.SmartList;
			}

			GridView view = this.detailGridControl.MainView as GridView;
			// The designer's panel text is saved here for RefreshGrid to restore.
			this._groupPanelText = view.GroupPanelText;
			view.Appearance.EvenRow.BackColor = HostApplication.ColorConstantToValue(DexSystemColors.InfoBack);

			// Any settings from a previous load are dropped; the favorite is loaded again below.
			this._currentFavoriteSettings = null;

			this._smartList.ProcessingStarted += new EventHandler(this._smartList_ProcessingStarted);
			this._smartList.ProcessingCompleted += new EventHandler(this._smartList_ProcessingCompleted);
			this._smartList.ListViewCleared += new EventHandler(this._smartList_ListViewCleared);
			this._smartList.RestartASL += new EventHandler(this._smartList_RestartASL);
			this._smartList.CurrentFavoriteChanged += new EventHandler(this._smartList_CurrentFavoriteChanged);
			this._smartList.UpdateFavoriteFromListView += new EventHandler(this._smartList_UpdateFavoriteFromListView);
			this._smartList.FavoritesWindowClosing += new System.ComponentModel.CancelEventHandler(this._smartList_FavoritesWindowClosing);
			this._smartList.Closed += new EventHandler(this._smartList_Closed);
			this._smartList.FavoritesWindowButtonPressed += new EventHandler(this._smartList_FavoritesWindowButtonPressed);

			XtraHelper.SetToolbarStyle(HostApplication, this.barManager);

			// synchronize the resizing between the Advanced SmartList grid and the SmartList grid
			this._listViewHandle = this._smartList.ListViewHandle;
			// Subclassing makes the grid follow the list view's size, keeps the list view hidden
			// and moves its focus to the grid.
			if(this._listViewHandle != IntPtr.Zero)
			{
				this._listSubclasser = new NativeWindowSubclasser(this._listViewHandle);
				this._listSubclasser.Subclass(new MessageEventHandler(this._listSubclasser_Message));
			}
			// simulate a size message so the grid takes over the list view's bounds
			Message hackMessage = Message.Create(this._listViewHandle, (int)Win32API.WindowMessage.SIZE, IntPtr.Zero, IntPtr.Zero);
			bool messageHandled = false;
			// A synthetic SIZE message with no sender makes the grid take the list view's bounds
			// at once instead of waiting for the next resize.
			this._listSubclasser_Message(null, ref hackMessage, ref messageHandled);

			// Cleared before the calls below because ClearGrid, the favorite handler and
			// RefreshGrid all return early while initializing.
			this._initializing = false;

			// reload the grid
			this.ClearGrid();
			// The current favorite is passed as the sender because the handler reads the favorite
			// from its sender argument.
			this._smartList_CurrentFavoriteChanged(this._smartList.CurrentFavorite, EventArgs.Empty);

			this.RefreshGrid();
		}

		/// <summary>
		/// Called when a button is pressed on the favorites window.
		/// Remembers the button and the favorite settings to be saved when the window closes.
		/// </summary>
		private void _smartList_FavoritesWindowButtonPressed(object sender, EventArgs e)
		{
			// Takes a snapshot at press time, so the closing handler saves the layout the grid
			// showed when the button was pressed. The sender must be a DexWindowField.
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}
			DexWindowField fieldInvoked = (DexWindowField)sender;
			this._asiLastButtonClicked = fieldInvoked;
			this._favoriteToBeSaved = this._currentFavorite; 
			this._favoriteSettingsToBeSaved = this._currentFavoriteSettings;
		}

		private void _smartList_Closed(object sender, EventArgs e)
		{
		}

		#region Favorites dialog box events
		/// <summary>
		/// Called when the favorite list is updated. The code below determines which button was pressed
		/// and updates or removes favorites accordingly.
		/// </summary>
		private void _smartList_FavoritesWindowClosing(object sender, CancelEventArgs e)
		{
			// Acts on the button remembered by FavoritesWindowButtonPressed: Add or Modify saves
			// the captured settings and Remove deletes the stored document. The save level on the
			// window selects the storage scope.
			DexWindowFieldCollection fields = this._smartList.FavoritesWindow.Fields;

			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}

			if(this._asiLastButtonClicked == null)
			{
				return;
			}

			if(this._asiLastButtonClicked.Equals(fields["Cancel Button"]))
			{
				// cancel button pressed, so no changes were made
				return;
			}

			// Determine which level we need to save to.
			DbStorageScope scope;
			// Levels outside the four handled ones store nothing and forget the button.
			SmartListSaveLevel level = (SmartListSaveLevel)(short)fields["ASI_Favorite_Save_Level"].Value;
			switch(level)
			{
				case SmartListSaveLevel.System:
					scope = DbStorageScope.System;
					break;
				case SmartListSaveLevel.Company:
					scope = DbStorageScope.SessionCompany;
					break;
				case SmartListSaveLevel.UserClass:
					scope = DbStorageScope.SessionUserClass;
					break;
				case SmartListSaveLevel.UserId:
					scope = DbStorageScope.SessionUserId;
					break;
				default:
					// Nothing to save, per ASL spec.
					this._asiLastButtonClicked = null;
					return;
			}

			// Determine which store type we need to use.
			Guid storeType = ThisApplication.FavoritesStoreType;

			// Determine the store id.  This uses these pieces of info for it:
			// [favorite category]-[product]-[favorite name]
			string uniqueName = System.Convert.ToString(this._favoriteToBeSaved.CategoryId) + "-" 
				+ System.Convert.ToString(this._favoriteToBeSaved.ProductId) + "-" 
				+ (string)fields["ASI_Favorite_Name"].Value;
			// Uses the name typed in the favorites window, not the current favorite's name, so an
			// added or renamed favorite is stored under the new name; "3-0-Sales" would be hashed
			// for category 3, product 0.
			Guid storeId = this.GetMD5HashForString(uniqueName);

            // On host major version 9 or later, the window's "(L) bdlAddButton" field also counts
            // as an add.
            if (this._asiLastButtonClicked.Equals(fields["Add Button"])
                || this._asiLastButtonClicked.Equals(fields["Modify Button"])
                || (ThisApplication.HostApplication.MainProductVersionInfo.Version.Major >= 9 && this._asiLastButtonClicked.Equals(fields[@"(L) bdlAddButton"])))
            {
                // do an add or modify, both of which use the same function
                SaveFavorite(scope, storeType, storeId);
			}
			else
			{
				if(this._asiLastButtonClicked.Equals(fields["Remove Button"]))
				{
					// remove a favorite
					HostApplication.DbStorage.DeleteStore(scope, storeType, storeId);
				}
			}
			// The button is acted on once; a later close without a button press changes nothing.
			this._asiLastButtonClicked = null;
		}
		#endregion

		#region Grid event handlers

		/// <summary>
		/// Subclasser for the ListView
		/// </summary>
		private void _listSubclasser_Message(NativeWindowSubclasser sender, ref Message message, ref bool messageHandled)
		{
			// Ignored once closing.
			if(this.Closing == true)
			{
				return;
			}

			switch((Win32API.WindowMessage)message.Msg)
			{
				// Converts the list view's location with the container's ScreenToClient and takes
				// those bounds, so the grid covers the list view exactly.
				case Win32API.WindowMessage.SIZE:
					NativeWindowController listView = new NativeWindowController(this._listViewHandle);
					NativeWindowController container;
					Rectangle boundsRect = listView.Bounds;
					container = new NativeWindowController(this.ContainerWindowHandle);
					boundsRect.Location = container.ScreenToClient(boundsRect.Location);
					this.Bounds = boundsRect;
					break;
				// The list view is hidden each time it paints, so it cannot show over the grid.
				case Win32API.WindowMessage.PAINT:
					NativeWindowController otherListView = new NativeWindowController(this._listViewHandle);
					otherListView.Hide();
					break;
				// Focus given to the list view moves on to the grid.
				case Win32API.WindowMessage.SETFOCUS:
					this.detailGridControl.Focus();
					break;
			}
		}

		/// <summary>
		/// This is the handler for the Advanced SmartList menu.
		/// This either removes certain menu items or adds menu items.
		/// </summary>
		private void detailView_ShowGridMenu(object sender, PopupMenuShowingEventArgs e)
		{
			// Column menus lose column customization and the filter editor; the index steps back
			// after each removal so the next item is not skipped.
			if(e.MenuType == GridMenuType.Column)
			{
				for(int i = 0; i < e.Menu.Items.Count; i++)
				{
					DXMenuItem item = ((DXSubMenuItem)(e.Menu)).Items[i];
					if(item.Tag.Equals(GridStringId.MenuColumnColumnCustomization) || item.Tag.Equals(GridStringId.MenuColumnFilterEditor))
					{
						((DXSubMenuItem)(e.Menu)).Items.RemoveAt(i);
						i--;
					}

				}
				return;
			}

			// For a custom summary, the menu's check mark follows the ASL tag, not the grid's
			// Custom type, and Sum and Average are disabled on string columns. The footer's
			// summary is used on a footer hit; otherwise the group summary is found by a
			// case-insensitive field name match.
			if(e.MenuType == GridMenuType.Summary)
			{
				DevExpress.XtraGrid.Columns.GridColumn column = e.HitInfo.Column;
				if(column != null)
				{
					GridSummaryItem columnSummary = null;
					if(e.HitInfo.HitTest == GridHitTest.Footer)
					{
						columnSummary = column.SummaryItem;
					}
					else
					{
						foreach(GridSummaryItem tempSummary in this.detailView.GroupSummary)
						{
							if(tempSummary.FieldName.ToLower() == column.FieldName.ToLower())
							{
								columnSummary = tempSummary;
								break;
							}
						}
					}
					if( columnSummary != null && columnSummary.SummaryType == SummaryItemType.Custom )
					{
						object tag = Misc.ASLCustomTagToXtraSummaryMenuTag(columnSummary.Tag);
						foreach(DXMenuItem item in ((DXSubMenuItem)(e.Menu)).Items)
						{
							if(column.ColumnType == typeof(string))
							{
								if(item.Caption == "Sum" || item.Caption == "Average")
								{
									item.Enabled = false;
								}
								else
								{
									item.Enabled = true;
								}
							}
							else
							{
								item.Enabled = true;
							}
							if(item is DXMenuCheckItem && object.Equals(item.Tag, tag))
							{
								((DXMenuCheckItem)item).Checked = true;
							}
						}
					}
				}
			}
			else if(e.MenuType == GridMenuType.Row)
			{
				// Row menus show the Copy/Refresh context menu at the click point.
				this.ContextMenu1.Show(this.detailGridControl, e.Point);
			}
		}

		/// <summary>
		/// Changes menu items according to the column type and what menu item was 
		/// clicked.
		/// </summary>
		private void detailView_GridMenuItemClick(object sender, GridMenuItemClickEventArgs e)
		{
			// Replaces the grid's own handling of summary menu choices, so the values come from
			// detailView_CustomSummaryCalculate. Decimal columns map all five standard types to
			// currency tags.
			if(e.MenuType == GridMenuType.Summary)
			{
				if(e.Column.ColumnType == typeof(decimal))
				{
					switch(e.SummaryType)
					{
						case SummaryItemType.Sum:
							// The item is reset to None, tagged, then set to Custom; e.Handled
							// keeps the grid from applying the plain summary type.
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYSUM;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						case SummaryItemType.Min:
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYMIN;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						case SummaryItemType.Max:
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYMAX;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						case SummaryItemType.Average:
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYAVG;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						case SummaryItemType.Count:
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYCNT;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						default:
							break;
					}
				}
				else
				{
					// Other columns map only Min, Max and Count to tags; Sum and Average fall
					// through and are handled by the grid.
					switch(e.SummaryType)
					{
						case SummaryItemType.Min:
							e.SummaryFormat            = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + "{0}";
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYMIN;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						case SummaryItemType.Max:
							e.SummaryFormat            = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + "{0}";
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYMAX;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						case SummaryItemType.Count:
							e.SummaryFormat            = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + "{0}";
							e.SummaryItem.DisplayFormat = "";
							e.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.None;
							e.SummaryItem.Tag = XtraHelper.CURRENCYCNT;
							e.SummaryItem.SummaryType  = DevExpress.Data.SummaryItemType.Custom;
							e.Handled                  = true;
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Shows the formatted text of currency cells.
		/// </summary>
		private void detailView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			// This relies on RefreshGrid's layout, where every decimal column has a sibling named
			// with FIELDNAMESUFFIX; for "Amount" the sibling's text is read.
			if(e.Column.ColumnType == typeof(decimal))
			{
				GridView view = this.detailGridControl.MainView as GridView;
				// Decimal cells show the text of their formatted sibling column instead of the raw
				// number; a cell without text keeps the value's own display text.
				e.DisplayText = view.GetRowCellValue(e.RowHandle, detailView.Columns[e.Column.FieldName + SmartListIntegrator.FIELDNAMESUFFIX]) as string ?? e.DisplayText;
			}
		}

		/// <summary>
		/// Runs in three phases for each summary: Start seeds TotalValue, Calculate folds in each
		/// row, Finalize turns the total into prefixed text. With zero or one selected rows every
		/// row counts; with two or more, only selected rows count, so three of ten selected sums
		/// just those three.
		/// </summary>
		private void detailView_CustomSummaryCalculate(object sender, DevExpress.Data.CustomSummaryEventArgs e)
		{
			try
			{
				GridView view = this.detailGridControl.MainView as GridView;
				DevExpress.XtraGrid.GridSummaryItem summaryItem = (DevExpress.XtraGrid.GridSummaryItem)e.Item;
				FormattingOptions formattingInfo = null;
				if (e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Finalize)
				{
					// On Finalize the format comes from the cache or from the sibling column;
					// columns without a sibling leave it null, and only the decimal branches
					// format with it.
					formattingInfo = (FormattingOptions)this._columnFormats[summaryItem.FieldName];
					if (formattingInfo == null)
					{
						// take the format from the formatted sibling column and cache it
						DataTable data = (this.detailGridControl.DataSource as DataTable);
						if (data.Columns[summaryItem.FieldName + SmartListIntegrator.FIELDNAMESUFFIX] != null)
						{
							formattingInfo = Misc.GetColumnFormatInfo(data, data.Columns[summaryItem.FieldName + SmartListIntegrator.FIELDNAMESUFFIX]);
							this._columnFormats[summaryItem.FieldName] = formattingInfo;
						}
					}
				}

				if (summaryItem.Tag == null)
				{
					return;
				}

				if (summaryItem.Tag.Equals(XtraHelper.CURRENCYSUM))
				{
					switch (e.SummaryProcess)
					{
						case DevExpress.Data.CustomSummaryProcess.Calculate:
							if ((this.detailView.SelectedRowsCount > 0 && this.detailView.IsRowSelected(e.RowHandle)) ||
								(this.detailView.SelectedRowsCount == 1 && !this.detailView.IsRowSelected(e.RowHandle)) ||
								this.detailView.SelectedRowsCount == 0)
							{

								decimal value = 0;
								// The sibling's text is parsed first, so "1,234.50" adds 1234.50
								// under a culture using those separators; text that fails to
								// parse, such as one with a symbol, falls back to the raw decimal.
								if (Decimal.TryParse((e.GetValue(summaryItem.FieldName + SmartListIntegrator.FIELDNAMESUFFIX)).ToString(),out value))
								{
									e.TotalValue = (decimal)e.TotalValue + value;
								}
								else
								{
									e.TotalValue = (decimal)e.TotalValue + (decimal)e.FieldValue;
								}
							}
							break;
						case DevExpress.Data.CustomSummaryProcess.Start:
							e.TotalValue = (decimal)0;
							break;
						case DevExpress.Data.CustomSummaryProcess.Finalize:
							if (e.TotalValue == null)
							{
								e.TotalValue = (decimal)0;
							}
							e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixSum) + formattingInfo.FormatValue((decimal)e.TotalValue);

							break;
					}
				}
				else if (summaryItem.Tag.Equals(XtraHelper.CURRENCYMIN))
				{
					switch (e.SummaryProcess)
					{
						case DevExpress.Data.CustomSummaryProcess.Calculate:
							if ((this.detailView.SelectedRowsCount > 0 && this.detailView.IsRowSelected(e.RowHandle)) ||
								(this.detailView.SelectedRowsCount == 1 && !this.detailView.IsRowSelected(e.RowHandle)) ||
								this.detailView.SelectedRowsCount == 0)
							{
								// Decimal columns start at Decimal.MaxValue, so any row lowers it;
								// Finalize turns an untouched MaxValue into 0 when no row was
								// counted.
								if (this.detailView.Columns[summaryItem.FieldName].ColumnType == typeof(decimal))
								{
									e.TotalValue = Math.Min((decimal)e.TotalValue, (decimal)e.FieldValue);

								}
								else if (e.FieldValue != DBNull.Value) // an empty cell holds no value to compare
								{
									try
									{
										// Other columns compare as numbers when both values
										// convert, falling back to Comparer.Default otherwise; "9"
										// then beats "10", which a string compare would not. Empty
										// cells are skipped, and the empty starting text takes the
										// first value.
										if (e.TotalValue.ToString() == string.Empty || Convert.ToDecimal(e.FieldValue) < Convert.ToDecimal(e.TotalValue))
										{
											e.TotalValue = e.FieldValue;
										}
									}
									catch
									{
										if (e.TotalValue.ToString() == string.Empty || Comparer.Default.Compare(e.FieldValue, e.TotalValue) < 0)
										{
											e.TotalValue = e.FieldValue;
										}
									}
								}
							}
							break;
						case DevExpress.Data.CustomSummaryProcess.Start:
							if (this.detailView.Columns[summaryItem.FieldName].ColumnType == typeof(decimal))
							{
								e.TotalValue = Decimal.MaxValue;
							}
							else
							{
								e.TotalValue = string.Empty;
							}
							break;
						case DevExpress.Data.CustomSummaryProcess.Finalize:
							if (this.detailView.Columns[summaryItem.FieldName].ColumnType == typeof(decimal))
							{
								if (e.TotalValue == null || (decimal)e.TotalValue == Decimal.MaxValue)
								{
									e.TotalValue = (decimal)0;
								}
								e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + formattingInfo.FormatValue((decimal)e.TotalValue);
							}
							else
							{
								if (e.TotalValue == null)
								{
									e.TotalValue = string.Empty;
								}
								e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + e.TotalValue.ToString();
							}
							break;
					}
				}
				else if (summaryItem.Tag.Equals(XtraHelper.CURRENCYMAX))
				{
					switch (e.SummaryProcess)
					{
						case DevExpress.Data.CustomSummaryProcess.Calculate:

							if ((this.detailView.SelectedRowsCount > 0 && this.detailView.IsRowSelected(e.RowHandle)) ||
								(this.detailView.SelectedRowsCount == 1 && !this.detailView.IsRowSelected(e.RowHandle)) ||
								this.detailView.SelectedRowsCount == 0)
							{
								// Mirrors the minimum: decimals start at Decimal.MinValue, other
								// columns at empty text with the same numeric-then-general
								// comparison.
								if (this.detailView.Columns[summaryItem.FieldName].ColumnType == typeof(decimal))
								{
									e.TotalValue = Math.Max((decimal)e.TotalValue, (decimal)e.FieldValue);
								}
								else if (e.FieldValue != DBNull.Value) // an empty cell holds no value to compare
								{
									try
									{
										if (e.TotalValue.ToString() == string.Empty || Convert.ToDecimal(e.FieldValue) > Convert.ToDecimal(e.TotalValue))
										{
											e.TotalValue = e.FieldValue;
										}
									}
									catch
									{
										if (e.TotalValue.ToString() == string.Empty || Comparer.Default.Compare(e.FieldValue, e.TotalValue) > 0)
										{
											e.TotalValue = e.FieldValue;
										}
									}
								}
							}
							break;
						case DevExpress.Data.CustomSummaryProcess.Start:
							if (this.detailView.Columns[summaryItem.FieldName].ColumnType == typeof(decimal))
							{
								e.TotalValue = Decimal.MinValue;
							}
							else
							{
								e.TotalValue = string.Empty;
							}
							break;
						case DevExpress.Data.CustomSummaryProcess.Finalize:
							if (this.detailView.Columns[summaryItem.FieldName].ColumnType == typeof(decimal))
							{
								if (e.TotalValue == null || (decimal)e.TotalValue == Decimal.MinValue)
								{
									e.TotalValue = (decimal)0;
								}
								e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + formattingInfo.FormatValue((decimal)e.TotalValue);
							}
							else
							{
								if (e.TotalValue == null)
								{
									e.TotalValue = string.Empty;
								}
								e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + e.TotalValue.ToString();
							}
							break;
					}
				}
				else if (summaryItem.Tag.Equals(XtraHelper.CURRENCYAVG))
				{
					switch (e.SummaryProcess)
					{
						case DevExpress.Data.CustomSummaryProcess.Calculate:

							if ((this.detailView.SelectedRowsCount > 0 && this.detailView.IsRowSelected(e.RowHandle)) ||
								(this.detailView.SelectedRowsCount == 1 && !this.detailView.IsRowSelected(e.RowHandle)) ||
								this.detailView.SelectedRowsCount == 0)
							{
								// CurrencySummaryInfo is a struct boxed in TotalValue, so it is
								// unboxed, changed and stored back; 10, 20 and 30 give a count of
								// 3, a total of 60 and an average of 20.
								CurrencySummaryInfo summaryInfo = (CurrencySummaryInfo)e.TotalValue;
								summaryInfo.Count++;
								summaryInfo.TotalValue += (decimal)e.FieldValue;
								e.TotalValue = summaryInfo;
							}
							break;
						case DevExpress.Data.CustomSummaryProcess.Start:
							CurrencySummaryInfo newInfo = default(CurrencySummaryInfo);
							newInfo.Count = 0;
							newInfo.TotalValue = 0;
							e.TotalValue = newInfo;
							break;
						case DevExpress.Data.CustomSummaryProcess.Finalize:
							if (e.TotalValue == null)
							{
								e.TotalValue = (decimal)0;
							}
							else
							{
								CurrencySummaryInfo info = (CurrencySummaryInfo)e.TotalValue;
								// Zero counted rows give 0 instead of a division by zero.
								if (info.Count == 0)
								{
									e.TotalValue = (decimal)0;
								}
								else
								{
									e.TotalValue = info.TotalValue / info.Count;
								}
							}
							e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixAvg) + formattingInfo.FormatValue((decimal)e.TotalValue);
							break;
					}
				}
				else if (summaryItem.Tag.Equals(XtraHelper.CURRENCYCNT))
				{
					switch (e.SummaryProcess)
					{
						case DevExpress.Data.CustomSummaryProcess.Calculate:
							// When several rows are selected, each selected row adds one.
							// Otherwise each row adds one.
							if (this.detailView.SelectedRowsCount <= 1 || this.detailView.IsRowSelected(e.RowHandle))
							{
								e.TotalValue = (int)e.TotalValue + 1;
							}
							break;
						case DevExpress.Data.CustomSummaryProcess.Start:
							e.TotalValue = 0;
							break;
						case DevExpress.Data.CustomSummaryProcess.Finalize:
							if (e.TotalValue == null)
							{
								e.TotalValue = 0;
							}
							e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + e.TotalValue.ToString();
							break;
					}
				}
			}
			catch (Exception)
			{
				// After any failure, count, min and max still show their prefix with whatever
				// total was reached; sum and average keep their value without a prefix.
				DevExpress.XtraGrid.GridSummaryItem summaryItem = (DevExpress.XtraGrid.GridSummaryItem)e.Item;
				if (summaryItem.Tag.Equals(XtraHelper.CURRENCYCNT))
				{
					e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + e.TotalValue.ToString();
				}
				else if (summaryItem.Tag.Equals(XtraHelper.CURRENCYMIN))
				{
					e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + e.TotalValue.ToString();
				}
				else if (summaryItem.Tag.Equals(XtraHelper.CURRENCYMAX))
				{
					e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + e.TotalValue.ToString();
				}
			}
		}
		#endregion

		#region Button Events

		/// <summary>
		/// Cause a snapshot to be taken. The current grid data is exported to the snapshot window.
		/// </summary>
		private void snapshotButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// With no data, the warning is queued to the host and nothing is cloned.
			if(this.DataAvailable == false)
			{
				this.HostApplication.QueueInvoke(new MethodInvoker(this.WarnNoDataForSnapshot), null);
				return;
			}
			SnapshotForm form = new SnapshotForm();
			// An empty favorite name or "*" gives a title with the category name only.
			if(this._smartList.CurrentFavorite.Name.Length == 0 || this._smartList.CurrentFavorite.Name.Equals("*"))
			{
				form.Text = string.Format(ThisApplication.GetMessage(MessageId.SnapshotFormTitleNoFavorite), this._smartList.CurrentFavorite.CategoryName);
			}
			else
			{
				form.Text = string.Format(ThisApplication.GetMessage(MessageId.SnapshotFormTitle), this._smartList.CurrentFavorite.CategoryName, this._smartList.CurrentFavorite.Name);
			}
			// The form is shown before CloneGrid copies the grid into it.
			form.Show(this.HostApplication);
			form.CloneGrid(this.detailGridControl);
		}

		private void disableASLButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Ignored while loading or during a data cycle; the prompt is queued through the
			// host's QueueInvoke instead of shown inside the click handler.
			if(this.Initializing == true || this.Working == true)
			{
				return;
			}
			this.HostApplication.QueueInvoke(new MethodInvoker(this.PromptToDisableASL), null);
		}

		private void PromptToDisableASL()
		{
			if(DexMessageBox.Show(this.HostApplication, string.Format(ThisApplication.GetMessage(MessageId.PromptConfirmDisableASL), ThisApplication.GetMessage(MessageId.ExtrasMenuTextOnOff)), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// The layout must be saved before _closing is set, because
				// UpdateFavoriteFromGridSettings returns at once while closing. SmartList's
				// refresh is queued and the add-in is disabled afterwards.
				this.UpdateFavoriteFromGridSettings();
				this._closing = true;
				this.HostApplication.QueueInvoke(new MethodInvoker(this._smartList.Refresh), null);
				ThisApplication.Enabled = false;
			}
		}

		/// <summary>
		/// These warnings are queued by the button handlers whenever DataAvailable is false.
		/// </summary>
		private void WarnNoDataForSnapshot()
		{
			DexMessageBox.Show(this.HostApplication, ThisApplication.GetMessage(MessageId.WarningNoDataForSnapshot));
		}

		private void WarnNoDataForExport()
		{
			DexMessageBox.Show(this.HostApplication, ThisApplication.GetMessage(MessageId.WarningNoDataForExport));
		}

		private void WarnNoDataForPrintPreview()
		{
			DexMessageBox.Show(this.HostApplication, ThisApplication.GetMessage(MessageId.WarningNoDataForPrintPreview));
		}

		private void WarnNoDataForPrint()
		{
			DexMessageBox.Show(this.HostApplication, ThisApplication.GetMessage(MessageId.WarningNoDataForPrint));
		}

		/// <summary>
        /// Cause an XML file to be taken.
        /// </summary>
        private void xmlExportButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (this.DataAvailable == false)
            {
                this.HostApplication.QueueInvoke(new MethodInvoker(this.WarnNoDataForExport), null);
                return;
            }

            // Exports a copy of the bound table, so the grid's own data is left as it is; both the
            // raw decimals and their formatted siblings are included.
            DataTable gridDataTable = new DataTable();
            DataTable exportDataTable = new DataTable();
            string Content = "";

            gridDataTable = (DataTable)detailGridControl.DataSource;
            exportDataTable = gridDataTable.Clone();

            foreach (DataRow r in gridDataTable.Rows)
            {
                exportDataTable.ImportRow(r);
            }
            //Remove Index column
            exportDataTable.Columns.RemoveAt(0);
            //just fixing XML name tag
            exportDataTable.TableName = "AdvanceSmartList";

            //Create XML string
            using (StringWriter sw = new StringWriter())
            {
                // DataTable.WriteXml writes one element per row, named after the table, inside a
                // DocumentElement root.
                exportDataTable.WriteXml(new XmlTextWriter(sw));
                Content = sw.ToString();
            }

            //Create XML Document
            System.Xml.XmlDocument myXMLDoc = new System.Xml.XmlDocument();
            myXMLDoc.LoadXml(Content);

            //Save File dialog
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "XML-File | *.xml";
            // Cancelling the dialog writes nothing.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                myXMLDoc.Save(saveFileDialog1.FileName);
            }
        }


		/// <summary>
		/// Cause an Excel file to be taken.
		/// </summary>
		private void excelExportButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if(this.DataAvailable == false)
			{
				this.HostApplication.QueueInvoke(new MethodInvoker(this.WarnNoDataForExport), null);
				return;
			}
			// Passing true keeps currency symbols in cells and footer summaries.
			this.ExportGridToExcel(true);
		}

		private void excelExportButtonNoCurr_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (this.DataAvailable == false)
			{
				this.HostApplication.QueueInvoke(new MethodInvoker(this.WarnNoDataForExport), null);
				return;
			}
			// Passing false strips the symbols before writing.
			this.ExportGridToExcel(false);
		}

		private void helpButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The help file is found by file name alone, without a path.
			Help.ShowHelp(this, "ASL.chm");
		}

		/// <summary>
		/// Show the print preview.
		/// </summary>
		private void printPreviewButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				if(this.DataAvailable == false)
				{
					this.HostApplication.QueueInvoke(new MethodInvoker(this.WarnNoDataForPrintPreview), null);
					return;
				}
				// Preview failures are shown to the user in a message box instead of escaping the
				// handler.
				this._xtraHelper.PrintPreviewGrid(this, this.detailGridControl);
			}
			catch(System.Exception exc)
			{
				System.Windows.Forms.MessageBox.Show(exc.Message);
			}
		}

		/// <summary>
		/// Send the grid to the printer.
		/// </summary>
		private void printButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if(this.DataAvailable == false)
			{
				this.HostApplication.QueueInvoke(new MethodInvoker(this.WarnNoDataForPrint), null);
				return;
			}
			// Printing goes through the helper without a preview.
			this._xtraHelper.PrintGrid(this.detailGridControl);
		}
		#endregion

		#region SmartList event handlers
		/// <summary>
		/// Called when Advanced SmartList is about to import data.
		/// The grid isn't actually cleared until _smartList_ListViewCleared is called.
		/// </summary>
		private void _smartList_ProcessingStarted(object sender, EventArgs e)
		{
			// Begins a data cycle: the working flag stops layout write-back and exports until
			// RefreshGrid finishes, and Refresh repaints the wait text at once. A SmartList search
			// only resets the text and cursor.
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}

			if(this._smartList.SmartListSearch == true)
			{
				(this.detailGridControl.MainView as GridView).GroupPanelText = ThisApplication.GetMessage(MessageId.DefaultGridText);
				this.detailGridControl.Cursor = Cursors.Arrow;
				return;
			}

			this._working = true;
			(this.detailGridControl.MainView as GridView).GroupPanelText = ThisApplication.GetMessage(MessageId.GroupPanelTextUpdating);
			this.detailGridControl.Cursor = Cursors.WaitCursor;
			this.detailGridControl.Refresh();
		}

		private void _smartList_ProcessingCompleted(object sender, EventArgs e)
		{
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}
			// Ends the data cycle that ProcessingStarted began.
			this.RefreshGrid();
		}

		/// <summary>
		/// Delete all current data from the grid.
		/// </summary>
		private void _smartList_ListViewCleared(object sender, EventArgs e)
		{
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}
			this.ClearGrid();
		}

		private void _smartList_RestartASL(object sender, EventArgs e)
		{
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}

			// Turning the application off and back on runs its full shutdown and start-up again.
			ThisApplication.Enabled = false;
			ThisApplication.Enabled = true;
		}

		/// <summary>
		/// Called when the list view settings should be saved back to the current favorite.
		/// </summary>
		private void _smartList_UpdateFavoriteFromListView(object sender, EventArgs e)
		{
			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}
			// Lets SmartList pull the grid's order, widths and sort into its favorite before it
			// saves.
			this.UpdateFavoriteFromGridSettings();
		}

		/// <summary>
		/// Called when the user chooses a saved favorite and presses Go.
		/// Saved favorite information is loaded from the database to be restored
		/// later onto the grid view.
		/// </summary>
		private void _smartList_CurrentFavoriteChanged(object sender, EventArgs e)
		{

			if(this.Initializing == true || this.Closing == true)
			{
				return;
			}

			// The sender is the new favorite. A null favorite or a save level of 0 means there are
			// no stored settings, and RefreshGrid then falls back to SmartList's own sort.
			this._currentFavorite = (SmartListFavorite)sender;
			// There are no settings if there's no favorite or it's marked as 'volatile'
			if(this._currentFavorite == null || (short)this._currentFavorite.SaveLevel == 0)
			{
				this._currentFavoriteSettings = null;
				return;
			}

			// Determine which level the favorite is saved at.
			DbStorageScope scope;
			SmartListSaveLevel level = this._currentFavorite.SaveLevel;
			switch(level)
			{
				case SmartListSaveLevel.System:
					scope = DbStorageScope.System;
					break;
				case SmartListSaveLevel.Company:
					scope = DbStorageScope.SessionCompany;
					break;
				case SmartListSaveLevel.UserClass:
					scope = DbStorageScope.SessionUserClass;
					break;
				case SmartListSaveLevel.UserId:
					scope = DbStorageScope.SessionUserId;
					break;
				default:
					this._currentFavoriteSettings = null;
					return;
			}

			// Determine the favorite type.
			Guid storeType = ThisApplication.FavoritesStoreType;

			// Determine the store id.  This uses these pieces of info for it:
			// [favorite category]-[product]-[favorite name]
			string uniqueName = System.Convert.ToString(this._currentFavorite.CategoryId) + "-" 
				+ System.Convert.ToString(this._currentFavorite.ProductId) + "-" 
				+ this._currentFavorite.Name;
			// Uses the same category-product-name key as the favorites window handler, so saved
			// and loaded settings meet under one id.
			Guid storeId = this.GetMD5HashForString(uniqueName);

			// A document that fails to load is stored as null, the same as having no settings.
			this._currentFavoriteSettings = this.LoadFavorite(scope, storeType, storeId);
		}
		#endregion

		#region Other event handlers

		/// <summary>
		/// If the user presses CTRL+P on the grid, activate the print function.
		/// If the user presses TAB, move the cursor back to the ASL tree view.
		/// </summary>
		private void detailGridControl_KeyDown(object sender, KeyEventArgs e)
		{

			// Ctrl+P invokes the host's print menu action in the main product instead of the
			// grid's print.
			if(e.KeyCode == Keys.P && e.Modifiers == Keys.Control)
			{
				using(DexScript script = HostApplication.CreateScript())
				{
					script.Append("Menu_Invoke(MENU_ACTION_PRINT);");
					script.Execute(this.HostApplication.MainProduct);
				}
			}
			else if(e.KeyCode == Keys.Tab)
			{
				// Tab moves focus back to the explorer tree view and is marked handled so the grid
				// does not process it.
				ThisApplication.SmartList.ExplorerWindow.Fields["ASI_ExplorerTreeView"].Focus();
				e.Handled = true;
			}
		}

		/// <summary>
		/// The embedded Advanced SmartList window is shown over the ASL explorer list view.
		/// Focusing the list view on a mouse click keeps the explorer window in step with the grid.
		/// </summary>
		private void detailGridControl_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				// Any failure to focus the list view is ignored, so the grid click still goes
				// through.
				_smartList.ExplorerWindow.Fields["ASI_ExplorerListView"].Focus();
			}
			catch
			{	
				// ignore if the explorer window is no longer available
			}
		}

		/// <summary>
		/// Clicking once on a row of the embedded view should select the row's corresponding
		/// SmartList entry.
		/// </summary>
		private void detailView_Click(object sender, EventArgs e)
		{
			// The hit is computed from the current cursor position, because the event carries no
			// mouse location; group rows have no SmartList row and are skipped.
			GridHitInfo info = this.detailView.CalcHitInfo(
				this.detailGridControl.PointToClient(Cursor.Position));
			if(info.InRow)
			{
				int rowHandle = info.RowHandle;
				// check if this is a group line
				if(!(this.detailGridControl.MainView as GridView).IsGroupRow(rowHandle))
				{
					this.SelectRowInSmartList(rowHandle);
				}
			}
		}

		/// <summary>
		/// Double clicking on a row of the embedded view selects the corresponding
		/// ASL entry and goes to its record.
		/// </summary>
		private void detailView_DoubleClick(object sender, EventArgs e)
		{
			// The SmartList row is selected before the go-to field is triggered.
			GridHitInfo info = this.detailView.CalcHitInfo(
				this.detailGridControl.PointToClient(Cursor.Position));
			if(info.InRow)
			{
				int rowHandle = info.RowHandle;
				// check if this is a group line
				if(!(this.detailGridControl.MainView as GridView).IsGroupRow(rowHandle))
				{
					this.SelectRowInSmartList(rowHandle);
					this.ExecuteSmartListGoto();
				}
			}
		}

		/// <summary>
		/// If the user presses F5 while in the Advanced SmartList window, refresh the list.
		/// </summary>
		private void detailView_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F5)
			{
				// F5 presses the explorer's refresh button, which starts a new data cycle through
				// SmartList's events.
				this._smartList.ExplorerWindow.Fields["ASI_NAV_Refresh_Button"].OnChange();
			}
		}

		/// <summary>
		/// Show the Advanced SmartList help.
		/// </summary>
		private void EmbeddedSmartListGridControl_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			Help.ShowHelp(this, "ASL.chm");
		}
		#endregion

		/// <exclude />
		private void Copy_Click(object sender, System.EventArgs e)
        {
            // Copies the focused view's selected cells.
            this.detailGridControl.FocusedView.CopyToClipboard();
        }


        /// <exclude />
        private void Refresh_Click(object sender, System.EventArgs e)
        {
            // Rebinds from whatever SmartList currently holds without asking it to reload.
            this.RefreshGrid();
        }

        /// <summary>
        /// Recalculate the summaries when the selection changes.
        /// </summary>
        private void detailView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // The custom summaries count only selected rows when two or more are selected, so they
            // are recalculated on each selection change.
            detailView.UpdateSummary();
        }



        /// <summary>
        /// Saved grid layout as XML, or null when there is none. It is set by
        /// UpdateFavoriteFromGridSettings, by loading a favorite, and by SaveFavorite, and read by
        /// UpdateGridSettingsFromFavorite.
        /// </summary>
        private XmlDocument _currentFavoriteSettings = null;
		/// <summary>
		/// Favorite captured when a favorites window button was pressed; its category and product
		/// form the storage key.
		/// </summary>
		private SmartListFavorite _favoriteToBeSaved = null;
		/// <summary>
		/// Layout captured alongside the favorite at button press and written by SaveFavorite.
		/// </summary>
		private XmlDocument _favoriteSettingsToBeSaved = null;
		/// <summary>
		/// Last data set returned by GetData; the layout write-back reads its column count and
		/// primary sort.
		/// </summary>
		private SmartListDataSet _asiDataSet = null;
		/// <summary>
		/// Field name to SmartListColumn for the current data set, rebuilt on each refresh.
		/// </summary>
		private Hashtable _asiColumnsByName = null;
		private SmartListFavorite _currentFavorite = null;
        public DevExpress.XtraBars.BarButtonItem excelExportButtonNoCurr;
        /// <summary>
        /// Last favorites window button pressed; it is cleared once a save, removal or unsaved
        /// level has been handled.
        /// </summary>
        private DexWindowField _asiLastButtonClicked;
	}
}
