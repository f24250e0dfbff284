/*
 * Lets a user filter transaction detail rows by origin, amount type, date range, account range and
 * project range, then query and show them in a grid inside a host application. RefreshResults
 * checks the criteria and builds a script from named SQL fragments that share one freshly named
 * temp table. A first pass returns a truncation flag and a row count, and above a threshold the
 * user is asked whether to go on. A second pass selects the rows and always drops the temp table.
 * Grid handlers turn currency summaries into custom decimal totals, and clicks on project or
 * document cells run host scripts. GetSearchData and SetSearchData round-trip the criteria and
 * grid layout through a one-row DataTable, and SetSearchData finishes by rerunning the query.
 */
#region Using Directives

using System;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Menu;

using Tamersoft.DexToNET;

using LannoTro.GPFramework;
using LannoTro.XtraGrid;

using AmountType = LannoTro.PT.AmountType;
using TrxCategory = LannoTro.PT.TrxCategory;
using TrxType = LannoTro.PT.TrxType;
#endregion

namespace LannoTro.AA
{
    /// <summary>
    /// Inquiry window that lists the transaction details matching the selected criteria.
    /// </summary>
    public class DetailInquiryForm : BaseToolbaredForm
    {
        #region Private Constants
        /// <summary>
        /// RefreshResults compares the count from its first script pass against this limit with a
        /// strict greater-than. A count of 2500 loads without asking, while 2501 shows a Yes/No
        /// prompt first. Declining still runs the cleanup part of the script but binds nothing to
        /// the grid.
        /// </summary>
        private const int MAX_RECORDS_BEFORE_PROMPT = 2500;
        #endregion

        #region Standard Summaries
        /// <summary>
        /// These four group-footer summaries are built in InitializeComponent with type Custom and
        /// tag "CurrencySum", so detailView_CustomSummaryCalculate totals them as decimals. They
        /// are kept as fields so they can be removed by reference and added again around layout
        /// save and restore.
        /// </summary>
        private DevExpress.XtraGrid.GridGroupSummaryItem SumAmount;
        private DevExpress.XtraGrid.GridGroupSummaryItem SumNetAmount;
        private DevExpress.XtraGrid.GridGroupSummaryItem SumCredit;
        private DevExpress.XtraGrid.GridGroupSummaryItem SumDebit;
        #endregion

        #region Standard Designer generated code

        private DevExpress.XtraGrid.GridControl detailGridControl;
        private DevExpress.XtraGrid.Columns.GridColumn projectIdColumn;
        private DevExpress.XtraGrid.Views.Grid.GridView detailView;
        private DevExpress.XtraGrid.Columns.GridColumn trxAmountColumn;
        private DevExpress.XtraGrid.Columns.GridColumn trxTypeColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit trxTypeLookUpEdit;
        private DevExpress.XtraGrid.Columns.GridColumn docDateColumn;
        private DevExpress.XtraGrid.Columns.GridColumn docNumberColumn;
        private DevExpress.XtraGrid.Columns.GridColumn docTypeColumn;
        private DevExpress.XtraGrid.Columns.GridColumn origMasterIdColumn;
        private DevExpress.XtraGrid.Columns.GridColumn amountTypeColumn;
        private DevExpress.XtraGrid.Columns.GridColumn descriptionColumn;
        private DevExpress.XtraGrid.Columns.GridColumn workOrderNumberColumn;
        private DevExpress.XtraGrid.Columns.GridColumn proposalNumberColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit amountTypeLookUpEdit;
        private DevExpress.XtraGrid.Columns.GridColumn breakdownCodeColumn;
        private DevExpress.XtraGrid.Columns.GridColumn glPostDateColumn;
        private DevExpress.XtraGrid.Columns.GridColumn hoursWorkedColumn;
        private DevExpress.XtraGrid.Columns.GridColumn voidedColumn;
        private DevExpress.XtraGrid.Columns.GridColumn accountNumberColumn;
        private DevExpress.XtraGrid.Columns.GridColumn sequenceLineColumn;
        private System.Windows.Forms.Panel criteriaPanel;
        private System.Windows.Forms.Panel gridPanel;
        private System.Windows.Forms.GroupBox projectGroupBox;
        private DevExpress.XtraEditors.TextEdit projectFromTextEdit;
        private System.Windows.Forms.Label projectToLabel;
        private DevExpress.XtraEditors.TextEdit projectToTextEdit;
        private System.Windows.Forms.GroupBox accountGroupBox;
        private DevExpress.XtraEditors.TextEdit accountFromTextEdit;
        private System.Windows.Forms.Label accountToLabel;
        private DevExpress.XtraEditors.TextEdit accountToTextEdit;
        private System.Windows.Forms.GroupBox amountTypeGroupBox;
        private DevExpress.XtraEditors.CheckEdit amountTypeCashCheckBox;
        private DevExpress.XtraEditors.CheckEdit amountTypeExpenseCheckBox;
        private DevExpress.XtraEditors.CheckEdit amountTypeRevenueCheckBox;
        private System.Windows.Forms.GroupBox originGroupBox;
        private DevExpress.XtraEditors.CheckEdit includeHistoryCheckBox;
        private DevExpress.XtraEditors.CheckEdit includeOpenCheckBox;
        private DevExpress.XtraEditors.CheckEdit includeWorkCheckBox;
        private System.Windows.Forms.GroupBox dateGroupBox;
        private DevExpress.XtraEditors.DateEdit dateFromDatePicker;
        private DevExpress.XtraEditors.DateEdit dateToDatePicker;
        private System.Windows.Forms.Label dateToLabel;
        private System.Windows.Forms.Splitter verticalSplitter;
        private DevExpress.XtraPrinting.PrintingSystem printingSystem;
        private DevExpress.XtraPrinting.PrintableComponentLink gridPrintLink;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit checkEdit;
        /// <summary>
        /// ShowGridMenu and GridMenuItemClick treat a column as a money column only when its
        /// ColumnEdit is this item or NetAmountEdit, CreditEdit or DebitEdit. The test compares
        /// object identity. A new money column must use one of these four items to get the currency
        /// summary handling.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit currencyEdit;
        private DevExpress.XtraEditors.CheckEdit accountAllRadioButton;
        private DevExpress.XtraEditors.CheckEdit accountFromRadioButton;
        private DevExpress.XtraEditors.SimpleButton accountFromLookupButton;
        private DevExpress.XtraEditors.SimpleButton accountToLookupButton;
        private DevExpress.XtraEditors.SimpleButton projectFromLookupButton;
        private DevExpress.XtraEditors.SimpleButton projectToLookupButton;
        private DevExpress.XtraEditors.CheckEdit dateFromRadioButton;
        private DevExpress.XtraEditors.CheckEdit dateAllRadioButton;
        private DevExpress.XtraEditors.CheckEdit projectFromRadioButton;
        private DevExpress.XtraEditors.CheckEdit projectAllRadioButton;
        private DevExpress.XtraEditors.StyleController editStyleController;
        private DevExpress.XtraGrid.Columns.GridColumn trxOriginColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit trxOriginLookUpEdit;
        private DevExpress.XtraGrid.Columns.GridColumn fiscalYearColumn;
        private DevExpress.XtraGrid.Columns.GridColumn fiscalPeriodColumn;
        private DevExpress.XtraGrid.Columns.GridColumn categoryColumn;
        private DevExpress.XtraGrid.Columns.GridColumn debitColumn;
        private DevExpress.XtraGrid.Columns.GridColumn creditColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit trxCategoryLookUpEdit;
        private DevExpress.XtraGrid.Columns.GridColumn journalEntryColumn;
        private System.Windows.Forms.Label dividerLine;
        private System.Windows.Forms.ToolBar bottomRightToolbar;
        private DevExpress.XtraGrid.Columns.GridColumn netAmountColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit NetAmountEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit CreditEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit DebitEdit;

        /// <summary>
        /// The printing system, the print link and the edit style controller are created with this
        /// container. They are released when Dispose disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the criteria panel, the splitter and the grid panel, and defines the columns with
        /// their field names. The grid's only view is detailView, sorted by account ascending and
        /// not editable. The four standard group summaries are attached during view setup by
        /// calling AddStandardGroupSummaries, so they exist from construction onward. Money columns
        /// get a Custom display format type here, and Load supplies the actual formatter. Every
        /// form, toolbar, editor and grid event handler used below is wired here, including
        /// LoadedInHostApplication.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailInquiryForm));
            this.detailGridControl = new DevExpress.XtraGrid.GridControl();
            this.detailView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.accountNumberColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.trxAmountColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.currencyEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.NetAmountEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.CreditEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.DebitEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.netAmountColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.amountTypeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.amountTypeLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.breakdownCodeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.categoryColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.trxCategoryLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.creditColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.debitColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.descriptionColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.docDateColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.docNumberColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.docTypeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.fiscalPeriodColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.fiscalYearColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.hoursWorkedColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.origMasterIdColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.trxOriginColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.trxOriginLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.glPostDateColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.projectIdColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.proposalNumberColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.trxTypeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.trxTypeLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.voidedColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.checkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.workOrderNumberColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.sequenceLineColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.journalEntryColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.criteriaPanel = new System.Windows.Forms.Panel();
            this.projectGroupBox = new System.Windows.Forms.GroupBox();
            this.projectFromTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.editStyleController = new DevExpress.XtraEditors.StyleController(this.components);
            this.projectToLabel = new System.Windows.Forms.Label();
            this.projectToTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.projectFromLookupButton = new DevExpress.XtraEditors.SimpleButton();
            this.projectToLookupButton = new DevExpress.XtraEditors.SimpleButton();
            this.projectFromRadioButton = new DevExpress.XtraEditors.CheckEdit();
            this.projectAllRadioButton = new DevExpress.XtraEditors.CheckEdit();
            this.accountGroupBox = new System.Windows.Forms.GroupBox();
            this.accountToTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.accountFromTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.accountFromRadioButton = new DevExpress.XtraEditors.CheckEdit();
            this.accountToLabel = new System.Windows.Forms.Label();
            this.accountAllRadioButton = new DevExpress.XtraEditors.CheckEdit();
            this.accountFromLookupButton = new DevExpress.XtraEditors.SimpleButton();
            this.accountToLookupButton = new DevExpress.XtraEditors.SimpleButton();
            this.amountTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.amountTypeCashCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.amountTypeExpenseCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.amountTypeRevenueCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.originGroupBox = new System.Windows.Forms.GroupBox();
            this.includeOpenCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.includeHistoryCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.includeWorkCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.dateGroupBox = new System.Windows.Forms.GroupBox();
            this.dateFromDatePicker = new DevExpress.XtraEditors.DateEdit();
            this.dateToDatePicker = new DevExpress.XtraEditors.DateEdit();
            this.dateToLabel = new System.Windows.Forms.Label();
            this.dateFromRadioButton = new DevExpress.XtraEditors.CheckEdit();
            this.dateAllRadioButton = new DevExpress.XtraEditors.CheckEdit();
            this.gridPanel = new System.Windows.Forms.Panel();
            this.bottomRightToolbar = new System.Windows.Forms.ToolBar();
            this.dividerLine = new System.Windows.Forms.Label();
            this.verticalSplitter = new System.Windows.Forms.Splitter();
            this.printingSystem = new DevExpress.XtraPrinting.PrintingSystem(this.components);
            this.gridPrintLink = new DevExpress.XtraPrinting.PrintableComponentLink(this.components);
            this.SumAmount = new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Custom, "AMOUNT", this.trxAmountColumn, "", "CurrencySum");
            this.SumNetAmount = new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Custom, "NETAMOUNT", this.netAmountColumn, "", "CurrencySum");
            this.SumCredit = new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Custom, "CREDIT", this.creditColumn, "", "CurrencySum");
            this.SumDebit = new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Custom, "DEBIT", this.debitColumn, "", "CurrencySum");
            this.toolbarPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.currencyEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trxCategoryLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trxOriginLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trxTypeLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NetAmountEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CreditEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DebitEdit)).BeginInit();
            this.criteriaPanel.SuspendLayout();
            this.projectGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectFromTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editStyleController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectToTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectFromRadioButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectAllRadioButton.Properties)).BeginInit();
            this.accountGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accountToTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountFromTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountFromRadioButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountAllRadioButton.Properties)).BeginInit();
            this.amountTypeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeCashCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeExpenseCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeRevenueCheckBox.Properties)).BeginInit();
            this.originGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.includeOpenCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.includeHistoryCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.includeWorkCheckBox.Properties)).BeginInit();
            this.dateGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateFromDatePicker.Properties.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateFromDatePicker.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateToDatePicker.Properties.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateToDatePicker.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateFromRadioButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateAllRadioButton.Properties)).BeginInit();
            this.gridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPrintLink.ImageCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // toolbarPanel
            // 
            this.toolbarPanel.Size = new System.Drawing.Size(723, 30);
            // 
            // topLeftToolBar
            // 
            this.topLeftToolBar.Location = new System.Drawing.Point(0, 0);
            this.topLeftToolBar.Size = new System.Drawing.Size(667, 30);
            this.topLeftToolBar.TabIndex = 0;
            this.topLeftToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
            // 
            // topRightToolbar
            // 
            this.topRightToolbar.Location = new System.Drawing.Point(667, 0);
            this.topRightToolbar.Size = new System.Drawing.Size(56, 30);
            this.topRightToolbar.TabIndex = 1;
            this.topRightToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
            // 
            // detailGridControl
            // 
            this.detailGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.detailGridControl.Location = new System.Drawing.Point(6, 0);
            this.detailGridControl.MainView = this.detailView;
            this.detailGridControl.Name = "detailGridControl";
            this.detailGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.trxOriginLookUpEdit,
            this.trxTypeLookUpEdit,
            this.amountTypeLookUpEdit,
            this.checkEdit,
            this.currencyEdit,
            this.trxCategoryLookUpEdit,
            this.NetAmountEdit,
            this.CreditEdit,
            this.DebitEdit});
            this.detailGridControl.Size = new System.Drawing.Size(711, 257);
            this.detailGridControl.TabIndex = 6;
            this.detailGridControl.TabStop = false;
            this.detailGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.detailView});
            // 
            // detailView
            // 
            this.detailView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.detailView.Appearance.FixedLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.detailView.Appearance.FixedLine.Options.UseBackColor = true;
            this.detailView.Appearance.OddRow.BackColor = System.Drawing.SystemColors.ControlLight;
            this.detailView.Appearance.OddRow.BackColor2 = System.Drawing.Color.White;
            this.detailView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
            this.detailView.Appearance.OddRow.Options.UseBackColor = true;
            this.detailView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.accountNumberColumn,
            this.trxAmountColumn,
            this.netAmountColumn,
            this.amountTypeColumn,
            this.breakdownCodeColumn,
            this.categoryColumn,
            this.creditColumn,
            this.debitColumn,
            this.descriptionColumn,
            this.docDateColumn,
            this.docNumberColumn,
            this.docTypeColumn,
            this.fiscalPeriodColumn,
            this.fiscalYearColumn,
            this.hoursWorkedColumn,
            this.origMasterIdColumn,
            this.trxOriginColumn,
            this.glPostDateColumn,
            this.projectIdColumn,
            this.proposalNumberColumn,
            this.trxTypeColumn,
            this.voidedColumn,
            this.workOrderNumberColumn,
            this.sequenceLineColumn,
            this.journalEntryColumn});
            this.detailView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.detailView.GridControl = this.detailGridControl;
            this.detailView.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.VisibleAlways;
            AddStandardGroupSummaries();
            this.detailView.Name = "detailView";
            this.detailView.OptionsBehavior.AllowIncrementalSearch = true;
            this.detailView.OptionsBehavior.Editable = false;
            this.detailView.OptionsFilter.UseNewCustomFilterDialog = true;
            this.detailView.OptionsLayout.StoreAllOptions = true;
            this.detailView.OptionsLayout.StoreAppearance = true;
            this.detailView.OptionsPrint.ExpandAllGroups = false;
            this.detailView.OptionsPrint.PrintDetails = true;
            this.detailView.OptionsPrint.PrintFilterInfo = true;
            this.detailView.OptionsPrint.PrintHorzLines = false;
            this.detailView.OptionsPrint.PrintVertLines = false;
            this.detailView.OptionsPrint.UsePrintStyles = true;
            this.detailView.OptionsView.ColumnAutoWidth = false;
            this.detailView.OptionsView.ShowFooter = true;
            this.detailView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.accountNumberColumn, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.detailView.GridMenuItemClick += new DevExpress.XtraGrid.Views.Grid.GridMenuItemClickEventHandler(this.detailView_GridMenuItemClick);
            this.detailView.ShowGridMenu += new DevExpress.XtraGrid.Views.Grid.GridMenuEventHandler(this.detailView_ShowGridMenu);
            this.detailView.CustomSummaryCalculate += new DevExpress.Data.CustomSummaryEventHandler(this.detailView_CustomSummaryCalculate);
            this.detailView.ShowCustomizationForm += new System.EventHandler(this.detailView_ShowCustomizationForm);
            this.detailView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.detailView_MouseMove);
            this.detailView.Click += new System.EventHandler(this.detailView_Click);
            // 
            // accountNumberColumn
            // 
            this.accountNumberColumn.Caption = "Account";
            this.accountNumberColumn.FieldName = "ACTNUMST";
            this.accountNumberColumn.Name = "accountNumberColumn";
            this.accountNumberColumn.Visible = true;
            this.accountNumberColumn.VisibleIndex = 0;
            this.accountNumberColumn.Width = 95;
            // 
            // trxAmountColumn
            // 
            this.trxAmountColumn.Caption = "Amount";
            this.trxAmountColumn.ColumnEdit = this.currencyEdit;
            this.trxAmountColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.trxAmountColumn.FieldName = "AMOUNT";
            this.trxAmountColumn.Name = "trxAmountColumn";
            this.trxAmountColumn.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Custom, "AMOUNT", "", "CurrencySum")});
            this.trxAmountColumn.Visible = true;
            this.trxAmountColumn.VisibleIndex = 5;
            this.trxAmountColumn.Width = 122;
            // 
            // currencyEdit
            // 
            this.currencyEdit.AutoHeight = false;
            this.currencyEdit.Name = "currencyEdit";
            // 
            // NetAmountEdit
            // 
            this.NetAmountEdit.AutoHeight = false;
            this.NetAmountEdit.Name = "NetAmountEdit";
            // 
            // CreditEdit
            // 
            this.CreditEdit.AutoHeight = false;
            this.CreditEdit.Name = "CreditEdit";
            // 
            // DebitEdit
            // 
            this.DebitEdit.AutoHeight = false;
            this.DebitEdit.Name = "DebitEdit";
            // 
            // netAmountColumn
            // 
            this.netAmountColumn.Caption = "Net Amount";
            this.netAmountColumn.ColumnEdit = this.NetAmountEdit;
            this.netAmountColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.netAmountColumn.FieldName = "NETAMOUNT";
            this.netAmountColumn.Name = "netAmountColumn";
            this.netAmountColumn.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Custom, "NETAMOUNT", "", "CurrencySum")});
            this.netAmountColumn.Width = 122;
            // 
            // amountTypeColumn
            // 
            this.amountTypeColumn.Caption = "Amount Type";
            this.amountTypeColumn.ColumnEdit = this.amountTypeLookUpEdit;
            this.amountTypeColumn.FieldName = "AMOUNTTYPE";
            this.amountTypeColumn.Name = "amountTypeColumn";
            this.amountTypeColumn.Visible = true;
            this.amountTypeColumn.VisibleIndex = 4;
            this.amountTypeColumn.Width = 78;
            // 
            // amountTypeLookUpEdit
            // 
            this.amountTypeLookUpEdit.AutoHeight = false;
            this.amountTypeLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.amountTypeLookUpEdit.Name = "amountTypeLookUpEdit";
            // 
            // breakdownCodeColumn
            // 
            this.breakdownCodeColumn.Caption = "Breakdown Code";
            this.breakdownCodeColumn.FieldName = "BREAKDOWNCODE";
            this.breakdownCodeColumn.Name = "breakdownCodeColumn";
            this.breakdownCodeColumn.Width = 97;
            // 
            // categoryColumn
            // 
            this.categoryColumn.Caption = "Category";
            this.categoryColumn.ColumnEdit = this.trxCategoryLookUpEdit;
            this.categoryColumn.FieldName = "CATEGORY";
            this.categoryColumn.Name = "categoryColumn";
            // 
            // trxCategoryLookUpEdit
            // 
            this.trxCategoryLookUpEdit.AutoHeight = false;
            this.trxCategoryLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.trxCategoryLookUpEdit.Name = "trxCategoryLookUpEdit";
            // 
            // creditColumn
            // 
            this.creditColumn.Caption = "Credit";
            this.creditColumn.ColumnEdit = this.CreditEdit;
            this.creditColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.creditColumn.FieldName = "CREDIT";
            this.creditColumn.Name = "creditColumn";
            this.creditColumn.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Custom, "CREDIT", "", "CurrencySum")});
            this.creditColumn.Visible = true;
            this.creditColumn.VisibleIndex = 7;
            this.creditColumn.Width = 122;
            // 
            // debitColumn
            // 
            this.debitColumn.Caption = "Debit";
            this.debitColumn.ColumnEdit = this.DebitEdit;
            this.debitColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.debitColumn.FieldName = "DEBIT";
            this.debitColumn.Name = "debitColumn";
            this.debitColumn.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Custom, "DEBIT", "", "CurrencySum")});
            this.debitColumn.Visible = true;
            this.debitColumn.VisibleIndex = 6;
            this.debitColumn.Width = 122;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.Caption = "Description";
            this.descriptionColumn.FieldName = "DESCRIPTION";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.Width = 68;
            // 
            // docDateColumn
            // 
            this.docDateColumn.Caption = "Doc Date";
            this.docDateColumn.FieldName = "DOCDATE";
            this.docDateColumn.Name = "docDateColumn";
            this.docDateColumn.Width = 89;
            // 
            // docNumberColumn
            // 
            this.docNumberColumn.AppearanceCell.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Underline);
            this.docNumberColumn.AppearanceCell.ForeColor = System.Drawing.Color.Blue;
            this.docNumberColumn.AppearanceCell.Options.UseFont = true;
            this.docNumberColumn.AppearanceCell.Options.UseForeColor = true;
            this.docNumberColumn.Caption = "Doc Number";
            this.docNumberColumn.FieldName = "DOCNUMBER";
            this.docNumberColumn.Name = "docNumberColumn";
            this.docNumberColumn.Visible = true;
            this.docNumberColumn.VisibleIndex = 2;
            this.docNumberColumn.Width = 105;
            // 
            // docTypeColumn
            // 
            this.docTypeColumn.Caption = "Doc Type";
            this.docTypeColumn.FieldName = "DOCTYPE";
            this.docTypeColumn.Name = "docTypeColumn";
            this.docTypeColumn.Width = 90;
            // 
            // fiscalPeriodColumn
            // 
            this.fiscalPeriodColumn.Caption = "Fiscal Period";
            this.fiscalPeriodColumn.FieldName = "FISCALPERIOD";
            this.fiscalPeriodColumn.Name = "fiscalPeriodColumn";
            this.fiscalPeriodColumn.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // fiscalYearColumn
            // 
            this.fiscalYearColumn.Caption = "Fiscal Year";
            this.fiscalYearColumn.FieldName = "FISCALYEAR";
            this.fiscalYearColumn.Name = "fiscalYearColumn";
            this.fiscalYearColumn.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // hoursWorkedColumn
            // 
            this.hoursWorkedColumn.Caption = "Hours Worked";
            this.hoursWorkedColumn.DisplayFormat.FormatString = "###,##0.00";
            this.hoursWorkedColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.hoursWorkedColumn.FieldName = "HOURSWORKED";
            this.hoursWorkedColumn.Name = "hoursWorkedColumn";
            this.hoursWorkedColumn.Width = 83;
            // 
            // origMasterIdColumn
            // 
            this.origMasterIdColumn.Caption = "Master ID";
            this.origMasterIdColumn.FieldName = "ORIGMASTERID";
            this.origMasterIdColumn.Name = "origMasterIdColumn";
            this.origMasterIdColumn.Width = 117;
            // 
            // trxOriginColumn
            // 
            this.trxOriginColumn.Caption = "Origin";
            this.trxOriginColumn.ColumnEdit = this.trxOriginLookUpEdit;
            this.trxOriginColumn.FieldName = "TRXORIGIN";
            this.trxOriginColumn.Name = "trxOriginColumn";
            this.trxOriginColumn.Width = 73;
            // 
            // trxOriginLookUpEdit
            // 
            this.trxOriginLookUpEdit.AutoHeight = false;
            this.trxOriginLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.trxOriginLookUpEdit.Name = "trxOriginLookUpEdit";
            // 
            // glPostDateColumn
            // 
            this.glPostDateColumn.Caption = "Posting Date";
            this.glPostDateColumn.FieldName = "GLPOSTDT";
            this.glPostDateColumn.Name = "glPostDateColumn";
            this.glPostDateColumn.Width = 79;
            // 
            // projectIdColumn
            // 
            this.projectIdColumn.AppearanceCell.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Underline);
            this.projectIdColumn.AppearanceCell.ForeColor = System.Drawing.Color.Blue;
            this.projectIdColumn.AppearanceCell.Options.UseFont = true;
            this.projectIdColumn.AppearanceCell.Options.UseForeColor = true;
            this.projectIdColumn.Caption = "Project ID";
            this.projectIdColumn.FieldName = "PROJECTID";
            this.projectIdColumn.Name = "projectIdColumn";
            this.projectIdColumn.Visible = true;
            this.projectIdColumn.VisibleIndex = 1;
            this.projectIdColumn.Width = 61;
            // 
            // proposalNumberColumn
            // 
            this.proposalNumberColumn.Caption = "Proposal Number";
            this.proposalNumberColumn.FieldName = "PROPOSALNUMBER";
            this.proposalNumberColumn.Name = "proposalNumberColumn";
            this.proposalNumberColumn.Width = 98;
            // 
            // trxTypeColumn
            // 
            this.trxTypeColumn.Caption = "Transaction Type";
            this.trxTypeColumn.ColumnEdit = this.trxTypeLookUpEdit;
            this.trxTypeColumn.FieldName = "TRXTYPE";
            this.trxTypeColumn.Name = "trxTypeColumn";
            this.trxTypeColumn.Visible = true;
            this.trxTypeColumn.VisibleIndex = 3;
            this.trxTypeColumn.Width = 98;
            // 
            // trxTypeLookUpEdit
            // 
            this.trxTypeLookUpEdit.AutoHeight = false;
            this.trxTypeLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.trxTypeLookUpEdit.Name = "trxTypeLookUpEdit";
            // 
            // voidedColumn
            // 
            this.voidedColumn.Caption = "Voided";
            this.voidedColumn.ColumnEdit = this.checkEdit;
            this.voidedColumn.FieldName = "VOIDED";
            this.voidedColumn.Name = "voidedColumn";
            this.voidedColumn.Width = 47;
            // 
            // checkEdit
            // 
            this.checkEdit.AutoHeight = false;
            this.checkEdit.Name = "checkEdit";
            // 
            // workOrderNumberColumn
            // 
            this.workOrderNumberColumn.Caption = "Work Order Number";
            this.workOrderNumberColumn.FieldName = "WORKORDERNUMBER";
            this.workOrderNumberColumn.Name = "workOrderNumberColumn";
            this.workOrderNumberColumn.Width = 112;
            // 
            // sequenceLineColumn
            // 
            this.sequenceLineColumn.Caption = "Sequence Line";
            this.sequenceLineColumn.FieldName = "SEQLINE";
            this.sequenceLineColumn.Name = "sequenceLineColumn";
            this.sequenceLineColumn.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // journalEntryColumn
            // 
            this.journalEntryColumn.Caption = "Journal Entry";
            this.journalEntryColumn.FieldName = "JRNENTRY";
            this.journalEntryColumn.Name = "journalEntryColumn";
            this.journalEntryColumn.OptionsColumn.AllowFocus = false;
            this.journalEntryColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.journalEntryColumn.OptionsColumn.AllowMove = false;
            this.journalEntryColumn.OptionsColumn.AllowSize = false;
            this.journalEntryColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.journalEntryColumn.OptionsColumn.ShowInCustomizationForm = false;
            this.journalEntryColumn.OptionsFilter.AllowFilter = false;
            // 
            // criteriaPanel
            // 
            this.criteriaPanel.AutoScroll = true;
            this.criteriaPanel.Controls.Add(this.projectGroupBox);
            this.criteriaPanel.Controls.Add(this.accountGroupBox);
            this.criteriaPanel.Controls.Add(this.amountTypeGroupBox);
            this.criteriaPanel.Controls.Add(this.originGroupBox);
            this.criteriaPanel.Controls.Add(this.dateGroupBox);
            this.criteriaPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.criteriaPanel.Location = new System.Drawing.Point(0, 30);
            this.criteriaPanel.Name = "criteriaPanel";
            this.criteriaPanel.Size = new System.Drawing.Size(723, 119);
            this.criteriaPanel.TabIndex = 7;
            // 
            // projectGroupBox
            // 
            this.projectGroupBox.Controls.Add(this.projectFromTextEdit);
            this.projectGroupBox.Controls.Add(this.projectToLabel);
            this.projectGroupBox.Controls.Add(this.projectToTextEdit);
            this.projectGroupBox.Controls.Add(this.projectFromLookupButton);
            this.projectGroupBox.Controls.Add(this.projectToLookupButton);
            this.projectGroupBox.Controls.Add(this.projectFromRadioButton);
            this.projectGroupBox.Controls.Add(this.projectAllRadioButton);
            this.projectGroupBox.Location = new System.Drawing.Point(7, 79);
            this.projectGroupBox.Name = "projectGroupBox";
            this.projectGroupBox.Size = new System.Drawing.Size(709, 37);
            this.projectGroupBox.TabIndex = 11;
            this.projectGroupBox.TabStop = false;
            this.projectGroupBox.Text = "Project ID";
            // 
            // projectFromTextEdit
            // 
            this.projectFromTextEdit.EditValue = "";
            this.projectFromTextEdit.Location = new System.Drawing.Point(102, 13);
            this.projectFromTextEdit.Name = "projectFromTextEdit";
            this.projectFromTextEdit.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.projectFromTextEdit.Properties.MaxLength = 15;
            this.projectFromTextEdit.Size = new System.Drawing.Size(251, 20);
            this.projectFromTextEdit.StyleController = this.editStyleController;
            this.projectFromTextEdit.TabIndex = 2;
            this.projectFromTextEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.projectTextEdit_KeyDown);
            this.projectFromTextEdit.Leave += new System.EventHandler(this.projectFromTextEdit_Leave);
            // 
            // projectToLabel
            // 
            this.projectToLabel.AutoSize = true;
            this.projectToLabel.Location = new System.Drawing.Point(396, 16);
            this.projectToLabel.Name = "projectToLabel";
            this.projectToLabel.Size = new System.Drawing.Size(23, 13);
            this.projectToLabel.TabIndex = 3;
            this.projectToLabel.Text = "To:";
            // 
            // projectToTextEdit
            // 
            this.projectToTextEdit.EditValue = "";
            this.projectToTextEdit.Location = new System.Drawing.Point(420, 13);
            this.projectToTextEdit.Name = "projectToTextEdit";
            this.projectToTextEdit.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.projectToTextEdit.Properties.MaxLength = 15;
            this.projectToTextEdit.Size = new System.Drawing.Size(251, 20);
            this.projectToTextEdit.StyleController = this.editStyleController;
            this.projectToTextEdit.TabIndex = 4;
            this.projectToTextEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.projectTextEdit_KeyDown);
            // 
            // projectFromLookupButton
            // 
            this.projectFromLookupButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.projectFromLookupButton.Location = new System.Drawing.Point(352, 12);
            this.projectFromLookupButton.Name = "projectFromLookupButton";
            this.projectFromLookupButton.Size = new System.Drawing.Size(21, 21);
            this.projectFromLookupButton.TabIndex = 10;
            this.projectFromLookupButton.TabStop = false;
            this.projectFromLookupButton.Click += new System.EventHandler(this.projectLookupButton_Click);
            // 
            // projectToLookupButton
            // 
            this.projectToLookupButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.projectToLookupButton.Location = new System.Drawing.Point(670, 12);
            this.projectToLookupButton.Name = "projectToLookupButton";
            this.projectToLookupButton.Size = new System.Drawing.Size(21, 21);
            this.projectToLookupButton.TabIndex = 11;
            this.projectToLookupButton.TabStop = false;
            this.projectToLookupButton.Click += new System.EventHandler(this.projectLookupButton_Click);
            // 
            // projectFromRadioButton
            // 
            this.projectFromRadioButton.Location = new System.Drawing.Point(48, 13);
            this.projectFromRadioButton.Name = "projectFromRadioButton";
            this.projectFromRadioButton.Properties.Caption = "From:";
            this.projectFromRadioButton.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.projectFromRadioButton.Size = new System.Drawing.Size(64, 19);
            this.projectFromRadioButton.TabIndex = 1;
            this.projectFromRadioButton.CheckedChanged += new System.EventHandler(this.projectRadioButton_CheckedChanged);
            this.projectFromRadioButton.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.projectRadioButton_EditValueChanging);
            // 
            // projectAllRadioButton
            // 
            this.projectAllRadioButton.Location = new System.Drawing.Point(8, 13);
            this.projectAllRadioButton.Name = "projectAllRadioButton";
            this.projectAllRadioButton.Properties.Caption = "All";
            this.projectAllRadioButton.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.projectAllRadioButton.Size = new System.Drawing.Size(48, 19);
            this.projectAllRadioButton.TabIndex = 0;
            this.projectAllRadioButton.CheckedChanged += new System.EventHandler(this.projectRadioButton_CheckedChanged);
            this.projectAllRadioButton.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.projectRadioButton_EditValueChanging);
            // 
            // accountGroupBox
            // 
            this.accountGroupBox.Controls.Add(this.accountToTextEdit);
            this.accountGroupBox.Controls.Add(this.accountFromTextEdit);
            this.accountGroupBox.Controls.Add(this.accountFromRadioButton);
            this.accountGroupBox.Controls.Add(this.accountToLabel);
            this.accountGroupBox.Controls.Add(this.accountAllRadioButton);
            this.accountGroupBox.Controls.Add(this.accountFromLookupButton);
            this.accountGroupBox.Controls.Add(this.accountToLookupButton);
            this.accountGroupBox.Location = new System.Drawing.Point(7, 40);
            this.accountGroupBox.Name = "accountGroupBox";
            this.accountGroupBox.Size = new System.Drawing.Size(709, 37);
            this.accountGroupBox.TabIndex = 9;
            this.accountGroupBox.TabStop = false;
            this.accountGroupBox.Text = "Account";
            // 
            // accountToTextEdit
            // 
            this.accountToTextEdit.EditValue = "";
            this.accountToTextEdit.Location = new System.Drawing.Point(420, 13);
            this.accountToTextEdit.Name = "accountToTextEdit";
            this.accountToTextEdit.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.accountToTextEdit.Size = new System.Drawing.Size(251, 20);
            this.accountToTextEdit.StyleController = this.editStyleController;
            this.accountToTextEdit.TabIndex = 4;
            this.accountToTextEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.accountTextEdit_KeyDown);
            // 
            // accountFromTextEdit
            // 
            this.accountFromTextEdit.EditValue = "";
            this.accountFromTextEdit.Location = new System.Drawing.Point(102, 13);
            this.accountFromTextEdit.Name = "accountFromTextEdit";
            this.accountFromTextEdit.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.accountFromTextEdit.Size = new System.Drawing.Size(251, 20);
            this.accountFromTextEdit.StyleController = this.editStyleController;
            this.accountFromTextEdit.TabIndex = 2;
            this.accountFromTextEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.accountTextEdit_KeyDown);
            this.accountFromTextEdit.Leave += new System.EventHandler(this.accountFromTextEdit_Leave);
            // 
            // accountFromRadioButton
            // 
            this.accountFromRadioButton.Location = new System.Drawing.Point(48, 13);
            this.accountFromRadioButton.Name = "accountFromRadioButton";
            this.accountFromRadioButton.Properties.Caption = "From:";
            this.accountFromRadioButton.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.accountFromRadioButton.Size = new System.Drawing.Size(64, 19);
            this.accountFromRadioButton.TabIndex = 1;
            this.accountFromRadioButton.CheckedChanged += new System.EventHandler(this.accountRadioButton_CheckedChanged);
            this.accountFromRadioButton.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.accountRadioButton_EditValueChanging);
            // 
            // accountToLabel
            // 
            this.accountToLabel.AutoSize = true;
            this.accountToLabel.Location = new System.Drawing.Point(396, 16);
            this.accountToLabel.Name = "accountToLabel";
            this.accountToLabel.Size = new System.Drawing.Size(23, 13);
            this.accountToLabel.TabIndex = 3;
            this.accountToLabel.Text = "To:";
            // 
            // accountAllRadioButton
            // 
            this.accountAllRadioButton.Location = new System.Drawing.Point(8, 13);
            this.accountAllRadioButton.Name = "accountAllRadioButton";
            this.accountAllRadioButton.Properties.Caption = "All";
            this.accountAllRadioButton.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.accountAllRadioButton.Size = new System.Drawing.Size(48, 19);
            this.accountAllRadioButton.TabIndex = 0;
            this.accountAllRadioButton.CheckedChanged += new System.EventHandler(this.accountRadioButton_CheckedChanged);
            this.accountAllRadioButton.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.accountRadioButton_EditValueChanging);
            // 
            // accountFromLookupButton
            // 
            this.accountFromLookupButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.accountFromLookupButton.Location = new System.Drawing.Point(352, 12);
            this.accountFromLookupButton.Name = "accountFromLookupButton";
            this.accountFromLookupButton.Size = new System.Drawing.Size(21, 21);
            this.accountFromLookupButton.TabIndex = 10;
            this.accountFromLookupButton.TabStop = false;
            this.accountFromLookupButton.Click += new System.EventHandler(this.accountLookupButton_Click);
            // 
            // accountToLookupButton
            // 
            this.accountToLookupButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.accountToLookupButton.Location = new System.Drawing.Point(670, 12);
            this.accountToLookupButton.Name = "accountToLookupButton";
            this.accountToLookupButton.Size = new System.Drawing.Size(21, 21);
            this.accountToLookupButton.TabIndex = 11;
            this.accountToLookupButton.TabStop = false;
            this.accountToLookupButton.Click += new System.EventHandler(this.accountLookupButton_Click);
            // 
            // amountTypeGroupBox
            // 
            this.amountTypeGroupBox.Controls.Add(this.amountTypeCashCheckBox);
            this.amountTypeGroupBox.Controls.Add(this.amountTypeExpenseCheckBox);
            this.amountTypeGroupBox.Controls.Add(this.amountTypeRevenueCheckBox);
            this.amountTypeGroupBox.Location = new System.Drawing.Point(197, 2);
            this.amountTypeGroupBox.Name = "amountTypeGroupBox";
            this.amountTypeGroupBox.Size = new System.Drawing.Size(202, 37);
            this.amountTypeGroupBox.TabIndex = 7;
            this.amountTypeGroupBox.TabStop = false;
            this.amountTypeGroupBox.Text = "Amount Type";
            // 
            // amountTypeCashCheckBox
            // 
            this.amountTypeCashCheckBox.Location = new System.Drawing.Point(146, 13);
            this.amountTypeCashCheckBox.Name = "amountTypeCashCheckBox";
            this.amountTypeCashCheckBox.Properties.Caption = "Cash";
            this.amountTypeCashCheckBox.Size = new System.Drawing.Size(54, 19);
            this.amountTypeCashCheckBox.TabIndex = 2;
            // 
            // amountTypeExpenseCheckBox
            // 
            this.amountTypeExpenseCheckBox.Location = new System.Drawing.Point(76, 13);
            this.amountTypeExpenseCheckBox.Name = "amountTypeExpenseCheckBox";
            this.amountTypeExpenseCheckBox.Properties.Caption = "Expense";
            this.amountTypeExpenseCheckBox.Size = new System.Drawing.Size(74, 19);
            this.amountTypeExpenseCheckBox.TabIndex = 1;
            // 
            // amountTypeRevenueCheckBox
            // 
            this.amountTypeRevenueCheckBox.Location = new System.Drawing.Point(6, 13);
            this.amountTypeRevenueCheckBox.Name = "amountTypeRevenueCheckBox";
            this.amountTypeRevenueCheckBox.Properties.Caption = "Revenue";
            this.amountTypeRevenueCheckBox.Size = new System.Drawing.Size(74, 19);
            this.amountTypeRevenueCheckBox.TabIndex = 0;
            // 
            // originGroupBox
            // 
            this.originGroupBox.Controls.Add(this.includeOpenCheckBox);
            this.originGroupBox.Controls.Add(this.includeHistoryCheckBox);
            this.originGroupBox.Controls.Add(this.includeWorkCheckBox);
            this.originGroupBox.Location = new System.Drawing.Point(7, 2);
            this.originGroupBox.Name = "originGroupBox";
            this.originGroupBox.Size = new System.Drawing.Size(184, 37);
            this.originGroupBox.TabIndex = 6;
            this.originGroupBox.TabStop = false;
            this.originGroupBox.Text = "Origin";
            // 
            // includeOpenCheckBox
            // 
            this.includeOpenCheckBox.Location = new System.Drawing.Point(58, 13);
            this.includeOpenCheckBox.Name = "includeOpenCheckBox";
            this.includeOpenCheckBox.Properties.Caption = "Open";
            this.includeOpenCheckBox.Size = new System.Drawing.Size(59, 19);
            this.includeOpenCheckBox.TabIndex = 1;
            // 
            // includeHistoryCheckBox
            // 
            this.includeHistoryCheckBox.Location = new System.Drawing.Point(115, 13);
            this.includeHistoryCheckBox.Name = "includeHistoryCheckBox";
            this.includeHistoryCheckBox.Properties.Caption = "History";
            this.includeHistoryCheckBox.Size = new System.Drawing.Size(59, 19);
            this.includeHistoryCheckBox.TabIndex = 2;
            // 
            // includeWorkCheckBox
            // 
            this.includeWorkCheckBox.Location = new System.Drawing.Point(6, 13);
            this.includeWorkCheckBox.Name = "includeWorkCheckBox";
            this.includeWorkCheckBox.Properties.Caption = "Work";
            this.includeWorkCheckBox.Size = new System.Drawing.Size(51, 19);
            this.includeWorkCheckBox.TabIndex = 0;
            // 
            // dateGroupBox
            // 
            this.dateGroupBox.Controls.Add(this.dateFromDatePicker);
            this.dateGroupBox.Controls.Add(this.dateToDatePicker);
            this.dateGroupBox.Controls.Add(this.dateToLabel);
            this.dateGroupBox.Controls.Add(this.dateFromRadioButton);
            this.dateGroupBox.Controls.Add(this.dateAllRadioButton);
            this.dateGroupBox.Location = new System.Drawing.Point(405, 2);
            this.dateGroupBox.Name = "dateGroupBox";
            this.dateGroupBox.Size = new System.Drawing.Size(311, 37);
            this.dateGroupBox.TabIndex = 8;
            this.dateGroupBox.TabStop = false;
            this.dateGroupBox.Text = "Date";
            // 
            // dateFromDatePicker
            // 
            this.dateFromDatePicker.EditValue = new System.DateTime(((long)(0)));
            this.dateFromDatePicker.Location = new System.Drawing.Point(102, 13);
            this.dateFromDatePicker.Name = "dateFromDatePicker";
            this.dateFromDatePicker.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateFromDatePicker.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dateFromDatePicker.Size = new System.Drawing.Size(85, 20);
            this.dateFromDatePicker.StyleController = this.editStyleController;
            this.dateFromDatePicker.TabIndex = 2;
            this.dateFromDatePicker.Leave += new System.EventHandler(this.dateFromDatePicker_Leave);
            // 
            // dateToDatePicker
            // 
            this.dateToDatePicker.EditValue = new System.DateTime(((long)(0)));
            this.dateToDatePicker.Location = new System.Drawing.Point(217, 13);
            this.dateToDatePicker.Name = "dateToDatePicker";
            this.dateToDatePicker.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateToDatePicker.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dateToDatePicker.Size = new System.Drawing.Size(85, 20);
            this.dateToDatePicker.StyleController = this.editStyleController;
            this.dateToDatePicker.TabIndex = 4;
            // 
            // dateToLabel
            // 
            this.dateToLabel.AutoSize = true;
            this.dateToLabel.Location = new System.Drawing.Point(193, 16);
            this.dateToLabel.Name = "dateToLabel";
            this.dateToLabel.Size = new System.Drawing.Size(23, 13);
            this.dateToLabel.TabIndex = 3;
            this.dateToLabel.Text = "To:";
            // 
            // dateFromRadioButton
            // 
            this.dateFromRadioButton.Location = new System.Drawing.Point(48, 13);
            this.dateFromRadioButton.Name = "dateFromRadioButton";
            this.dateFromRadioButton.Properties.Caption = "From:";
            this.dateFromRadioButton.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.dateFromRadioButton.Size = new System.Drawing.Size(64, 19);
            this.dateFromRadioButton.TabIndex = 1;
            this.dateFromRadioButton.CheckedChanged += new System.EventHandler(this.dateRadioButton_CheckedChanged);
            this.dateFromRadioButton.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.dateRadioButton_EditValueChanging);
            // 
            // dateAllRadioButton
            // 
            this.dateAllRadioButton.Location = new System.Drawing.Point(8, 13);
            this.dateAllRadioButton.Name = "dateAllRadioButton";
            this.dateAllRadioButton.Properties.Caption = "All";
            this.dateAllRadioButton.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.dateAllRadioButton.Size = new System.Drawing.Size(48, 19);
            this.dateAllRadioButton.TabIndex = 0;
            this.dateAllRadioButton.CheckedChanged += new System.EventHandler(this.dateRadioButton_CheckedChanged);
            this.dateAllRadioButton.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.dateRadioButton_EditValueChanging);
            // 
            // gridPanel
            // 
            this.gridPanel.Controls.Add(this.bottomRightToolbar);
            this.gridPanel.Controls.Add(this.dividerLine);
            this.gridPanel.Controls.Add(this.detailGridControl);
            this.gridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridPanel.Location = new System.Drawing.Point(0, 155);
            this.gridPanel.Name = "gridPanel";
            this.gridPanel.Size = new System.Drawing.Size(723, 289);
            this.gridPanel.TabIndex = 9;
            // 
            // bottomRightToolbar
            // 
            this.bottomRightToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bottomRightToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.bottomRightToolbar.ButtonSize = new System.Drawing.Size(24, 24);
            this.bottomRightToolbar.Dock = System.Windows.Forms.DockStyle.None;
            this.bottomRightToolbar.DropDownArrows = true;
            this.bottomRightToolbar.Location = new System.Drawing.Point(699, 261);
            this.bottomRightToolbar.Name = "bottomRightToolbar";
            this.bottomRightToolbar.ShowToolTips = true;
            this.bottomRightToolbar.Size = new System.Drawing.Size(21, 30);
            this.bottomRightToolbar.TabIndex = 8;
            this.bottomRightToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.bottomRightToolbar_ButtonClick);
            // 
            // dividerLine
            // 
            this.dividerLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dividerLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dividerLine.Location = new System.Drawing.Point(0, 261);
            this.dividerLine.Name = "dividerLine";
            this.dividerLine.Size = new System.Drawing.Size(722, 2);
            this.dividerLine.TabIndex = 7;
            // 
            // verticalSplitter
            // 
            this.verticalSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.verticalSplitter.Location = new System.Drawing.Point(0, 149);
            this.verticalSplitter.MinSize = 0;
            this.verticalSplitter.Name = "verticalSplitter";
            this.verticalSplitter.Size = new System.Drawing.Size(723, 6);
            this.verticalSplitter.TabIndex = 8;
            this.verticalSplitter.TabStop = false;
            this.verticalSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.verticalSplitter_SplitterMoved);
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
            // DetailInquiryForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(723, 444);
            this.Controls.Add(this.gridPanel);
            this.Controls.Add(this.verticalSplitter);
            this.Controls.Add(this.criteriaPanel);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(400, 350);
            this.Name = "DetailInquiryForm";
            this.LoadedInHostApplication += new System.EventHandler(this.DetailInquiryFormLoadedInHostApplication);
            this.Activated += new System.EventHandler(this.DetailInquiryForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DetailInquiryForm_Closing);
            this.Closed += new System.EventHandler(this.DetailInquiryForm_Closed);
            this.Load += new System.EventHandler(this.DetailInquiryForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DetailInquiryForm_KeyDown);
            this.Controls.SetChildIndex(this.toolbarPanel, 0);
            this.Controls.SetChildIndex(this.criteriaPanel, 0);
            this.Controls.SetChildIndex(this.verticalSplitter, 0);
            this.Controls.SetChildIndex(this.gridPanel, 0);
            this.toolbarPanel.ResumeLayout(false);
            this.toolbarPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.currencyEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trxCategoryLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trxOriginLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trxTypeLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NetAmountEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CreditEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DebitEdit)).EndInit();
            this.criteriaPanel.ResumeLayout(false);
            this.projectGroupBox.ResumeLayout(false);
            this.projectGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectFromTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editStyleController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectToTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectFromRadioButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.projectAllRadioButton.Properties)).EndInit();
            this.accountGroupBox.ResumeLayout(false);
            this.accountGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accountToTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountFromTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountFromRadioButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountAllRadioButton.Properties)).EndInit();
            this.amountTypeGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeCashCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeExpenseCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountTypeRevenueCheckBox.Properties)).EndInit();
            this.originGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.includeOpenCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.includeHistoryCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.includeWorkCheckBox.Properties)).EndInit();
            this.dateGroupBox.ResumeLayout(false);
            this.dateGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateFromDatePicker.Properties.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateFromDatePicker.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateToDatePicker.Properties.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateToDatePicker.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateFromRadioButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateAllRadioButton.Properties)).EndInit();
            this.gridPanel.ResumeLayout(false);
            this.gridPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPrintLink.ImageCollection)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposing the designer container also disposes the components registered with it, such
        /// as printingSystem, gridPrintLink and editStyleController. The base form is disposed
        /// afterwards in both the disposing and finalizing paths.
        /// </summary>
        protected override void Dispose(bool disposing)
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

        #endregion

        #region Private Fields

        /// <summary>
        /// Records whether the hand cursor is currently set on the grid. detailView_MouseMove uses
        /// it to assign the cursor only when the pointer enters or leaves a zoomable cell, not on
        /// every mouse move.
        /// </summary>
        private bool zoomCursorShowing = false;

        /// <summary>
        /// Set in Load from ThisApplication.PTVersion. ZoomDocument compares it with a fixed
        /// version to choose which zoom script text to run.
        /// </summary>
        private System.Version _ptVersion = null;

        /// <summary>
        /// Captures the criteria panel's designer height during Load.
        /// verticalSplitter_SplitterMoved clamps the panel back to this value whenever it is
        /// dragged taller.
        /// </summary>
        private int _criteriaPanelMaxHeight;

        private System.Windows.Forms.HelpProvider _helpProvider;

        /// <summary>
        /// ToolBar_ButtonClick identifies the clicked button by comparing references against these
        /// fields. They must keep pointing at the exact instances the constructor creates.
        /// </summary>
        private System.Windows.Forms.ToolBarButton clearToolBarButton;
        private System.Windows.Forms.ToolBarButton refreshToolBarButton;
        private System.Windows.Forms.ToolBarButton exportToolBarButton;
        private System.Windows.Forms.ToolBarButton favoritesToolBarButton;
        private System.Windows.Forms.ToolBarButton printToolBarButton;
        private System.Windows.Forms.ToolBarButton printPreviewToolBarButton;
        private System.Windows.Forms.ToolBarButton helpToolBarButton;

        #endregion Private Fields

        #region Public Fields

        /// <summary>
        /// The Clear toolbar action resets this to an empty string. It is public so code outside
        /// the class can read or set it.
        /// </summary>
        public string _Favorite = string.Empty;

        /// <summary>
        /// Favorites replaces this with a new FavoritesForm, built with this form, each time it
        /// runs.
        /// </summary>
        public FavoritesForm FavForm;

        #endregion Public Fields

        #region Constructors

        /// <summary>
        /// InitializeComponent runs first because everything below refers to designer-created
        /// controls. Toolbar buttons appear in the order they are created, with separators placed
        /// between groups. Each button the click handler must recognise is stored in a field.
        /// </summary>
        public DetailInquiryForm()
        {
            InitializeComponent();

            // Set the help provider
            _helpProvider = new System.Windows.Forms.HelpProvider();
            // F1 on this form opens the named help file at the topic whose keyword is set below.
            // The help toolbar button reaches the same provider through OnHelpRequested.
            _helpProvider.HelpNamespace = "AAforPT.chm";
            _helpProvider.SetShowHelp(this, true);
            _helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            _helpProvider.SetHelpKeyword(this, @"Using_Advanced_Analytics_Detail_Inquiry_window.htm");

            // The help button created below on this toolbar draws its image from this shared list.
            bottomRightToolbar.ImageList = SharedFormResources.ToolbarImageList;
            clearToolBarButton = SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Clear);
            SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Separator);
            refreshToolBarButton = SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Refresh);
            SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Separator);
            exportToolBarButton = SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Export);
            // The export button carries a context menu built for the grid control.
            // ToolBar_ButtonClick shows it just below the button rather than running an action
            // itself.
            exportToolBarButton.DropDownMenu = XtraGridHelpers.CreateExportContextMenu(detailGridControl);
            SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Separator);
            favoritesToolBarButton = SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Favorites);
            SharedFormResources.CreateToolBarButton(topLeftToolBar, StandardToolbarButton.Separator);
            printToolBarButton = SharedFormResources.CreateToolBarButton(topRightToolbar, StandardToolbarButton.Print);
            printPreviewToolBarButton = SharedFormResources.CreateToolBarButton(topRightToolbar, StandardToolbarButton.PrintPreview);
            helpToolBarButton = SharedFormResources.CreateToolBarButton(bottomRightToolbar, StandardToolbarButton.Help);

            accountFromLookupButton.ImageList = SharedFormResources.ButtonImageList;
            accountFromLookupButton.ImageIndex = (int)StandardButtonImageIndex.Lookup;
            accountToLookupButton.ImageList = SharedFormResources.ButtonImageList;
            accountToLookupButton.ImageIndex = (int)StandardButtonImageIndex.Lookup;
            projectFromLookupButton.ImageList = SharedFormResources.ButtonImageList;
            projectFromLookupButton.ImageIndex = (int)StandardButtonImageIndex.Lookup;
            projectToLookupButton.ImageList = SharedFormResources.ButtonImageList;
            projectToLookupButton.ImageIndex = (int)StandardButtonImageIndex.Lookup;
        }

        #endregion

        #region Form Event Handlers

        /// <summary>
        /// Load sets up everything that depends on the current company and session, which the
        /// constructor cannot do. It adds the dynamic columns, masks the account editors and binds
        /// the lookup editors. It then forces grid initialization, sets currency formats and ends
        /// with ClearCriteria. Running ClearCriteria last lets the radio handlers enable or disable
        /// the range editors to match the default All selections.
        /// </summary>
        private void DetailInquiryForm_Load(object sender, EventArgs e)
        {
            GPSession gpSession = ThisApplication.GPSession;
            Company currentCompany = gpSession.CurrentCompany;

            _ptVersion = ThisApplication.PTVersion;

            // Read before the user can touch the splitter, so the limit is the designer height.
            _criteriaPanelMaxHeight = criteriaPanel.Height;

            // Add grid columns for account segments

            for (short segmentIndex = 1; segmentIndex <= currentCompany.AccountInfo.SegmentCount; segmentIndex++)
            {
                // Adds one column per account segment, numbered from 1. For a company with three
                // segments this yields ACTNUMBR_1, ACTNUMBR_2 and ACTNUMBR_3. RefreshResults
                // appends the GetDetails-320R fragment once per segment with the same 1-based
                // index, so these field names line up with the query's columns. Each caption is
                // message 14 formatted with the segment's name.
                GridColumn gridClm = new GridColumn();
                gridClm.FieldName = "ACTNUMBR_" + Convert.ToString(segmentIndex);
                gridClm.Caption = string.Format(ThisApplication.GetMessage(14), currentCompany.AccountInfo.Segments[segmentIndex].Name);
                detailView.Columns.Add(gridClm);
            }

            // Add User Defined Fields

            for (int udfIndex = 0; udfIndex < 7; udfIndex++)
            {
                // The array is fetched again on each pass and indexed 0 through 6, so it must hold
                // at least seven entries. Only entries with a non-empty Title get a column, named
                // with a 1-based suffix, so index 2 becomes "UDF3". Its caption is message 15
                // formatted with the title.
                LannoTro.PT.TrxUserDefinedFieldInfo[] udfArray = ThisApplication.PTSession.PTInfo.TrxUserDefinedFields;

                if (udfArray[udfIndex].Title.Length > 0)
                {
                    GridColumn gridClm = new GridColumn();
                    gridClm.FieldName = "UDF" + Convert.ToString(udfIndex + 1);
                    gridClm.Caption = string.Format(ThisApplication.GetMessage(15), udfArray[udfIndex].Title);
                    detailView.Columns.Add(gridClm);
                }
            }

            accountFromTextEdit.Properties.Mask.MaskType = MaskType.Simple;

            accountFromTextEdit.Properties.Mask.MaskType = MaskType.Simple;
            // Both account editors use the company's account mask, so typed values follow the
            // segment layout. Because the mask inserts the segment separator into Text, the Leave
            // and lookup handlers strip it before testing whether the To field is empty.
            accountFromTextEdit.Properties.Mask.EditMask = currentCompany.AccountInfo.Mask;
            accountToTextEdit.Properties.Mask.MaskType = MaskType.Simple;
            accountToTextEdit.Properties.Mask.EditMask = currentCompany.AccountInfo.Mask;
            // Each lookup editor is bound to the sorted values of its enum-like type. Cells store
            // Value and show Description. Array.Sort relies on the element type's own comparison.
            TrxOrigin[] trxOriginEnum = ExtEnum.GetValues<TrxOrigin>();
            Array.Sort(trxOriginEnum);
            trxOriginLookUpEdit.DataSource = trxOriginEnum;
            trxOriginLookUpEdit.ValueMember = "Value";
            trxOriginLookUpEdit.DisplayMember = "Description";
            TrxType[] trxTypeEnum = ExtEnum.GetValues<TrxType>();
            Array.Sort(trxTypeEnum);
            trxTypeLookUpEdit.DataSource = trxTypeEnum;
            trxTypeLookUpEdit.ValueMember = "Value";
            trxTypeLookUpEdit.DisplayMember = "Description";
            AmountType[] amountTypeEnum = ExtEnum.GetValues<AmountType>();
            Array.Sort(amountTypeEnum);
            amountTypeLookUpEdit.DataSource = amountTypeEnum;
            amountTypeLookUpEdit.ValueMember = "Value";
            amountTypeLookUpEdit.DisplayMember = "Description";
            TrxCategory[] trxCategoryEnum = ExtEnum.GetValues<TrxCategory>();
            Array.Sort(trxCategoryEnum);
            trxCategoryLookUpEdit.DataSource = trxCategoryEnum;
            trxCategoryLookUpEdit.ValueMember = "Value";
            trxCategoryLookUpEdit.DisplayMember = "Description";

            // Makes the grid finish initializing now instead of on first display, so the format
            // assignments and criteria reset below act on an initialized view.
            detailGridControl.ForceInitialize();

            // Set currency format

            trxAmountColumn.DisplayFormat.Format = gpSession.CurrencyInfo;
            // All four money columns share the session's currency format provider. It is used
            // because InitializeComponent set their FormatType to Custom.
            netAmountColumn.DisplayFormat.Format = gpSession.CurrencyInfo;
            debitColumn.DisplayFormat.Format = gpSession.CurrencyInfo;
            creditColumn.DisplayFormat.Format = gpSession.CurrencyInfo;

            // Sets the default criteria and, through the radio CheckedChanged handlers, disables
            // the range editors.
            ClearCriteria();
        }

        /// <summary>
        /// Runs once the host has loaded the form. The title comes from message 8. Border and
        /// disabled colors for every editor sharing editStyleController come from host color names,
        /// so they match the host's look. The host window's help menu is then replaced for this
        /// form.
        /// </summary>
        private void DetailInquiryFormLoadedInHostApplication(object sender, EventArgs e)
        {
            this.Text = GetMessage(8);

            // Edit Control Colors

            DexApplication hostApplication = base.HostApplication;

            editStyleController.Appearance.BorderColor = hostApplication.ColorNameToValue("System - Button Face");
            editStyleController.AppearanceDisabled.ForeColor = hostApplication.ColorNameToValue("System - Button Dark Shadow");
            editStyleController.AppearanceDisabled.BackColor = hostApplication.ColorNameToValue("System - Button Face");

            ThisApplication.ReplaceWindowHelpMenu(this);
        }

        private void DetailInquiryForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// ActiveForm is cleared only if it still refers to this form, so a form that became active
        /// later stays registered. Project lookup event mappings for this form are also removed
        /// here.
        /// </summary>
        private void DetailInquiryForm_Closed(object sender, EventArgs e)
        {
            if (ThisApplication.ActiveForm == this)
            {
                ThisApplication.ActiveForm = null;
            }

            ProjectIdLookup.UnMapEvents(this);
        }

        /// <summary>
        /// KeyPreview is on, so F5 and Ctrl+P reach this handler from any child control. Each key
        /// builds synthetic click arguments and goes through ToolBar_ButtonClick, so the keys
        /// behave exactly like the buttons. That handler ignores the sender.
        /// </summary>
        private void DetailInquiryForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F5)
            {
                ToolBar_ButtonClick(topLeftToolBar, new ToolBarButtonClickEventArgs(refreshToolBarButton));
            }
            else if (e.Control && e.KeyCode == System.Windows.Forms.Keys.P)
            {
                ToolBar_ButtonClick(topLeftToolBar, new ToolBarButtonClickEventArgs(printToolBarButton));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared by the top-left and top-right toolbars and by DetailInquiryForm_KeyDown. Each
        /// branch matches e.Button by reference against a stored button field, and a click on an
        /// unmatched button such as a separator does nothing.
        /// </summary>
        private void ToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == clearToolBarButton)
            {
                // Clear resets the criteria, empties the bound rows, forgets the favorite name and
                // removes any column filters the user applied in the grid.
                ClearCriteria();
                ClearResults();
                this._Favorite = string.Empty;

                // MainView is detailView, which InitializeComponent declares as a GridView, so
                // this cast yields it.
                var gridView = detailGridControl.MainView as GridView;
                gridView.ClearColumnsFilter();
            }
            else if (e.Button == refreshToolBarButton)
            {
                // The wait cursor is restored in finally, so an exception thrown from
                // RefreshResults, for example by Fill, does not leave it stuck.
                try
                {
                    Cursor = Cursors.WaitCursor;
                    RefreshResults();
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
            else if (e.Button == exportToolBarButton)
            {
                (e.Button.DropDownMenu as System.Windows.Forms.ContextMenu).Show(e.Button.Parent, new System.Drawing.Point(e.Button.Rectangle.Left, e.Button.Rectangle.Bottom));
            }
            else if (e.Button == favoritesToolBarButton)
            {
                Favorites();
            }
            else if (e.Button == printToolBarButton)
            {
                Print();
            }
            else if (e.Button == printPreviewToolBarButton)
            {
                PrintPreview();
            }
        }

        /// <summary>
        /// Keeps the All and From pair from ending with neither selected. An attempt to uncheck one
        /// button is cancelled while its partner is also unchecked. If All is checked and the user
        /// clicks it again, NewValue is false and From is unchecked, so the change is cancelled and
        /// All stays selected.
        /// </summary>
        private void dateRadioButton_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            DevExpress.XtraEditors.CheckEdit triggeringRadioButton = (DevExpress.XtraEditors.CheckEdit)sender;
            DevExpress.XtraEditors.CheckEdit otherRadioButton;

            if (triggeringRadioButton == dateAllRadioButton)
            {
                otherRadioButton = dateFromRadioButton;
            }
            else
            {
                otherRadioButton = dateAllRadioButton;
            }

            if ((bool)e.NewValue == false && !otherRadioButton.Checked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Checking one button unchecks its partner. Trace for the user checking From: this handler
        /// unchecks All, and All's Changing check allows it because From is now checked. All's own
        /// CheckedChanged then tries to uncheck From, but From's Changing check cancels that
        /// because All is already unchecked. The cancel is what ends the chain of handlers. Both
        /// date pickers are enabled only while From is checked.
        /// </summary>
        private void dateRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == dateAllRadioButton)
            {
                dateFromRadioButton.Checked = false;
            }
            else
            {
                dateAllRadioButton.Checked = false;
            }

            bool isRangeChecked = dateFromRadioButton.Checked;

            dateFromDatePicker.Enabled = isRangeChecked;
            dateToDatePicker.Enabled = isRangeChecked;
        }

        /// <summary>
        /// Same pairing rule as the date buttons, applied to the account All and From buttons.
        /// </summary>
        private void accountRadioButton_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            DevExpress.XtraEditors.CheckEdit triggeringRadioButton = (DevExpress.XtraEditors.CheckEdit)sender;
            DevExpress.XtraEditors.CheckEdit otherRadioButton;

            if (triggeringRadioButton == accountAllRadioButton)
            {
                otherRadioButton = accountFromRadioButton;
            }
            else
            {
                otherRadioButton = accountAllRadioButton;
            }

            if ((bool)e.NewValue == false && !otherRadioButton.Checked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same mutual unchecking as the date pair. Here the From state also enables or disables
        /// both account text editors and both lookup buttons.
        /// </summary>
        private void accountRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == accountAllRadioButton)
            {
                accountFromRadioButton.Checked = false;
            }
            else
            {
                accountAllRadioButton.Checked = false;
            }

            bool isRangeChecked = accountFromRadioButton.Checked;

            accountFromTextEdit.Enabled = isRangeChecked;
            accountFromLookupButton.Enabled = isRangeChecked;
            accountToTextEdit.Enabled = isRangeChecked;
            accountToLookupButton.Enabled = isRangeChecked;
        }

        /// <summary>
        /// The masked To editor can hold only separator characters and still look blank. Removing
        /// the company's segment separator before measuring treats such text as empty. With
        /// separator "-", a To text of "--" measures 0 and gets the From value copied into it.
        /// </summary>
        private void accountFromTextEdit_Leave(object sender, EventArgs e)
        {
            // If the To Account is empty, copy the From Account.

            if (accountToTextEdit.Text.Replace(ThisApplication.GPSession.CurrentCompany.AccountInfo.SegmentSeparator, "").Length == 0)
            {
                accountToTextEdit.Text = accountFromTextEdit.Text;
            }
        }

        /// <summary>
        /// Same pairing rule as the date buttons, applied to the project All and From buttons.
        /// </summary>
        private void projectRadioButton_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            DevExpress.XtraEditors.CheckEdit triggeringRadioButton = (DevExpress.XtraEditors.CheckEdit)sender;
            DevExpress.XtraEditors.CheckEdit otherRadioButton;

            if (triggeringRadioButton == projectAllRadioButton)
            {
                otherRadioButton = projectFromRadioButton;
            }
            else
            {
                otherRadioButton = projectAllRadioButton;
            }

            if ((bool)e.NewValue == false && !otherRadioButton.Checked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same mutual unchecking as the date pair. Here the From state also enables or disables
        /// the project text editors and lookup buttons.
        /// </summary>
        private void projectRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == projectAllRadioButton)
            {
                projectFromRadioButton.Checked = false;
            }
            else
            {
                projectAllRadioButton.Checked = false;
            }

            bool isRangeChecked = projectFromRadioButton.Checked;

            projectFromTextEdit.Enabled = isRangeChecked;
            projectFromLookupButton.Enabled = isRangeChecked;
            projectToTextEdit.Enabled = isRangeChecked;
            projectToLookupButton.Enabled = isRangeChecked;
        }

        /// <summary>
        /// Project editors have no mask, so a plain length test is enough here.
        /// </summary>
        private void projectFromTextEdit_Leave(object sender, EventArgs e)
        {
            // If the To Project is empty, copy the From Project.

            if (projectToTextEdit.Text.Length == 0)
            {
                projectToTextEdit.Text = projectFromTextEdit.Text;
            }
        }

        /// <summary>
        /// Zooming runs host scripts, so nothing happens when the form has no host application. The
        /// cell is found from the current cursor position rather than the event arguments. Clicks
        /// outside a zoomable data cell return a null column and are ignored.
        /// </summary>
        private void detailView_Click(object sender, System.EventArgs e)
        {
            if (HostApplication == null)
            {
                return;
            }

            int rowHandle;
            GridColumn column;

            GetZoomRowAndColumn(out rowHandle, out column);

            if (column == projectIdColumn)
            {
                ZoomProject(rowHandle);
            }
            else if (column == docNumberColumn)
            {
                ZoomDocument(rowHandle);
            }
        }

        /// <summary>
        /// Uses the same hit test as the click handler. The cursor becomes a hand over a project or
        /// document number cell, matching the blue underlined style those two columns get in the
        /// designer.
        /// </summary>
        private void detailView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int rowHandle;
            GridColumn column;
            GetZoomRowAndColumn(out rowHandle, out column);

            if (column == null)
            {
                if (zoomCursorShowing)
                {
                    zoomCursorShowing = false;
                    detailGridControl.Cursor = Cursors.Default;
                }
            }
            else
            {
                if (!zoomCursorShowing)
                {
                    zoomCursorShowing = true;
                    detailGridControl.Cursor = Cursors.Hand;
                }
            }
        }

        /// <summary>
        /// The limit value is the panel height captured in Load.
        /// </summary>
        private void verticalSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // Limit the height of the criteria panel because resizing it above the initial height
            // doesn't work very well, but resizing it below the initial height works just fine.

            if (criteriaPanel.Height > _criteriaPanelMaxHeight)
            {
                criteriaPanel.Height = _criteriaPanelMaxHeight;
            }
        }

        /// <summary>
        /// Shared by both account lookup buttons. The sender decides which editor's text seeds the
        /// lookup and which callback receives the chosen account.
        /// </summary>
        private void accountLookupButton_Click(object sender, System.EventArgs e)
        {
            string initialValue;
            LookupSelectHandler selectHandler;

            if (sender == accountFromLookupButton)
            {
                initialValue = accountFromTextEdit.Text;
                selectHandler = new LookupSelectHandler(AccountFromLookup_Select);
            }
            else
            {
                initialValue = accountToTextEdit.Text;
                selectHandler = new LookupSelectHandler(AccountToLookup_Select);
            }

            // The chosen value comes back through selectHandler, not as a return value.
            AccountLookup.Open(this.HostApplication, initialValue, AccountLookup.DisplaySeries.All, true, true, false, false, selectHandler);
        }

        /// <summary>
        /// Shared by both project lookup buttons, following the same pattern as the account
        /// lookups. ProjectIdLookup.UnMapEvents in the Closed handler is the counterpart to opening
        /// this lookup.
        /// </summary>
        private void projectLookupButton_Click(object sender, System.EventArgs e)
        {
            string initialValue;
            LookupSelectHandler selectHandler;

            if (sender == projectFromLookupButton)
            {
                initialValue = projectFromTextEdit.Text;
                selectHandler = new LookupSelectHandler(ProjectFromLookup_Select);
            }
            else
            {
                initialValue = projectToTextEdit.Text;
                selectHandler = new LookupSelectHandler(ProjectToLookup_Select);
            }

            ProjectIdLookup.Open(this.HostApplication, initialValue, selectHandler);
        }

        /// <summary>
        /// Copies From into To only when From holds a date later than DateTime.MinValue and To has
        /// no value at all. A To date the user already set is never overwritten.
        /// </summary>
        private void dateFromDatePicker_Leave(object sender, System.EventArgs e)
        {
            if (dateFromDatePicker.DateTime > DateTime.MinValue && dateToDatePicker.EditValue == null)
            {
                dateToDatePicker.DateTime = dateFromDatePicker.DateTime;
            }
        }

        /// <summary>
        /// Selecting From first lets CheckedChanged enable the range editors before any text goes
        /// into them. The empty-To copy repeats the Leave handler's test, since a lookup selection
        /// does not pass through that Leave event.
        /// </summary>
        private void AccountFromLookup_Select(DexWindowField selection)
        {
            this.accountFromRadioButton.Checked = true;

            // Copy lookup selection to From Account

            accountFromTextEdit.Text = (string)selection.Value;

            // If the To Account is empty, copy the From Account.

            if (accountToTextEdit.Text.Replace(ThisApplication.GPSession.CurrentCompany.AccountInfo.SegmentSeparator, "").Length == 0)
            {
                accountToTextEdit.Text = accountFromTextEdit.Text;
            }
        }

        /// <summary>
        /// Picking a To account also switches the group to range mode. The From field may still be
        /// empty, which ValidateCriteria reports before any query runs.
        /// </summary>
        private void AccountToLookup_Select(DexWindowField selection)
        {
            this.accountFromRadioButton.Checked = true;

            // Copy lookup selection to To Account

            accountToTextEdit.Text = (string)selection.Value;
        }

        /// <summary>
        /// Project version of AccountFromLookup_Select, using a plain length test because project
        /// editors are unmasked.
        /// </summary>
        private void ProjectFromLookup_Select(DexWindowField selection)
        {
            this.projectFromRadioButton.Checked = true;

            // Copy lookup selection to From Project

            projectFromTextEdit.Text = (string)selection.Value;

            // If the To Project is empty, copy the From Project.

            if (projectToTextEdit.Text.Length == 0)
            {
                projectToTextEdit.Text = projectFromTextEdit.Text;
            }
        }

        /// <summary>
        /// Switches to range mode and fills only the To project.
        /// </summary>
        private void ProjectToLookup_Select(DexWindowField selection)
        {
            this.projectFromRadioButton.Checked = true;

            // Copy lookup selection to To Project

            projectToTextEdit.Text = (string)selection.Value;
        }

        /// <summary>
        /// Ctrl+L in either account editor clicks the matching lookup button, so the keyboard path
        /// runs the same lookup handler.
        /// </summary>
        private void accountTextEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.L && e.Control)
            {
                if (sender == accountFromTextEdit)
                {
                    accountFromLookupButton.PerformClick();
                }
                else
                {
                    accountToLookupButton.PerformClick();
                }
            }
        }

        /// <summary>
        /// Ctrl+L counterpart for the two project editors.
        /// </summary>
        private void projectTextEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.L && e.Control)
            {
                if (sender == projectFromTextEdit)
                {
                    projectFromLookupButton.PerformClick();
                }
                else
                {
                    projectToLookupButton.PerformClick();
                }
            }
        }

        /// <summary>
        /// Resizes the column customization window with a shared helper whenever the grid opens it.
        /// </summary>
        private void detailView_ShowCustomizationForm(object sender, System.EventArgs e)
        {
            XtraGridHelpers.SetCustomizationFormSize((sender as GridView).CustomizationForm);
        }

        /// <summary>
        /// In the footer menu of a money column, this removes the Average and Count entries by
        /// comparing captions with the localized grid message text. The index grows only when
        /// nothing is removed, because RemoveAt shifts the next item into the same slot. Starting
        /// from Sum, Count, Average, Min, the items at index 1 are removed twice and the loop
        /// continues from Min.
        /// </summary>
        private void detailView_ShowGridMenu(object sender, DevExpress.XtraGrid.Views.Grid.GridMenuEventArgs e)
        {
            if (e.Menu is GridViewFooterMenu)
            {
                GridViewFooterMenu menu = (GridViewFooterMenu)e.Menu;

                if (menu.Column != null && (menu.Column.ColumnEdit == currencyEdit || menu.Column.ColumnEdit == NetAmountEdit || menu.Column.ColumnEdit == CreditEdit || menu.Column.ColumnEdit == DebitEdit))
                {
                    for (int menuIndex = 0; menuIndex < menu.Items.Count; )
                    {
                        DevExpress.Utils.Menu.DXMenuItem menuItem = menu.Items[menuIndex];

                        if (menuItem.Caption == GetMessage(XtraGridMessageId.AvgMenuText) ||
                            menuItem.Caption == GetMessage(XtraGridMessageId.CountMenuText))
                        {
                            menu.Items.RemoveAt(menuIndex);
                        }
                        else
                        {
                            menuIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the user picks a footer or group summary from the menu. Choosing None returns
        /// early so the summary is removed as usual. On any column, Count is shown as
        /// "COUNT=value".
        /// </summary>
        private void detailView_GridMenuItemClick(object sender, DevExpress.XtraGrid.Views.Grid.GridMenuItemClickEventArgs e)
        {
            if (e.MenuType == GridMenuType.Summary)
            {
                // Summaries on currency columns must be calculated differently on this form than out-of-the-box.
                // The following code replaces the requested summary with our own custom calculation.

                if (e.SummaryItem != null && e.SummaryType == SummaryItemType.None)
                {
                    return;
                }

                if (e.SummaryItem != null && e.SummaryType == SummaryItemType.Count)
                {
                    e.SummaryFormat = "COUNT={0}";
                }

                if (e.Column != null && (e.Column.ColumnEdit == currencyEdit || e.Column.ColumnEdit == NetAmountEdit || e.Column.ColumnEdit == CreditEdit || e.Column.ColumnEdit == DebitEdit))
                {
                    // For money columns the choice becomes a Custom summary tagged "Currency" plus
                    // the type name, such as "CurrencySum", "CurrencyMin" or "CurrencyMax".
                    // CustomSummaryCalculate dispatches on that tag.
                    e.SummaryItem.Tag = "Currency" + e.SummaryType.ToString();

                    if (e.SummaryType == SummaryItemType.Sum)
                    {
                        // Sum gets a bare "{0}" format because the custom calculation already
                        // returns a currency-formatted string.
                        e.SummaryFormat = "{0}";
                    }

                    e.SummaryType = SummaryItemType.Custom;
                }
            }
        }

        /// <summary>
        /// The grid calls this in three phases for each custom summary: Start once, Calculate once
        /// per row and Finalize once. Every Custom summary on this view must carry one of the three
        /// tags, because Tag.Equals is called on it directly. Each branch ends by turning the
        /// decimal total into a functional-currency string, so the summary value is text rather
        /// than a number.
        /// </summary>
        private void detailView_CustomSummaryCalculate(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            if (((GridSummaryItem)e.Item).Tag.Equals("CurrencySum"))
            {
                // Process the summary calculation
                switch (e.SummaryProcess)
                {
                    case CustomSummaryProcess.Calculate:
                        // Each row's value is cast straight to decimal and added. Rows of 10.50
                        // and -3.25 give a total of 7.25, which Finalize then formats in the
                        // functional currency.
                        e.TotalValue = (decimal)e.TotalValue + (decimal)e.FieldValue;
                        break;
                    // Initialization
                    case CustomSummaryProcess.Start:
                        e.TotalValue = 0m;
                        break;
                    // Finalization
                    case CustomSummaryProcess.Finalize:
                        if (e.TotalValue == null)
                        {
                            e.TotalValue = 0m;
                        }

                        e.TotalValue = ThisApplication.GPSession.CurrentCompany.FunctionalCurrency.FormatValue((decimal)e.TotalValue);
                        break;
                }
            }
            else if (((GridSummaryItem)e.Item).Tag.Equals("CurrencyMax"))
            {
                // Process the summary calculation
                switch (e.SummaryProcess)
                {
                    case CustomSummaryProcess.Calculate:
                        e.TotalValue = Math.Max((decimal)e.TotalValue, (decimal)e.FieldValue);
                        break;
                    // Initialization
                    case CustomSummaryProcess.Start:
                        // Max starts at the smallest decimal so any real row value replaces it. If
                        // a group has no rows, the value is still MinValue at Finalize and is
                        // shown as zero.
                        e.TotalValue = decimal.MinValue;
                        break;
                    // Finalization
                    case CustomSummaryProcess.Finalize:
                        if (e.TotalValue == null)
                        {
                            e.TotalValue = 0m;
                        }

                        if ((decimal)e.TotalValue == decimal.MinValue)
                        {
                            e.TotalValue = 0m;
                        }

                        e.TotalValue = ThisApplication.GPSession.CurrentCompany.FunctionalCurrency.FormatValue((decimal)e.TotalValue);
                        break;
                }
            }
            else if (((GridSummaryItem)e.Item).Tag.Equals("CurrencyMin"))
            {
                // Process the summary calculation
                switch (e.SummaryProcess)
                {
                    case CustomSummaryProcess.Calculate:
                        e.TotalValue = Math.Min((decimal)e.TotalValue, (decimal)e.FieldValue);
                        break;
                    // Initialization
                    case CustomSummaryProcess.Start:
                        // Min mirrors Max. It starts at the largest decimal, and an untouched
                        // MaxValue is shown as zero at Finalize.
                        e.TotalValue = decimal.MaxValue;
                        break;
                    // Finalization
                    case CustomSummaryProcess.Finalize:
                        if (e.TotalValue == null)
                        {
                            e.TotalValue = 0m;
                        }

                        if ((decimal)e.TotalValue == decimal.MaxValue)
                        {
                            e.TotalValue = 0m;
                        }

                        e.TotalValue = ThisApplication.GPSession.CurrentCompany.FunctionalCurrency.FormatValue((decimal)e.TotalValue);
                        break;
                }
            }
        }

        /// <summary>
        /// The bottom-right toolbar holds only the help button, so any click raises HelpRequested.
        /// The help provider set up in the constructor answers it.
        /// </summary>
        private void bottomRightToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            this.OnHelpRequested(new System.Windows.Forms.HelpEventArgs(System.Drawing.Point.Empty));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Defaults: Work and Open origins on and History off; Revenue and Expense on and Cash off;
        /// All selected for date, account and project, with their editors emptied. Checking the All
        /// buttons fires the pairing handlers, which disable the range editors. Loaded rows are
        /// left alone.
        /// </summary>
        public void ClearCriteria()
        {
            includeWorkCheckBox.Checked = true;
            includeOpenCheckBox.Checked = true;
            includeHistoryCheckBox.Checked = false;
            amountTypeRevenueCheckBox.Checked = true;
            amountTypeExpenseCheckBox.Checked = true;
            amountTypeCashCheckBox.Checked = false;
            dateAllRadioButton.Checked = true;
            dateFromDatePicker.EditValue = null;
            dateToDatePicker.EditValue = null;
            accountAllRadioButton.Checked = true;
            accountFromTextEdit.Text = "";
            accountToTextEdit.Text = "";
            projectAllRadioButton.Checked = true;
            projectFromTextEdit.Text = "";
            projectToTextEdit.Text = "";
        }

        /// <summary>
        /// Empties the rows of the bound table but keeps the table, and therefore its columns,
        /// bound to the grid. DataSource is null before the first refresh. Otherwise RefreshResults
        /// has bound a DataTable, so the cast holds.
        /// </summary>
        public void ClearResults()
        {
            DataTable detailTable = (DataTable)detailGridControl.DataSource;

            if (detailTable != null)
            {
                detailTable.Clear();
            }

            detailGridControl.RefreshDataSource();
        }

        /// <summary>
        /// Checks run in a fixed order. The first failure shows a message, moves focus to the
        /// offending control and returns false. A missing range bound always uses message 11, and a
        /// reversed range always uses message 12.
        /// </summary>
        private bool ValidateCriteria()
        {
            string message;

            // Check that at least one amount type checkbox was checked

            if (amountTypeRevenueCheckBox.Checked == false && amountTypeExpenseCheckBox.Checked == false && amountTypeCashCheckBox.Checked == false)
            {
                message = ThisApplication.GetMessage(13);
                DisplayMessage(message);
                amountTypeRevenueCheckBox.Focus();

                return false;
            }

            // At least one source must be specified

            if (includeWorkCheckBox.Checked == false && includeOpenCheckBox.Checked == false && includeHistoryCheckBox.Checked == false)
            {
                message = ThisApplication.GetMessage(17);
                DisplayMessage(message);
                includeWorkCheckBox.Focus();

                return false;
            }

            // Validate date range

            if (dateFromRadioButton.Checked)
            {
                // An empty bound on either side fails. Focus goes to From when From is the empty
                // one, otherwise to To.
                if (dateFromDatePicker.EditValue == null || dateFromDatePicker.EditValue.Equals("") || dateToDatePicker.EditValue == null || dateToDatePicker.EditValue.Equals(""))
                {
                    message = ThisApplication.GetMessage(11);
                    DisplayMessage(message);

                    if (dateFromDatePicker.EditValue == null || dateFromDatePicker.EditValue.Equals(""))
                    {
                        dateFromDatePicker.Focus();
                    }
                    else
                    {
                        dateToDatePicker.Focus();
                    }

                    return false;
                }

                // The comparison uses the full DateTime values, so equal From and To dates pass.
                if (dateFromDatePicker.DateTime > dateToDatePicker.DateTime)
                {
                    message = ThisApplication.GetMessage(12);
                    DisplayMessage(message);
                    dateToDatePicker.Focus();

                    return false;
                }
            }

            // Validate account range

            if (accountFromRadioButton.Checked)
            {
                if (accountFromTextEdit.Text.Length == 0 || accountToTextEdit.Text.Length == 0)
                {
                    message = ThisApplication.GetMessage(11);
                    DisplayMessage(message);

                    if (accountFromTextEdit.Text.Length == 0)
                    {
                        accountFromTextEdit.Focus();
                    }
                    else
                    {
                        accountToTextEdit.Focus();
                    }

                    return false;
                }

                // Comparer.Default compares strings with the current culture, character by
                // character. From "9" and To "10" is rejected because "9" sorts after "1".
                if (System.Collections.Comparer.Default.Compare(accountFromTextEdit.Text, accountToTextEdit.Text) > 0)
                {
                    message = ThisApplication.GetMessage(12);
                    DisplayMessage(message);
                    accountToTextEdit.Focus();

                    return false;
                }
            }

            // Validate project range

            if (projectFromRadioButton.Checked)
            {
                if (projectFromTextEdit.Text.Length == 0 || projectToTextEdit.Text.Length == 0)
                {
                    message = ThisApplication.GetMessage(11);
                    DisplayMessage(message);

                    if (projectFromTextEdit.Text.Length == 0)
                    {
                        projectFromTextEdit.Focus();
                    }
                    else
                    {
                        projectToTextEdit.Focus();
                    }

                    return false;
                }

                // Same culture-sensitive string comparison as the account range.
                if (System.Collections.Comparer.Default.Compare(projectFromTextEdit.Text, projectToTextEdit.Text) > 0)
                {
                    message = ThisApplication.GetMessage(12);
                    DisplayMessage(message);
                    projectToTextEdit.Focus();

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one script in three parts around a temp table. Part 1 fills the table from each
        /// chosen origin and returns a truncation flag and the row count. After a possible prompt,
        /// part 2 selects the rows with one column per account segment. Part 3 drops the table.
        /// Criteria values travel as named parameters, except the amount-type list, which goes in
        /// as literal text.
        /// </summary>
        public void RefreshResults()
        {
            GPSession gpSession = ThisApplication.GPSession;
            Company activeCompany = gpSession.CurrentCompany;
            // A GUID with its hyphens removed gives 32 hex characters. The name is substituted for
            // $TempTableName$ in every fragment, so each refresh works on its own table.
            string tempTableName = System.Guid.NewGuid().ToString().Replace("-", "");

            // Initial capacities are 32767 characters for the script and 32767 / 4 = 8191 for the
            // reusable filter clause. They are starting sizes only, and both builders grow if
            // needed.
            StringBuilder script = new StringBuilder(System.Int16.MaxValue);
            StringBuilder filterClause = new StringBuilder(System.Int16.MaxValue / 4);

            bool whereClauseAdded = false;
            bool reportTruncated = false;
            int matchingRecords = 0;

            // Results are emptied before validation, so a rejected criteria set leaves an empty
            // grid.
            ClearResults();

            // Validate Criteria controls
            if (!ValidateCriteria())
            {
                return;
            }

            // Create SQL appropriate to user's criteria

            using (System.Data.IDbConnection connection = activeCompany.CreateConnection())
            using (System.Data.IDbCommand command = connection.CreateCommand())
            {
                command.CommandTimeout = 120; // seconds
                System.Data.IDbDataParameter param;

                // Global parameters

                param = command.CreateParameter();
                // Company and user parameters are added for every run. Each parameter is added to
                // the command before its value is set, and the fragments refer to them by name.
                param.ParameterName = "@CompanyIdParam";
                param.DbType = DbType.Int16;
                command.Parameters.Add(param);
                param.Value = activeCompany.Id;

                param = command.CreateParameter();
                param.ParameterName = "@UserIdParam";
                param.DbType = DbType.String;
                param.Size = 15;
                command.Parameters.Add(param);
                param.Value = gpSession.CurrentUser.Id;

                // Build master SQL

                script.Append(GetSql("GetDetails-010").
                    Replace("$TempTableName$", tempTableName).
                    Replace("$SrcTable$", "ME97706").
                    Replace("$TrxOrigin$", "1")); // TrxOriginWork

                // Account parameters

                if (accountFromRadioButton.Checked)
                {
                    // The master fragment just appended loads from the work source with origin 1.
                    // Each range fragment and its parameters are added only when that range is
                    // chosen, so the script never refers to a parameter the command lacks.
                    script.Append(GetSql("GetDetailsParams-010"));

                    param = command.CreateParameter();
                    param.ParameterName = "@AccountNumberFromParam";
                    param.DbType = DbType.String;
                    param.Size = 128;
                    command.Parameters.Add(param);
                    param.Value = accountFromTextEdit.Text;

                    param = command.CreateParameter();
                    param.ParameterName = "@AccountNumberToParam";
                    param.DbType = DbType.String;
                    param.Size = 128;
                    command.Parameters.Add(param);
                    param.Value = accountToTextEdit.Text;
                }

                // Date parameters

                if (dateFromRadioButton.Checked)
                {
                    // The picker values are passed through unchanged. ValidateCriteria has already
                    // rejected empty ones for this case.
                    script.Append(GetSql("GetDetailsParams-020"));

                    param = command.CreateParameter();
                    param.ParameterName = "@DateFromParam";
                    param.DbType = DbType.DateTime;
                    command.Parameters.Add(param);
                    param.Value = dateFromDatePicker.EditValue;

                    param = command.CreateParameter();
                    param.ParameterName = "@DateToParam";
                    param.DbType = DbType.DateTime;
                    command.Parameters.Add(param);
                    param.Value = dateToDatePicker.EditValue;
                }

                // Project parameters

                if (projectFromRadioButton.Checked)
                {
                    // Size 15 matches the MaxLength the designer sets on both project editors.
                    script.Append(GetSql("GetDetailsParams-040"));

                    param = command.CreateParameter();
                    param.ParameterName = "@ProjectIdFromParam";
                    param.DbType = DbType.String;
                    param.Size = 15;
                    command.Parameters.Add(param);
                    param.Value = projectFromTextEdit.Text;

                    param = command.CreateParameter();
                    param.ParameterName = "@ProjectIdToParam";
                    param.DbType = DbType.String;
                    param.Size = 15;
                    command.Parameters.Add(param);
                    param.Value = projectToTextEdit.Text;
                }

                // Build filter clause

                filterClause.Append(GetSql("GetDetails-110").
                    Replace("$TempTableName$", tempTableName));

                // The account fragment is appended with no prefix, so it opens the WHERE clause
                // itself. Later conditions therefore start with "AND".
                if (accountFromRadioButton.Checked)
                {
                    whereClauseAdded = true;
                    filterClause.Append(GetSql("GetDetails-120"));
                }

                // Date, project and amount-type conditions each start with "WHERE" if nothing came
                // before them, and with "AND" otherwise.
                if (dateFromRadioButton.Checked)
                {
                    if (!whereClauseAdded)
                    {
                        whereClauseAdded = true;
                        filterClause.Append("  WHERE ");
                    }
                    else
                    {
                        filterClause.Append("    AND ");
                    }

                    filterClause.Append(GetSql("GetDetails-130"));
                }

                if (projectFromRadioButton.Checked)
                {
                    if (!whereClauseAdded)
                    {
                        whereClauseAdded = true;
                        filterClause.Append("  WHERE ");
                    }
                    else
                    {
                        filterClause.Append("    AND ");
                    }

                    filterClause.Append(GetSql("GetDetails-150"));
                }

                // The amount-type filter is added only when at least one box is unchecked, since
                // all three checked means no restriction. ValidateCriteria guarantees at least one
                // box is checked, so the list below is never empty.
                if (amountTypeRevenueCheckBox.Checked == false || amountTypeExpenseCheckBox.Checked == false || amountTypeCashCheckBox.Checked == false)
                {
                    if (!whereClauseAdded)
                    {
                        whereClauseAdded = true;
                        filterClause.Append("  WHERE ");
                    }
                    else
                    {
                        filterClause.Append("    AND ");
                    }

                    // Each checked group contributes its numeric codes followed by ", ". The final
                    // two characters are then cut and the result replaces @AmountTypes as literal
                    // text. Revenue codes r1 and r2 plus cash code c1 give "r1, r2, c1".
                    StringBuilder amountTypeList = new StringBuilder(128);

                    if (amountTypeRevenueCheckBox.Checked)
                    {
                        foreach (AmountType amountType in AmountType.GetRevenueTypes())
                        {
                            amountTypeList.Append((short)amountType);
                            amountTypeList.Append(", ");
                        }
                    }

                    if (amountTypeExpenseCheckBox.Checked)
                    {
                        foreach (AmountType amountType in AmountType.GetExpenseTypes())
                        {
                            amountTypeList.Append((short)amountType);
                            amountTypeList.Append(", ");
                        }
                    }

                    if (amountTypeCashCheckBox.Checked)
                    {
                        foreach (AmountType amountType in AmountType.GetCashTypes())
                        {
                            amountTypeList.Append((short)amountType);
                            amountTypeList.Append(", ");
                        }
                    }

                    amountTypeList.Length -= 2; // Remove the final ", "

                    filterClause.Append(GetSql("GetDetails-160").
                        Replace("@AmountTypes", amountTypeList.ToString()));
                }

                // Process WORK transactions

                if (includeWorkCheckBox.Checked == true)
                {
                    // The filter clause keeps its $SrcTable$ and $TrxOrigin$ placeholders because
                    // each Replace chain works on a ToString copy. The same clause is therefore
                    // reused below with the Open (2) and History (3) substitutions.
                    script.Append(filterClause.ToString().
                        Replace("$TempTableName$", tempTableName).
                        Replace("$SrcTable$", "ME97706").
                        Replace("$TrxOrigin$", "1")); // TrxOriginWork

                    // This extra fragment follows only the work block.
                    script.Append(GetSql("GetDetails-170").
                        Replace("$TempTableName$", tempTableName));
                }

                // Process OPEN transactions

                if (includeOpenCheckBox.Checked == true)
                {
                    script.Append(filterClause.ToString().
                        Replace("$TempTableName$", tempTableName).
                        Replace("$SrcTable$", "ME97705").
                        Replace("$TrxOrigin$", "2")); // TrxOriginOpen
                }

                // Process HISTORY transactions

                if (includeHistoryCheckBox.Checked == true)
                {
                    script.Append(filterClause.ToString().
                        Replace("$TempTableName$", tempTableName).
                        Replace("$SrcTable$", "ME97704").
                        Replace("$TrxOrigin$", "3")); // TrxOriginHistory
                }

                // These three fragments complete part 1, which returns two result sets that the
                // reader reads next.
                script.Append(GetSql("GetDetails-190").
                    Replace("$TempTableName$", tempTableName));

                script.Append(GetSql("GetDetails-210").
                    Replace("$TempTableName$", tempTableName));

                script.Append(GetSql("GetDetails-305").
                    Replace("$TempTableName$", tempTableName));

                // Run Part 1 of script to get boolean indicating whether our load will be truncated
                // and get the total count of matching records.

                command.CommandText = script.ToString();

                // The first result set's first column gives the flag, true when positive. The
                // second result set gives the count. Both are cast to int, so the SQL must return
                // integers. On an exception the error is shown and the method returns, and the
                // using blocks close the command and connection.
                try
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        command.CommandTimeout = 120; // seconds

                        reader.Read();
                        reportTruncated = (int)reader[0] > 0;

                        reader.NextResult();

                        reader.Read();
                        matchingRecords = (int)reader[0];
                    }
                }
                catch (Exception ex)
                {
                    DexMessageBox.Show(this.HostApplication, "Unhandled Exception: " + ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                // Reset the script then...

                script.Length = 0;

                // Prompt to confirm continuing if the number of records is greater than the defined limit
                // because that could potentially be a long and/or resource-intensive operation.

                command.Parameters.Clear();

                // Parameters were cleared just above, so the part 2 and part 3 fragments run
                // without any of the earlier parameters.
                bool loadGridView;

                if (matchingRecords > MAX_RECORDS_BEFORE_PROMPT)
                {
                    // Ask user whether to continue based on the number of records initially retrieved.

                    string message = string.Format(ThisApplication.GetMessage(9), matchingRecords);
                    // Only an explicit Yes loads the rows. Any other answer skips part 2.
                    loadGridView = (DisplayMessage(message, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes);
                }
                else
                {
                    // No need to ask user for confirmation because record count is not exceptional.

                    loadGridView = true;
                }

                // Run Part 2 of script and load results into grid view if permitted

                if (loadGridView)
                {
                    // The 320R fragment is formatted with each segment number from 1 upward. Three
                    // segments add three copies with {0} set to 1, 2 and 3, matching the ACTNUMBR_
                    // columns added in Load.
                    script.Append(GetSql("GetDetails-310").
                        Replace("$TempTableName$", tempTableName));

                    for (int i = 1; i <= gpSession.CurrentCompany.AccountInfo.SegmentCount; i++)
                    {
                        script.Append(String.Format(GetSql("GetDetails-320R"), i));
                    }

                    script.Append(GetSql("GetDetails-330").
                        Replace("$TempTableName$", tempTableName));
                }

                // Always run Part 3 to cleanup temp table.

                script.Append(GetSql("GetDetails-410").
                    Replace("$TempTableName$", tempTableName));

                // Execute script

                command.CommandText = script.ToString();
                // The cleanup fragment is always appended before this runs. Fill therefore
                // executes it, and drops the temp table, even when the user declined to load the
                // rows.
                System.Data.IDataAdapter dataAdapter = gpSession.CreateAdapter(command);
                DataSet detailDataSet = new DataSet();

                dataAdapter.Fill(detailDataSet);

                if (loadGridView)
                {
                    // Part 2's first result set becomes the grid source. When loading is skipped,
                    // the grid keeps the empty table left by ClearResults.
                    detailGridControl.DataSource = detailDataSet.Tables[0];

                    // The truncation warning is shown after the rows are bound, so the user sees
                    // the partial data behind it.
                    if (reportTruncated)
                    {
                        string message = ThisApplication.GetMessage(10);
                        DisplayMessage(message);
                    }
                }

                // Only visible columns are auto-sized, each with 2 extra pixels. This runs whether
                // or not rows were loaded.
                foreach (GridColumn column in detailView.Columns)
                {
                    if (column.VisibleIndex != -1)
                    {
                        column.BestFit();
                        column.Width += 2;
                    }
                }
            }
        }

        /// <summary>
        /// A new favorites window is created on every call and shown inside the host application.
        /// </summary>
        public void Favorites()
        {
            FavForm = new FavoritesForm(this);
            FavForm.Show(this.HostApplication);
        }

        /// <summary>
        /// CreateDocument renders the grid using the print options set in the designer, then the
        /// print dialog opens. PrintPreview follows the same steps and shows a preview instead.
        /// </summary>
        public void Print()
        {
            gridPrintLink.CreateDocument();
            gridPrintLink.PrintingSystem.PrintDlg();
        }

        public void PrintPreview()
        {
            gridPrintLink.CreateDocument();
            gridPrintLink.ShowPreviewDialog(this);
        }

        /// <summary>
        /// The column names below form the stored layout that SetSearchData reads back, so the two
        /// methods must change together. Flags are stored as 1 or 0. Radio groups store 1 for All
        /// and 2 for range. The grid layout is stored as a UTF-8 string.
        /// </summary>
        public DataTable GetSearchData()
        {
            DataTable dtSearch = new DataTable();
            dtSearch.Columns.Add("WORK", typeof(short));
            dtSearch.Columns.Add("OPEN1", typeof(short));
            dtSearch.Columns.Add("HISTORY", typeof(short));
            dtSearch.Columns.Add("RevenueCB", typeof(short));
            dtSearch.Columns.Add("ExpenseCB", typeof(short));
            dtSearch.Columns.Add("CashCB", typeof(short));
            dtSearch.Columns.Add("DateAllorRangeGB", typeof(short));
            dtSearch.Columns.Add("From_Date", typeof(DateTime));
            dtSearch.Columns.Add("TODATE", typeof(DateTime));
            dtSearch.Columns.Add("AccountAllorRange", typeof(short));
            dtSearch.Columns.Add("From_Account_Description", typeof(string));
            dtSearch.Columns.Add("To_Account_Description", typeof(string));
            dtSearch.Columns.Add("ProjectIDAllorRange", typeof(short));
            dtSearch.Columns.Add("From_ProjectID", typeof(string));
            dtSearch.Columns.Add("To_ProjectID", typeof(string));
            dtSearch.Columns.Add("GridViewSettings", typeof(string));

            DataRow searchRow = dtSearch.NewRow();

            searchRow["WORK"] = includeWorkCheckBox.Checked ? 1 : 0;
            searchRow["OPEN1"] = includeOpenCheckBox.Checked ? 1 : 0;
            searchRow["HISTORY"] = includeHistoryCheckBox.Checked ? 1 : 0;
            searchRow["RevenueCB"] = amountTypeRevenueCheckBox.Checked ? 1 : 0;
            searchRow["ExpenseCB"] = amountTypeExpenseCheckBox.Checked ? 1 : 0;
            searchRow["CashCB"] = amountTypeCashCheckBox.Checked ? 1 : 0;

            if (dateAllRadioButton.Checked)
            {
                searchRow["DateAllorRangeGB"] = 1;
            }
            else if (dateFromRadioButton.Checked)
            {
                searchRow["DateAllorRangeGB"] = 2;
            }

            if (dateFromDatePicker.EditValue == null)
            {
                // The column is typed DateTime, so a null picker value is written as 1 January
                // 1900. SetSearchData later puts that date back into the picker.
                searchRow["From_Date"] = Convert.ToDateTime("01-01-1900");
            }
            else
            {
                searchRow["From_Date"] = dateFromDatePicker.EditValue;
            }

            if (dateToDatePicker.EditValue == null)
            {
                searchRow["TODATE"] = Convert.ToDateTime("01-01-1900");
            }
            else
            {
                searchRow["TODATE"] = dateToDatePicker.EditValue;
            }

            if (accountAllRadioButton.Checked)
            {
                searchRow["AccountAllorRange"] = 1;
            }
            else if (accountFromRadioButton.Checked)
            {
                searchRow["AccountAllorRange"] = 2;
            }

            searchRow["From_Account_Description"] = accountFromTextEdit.Text;
            searchRow["To_Account_Description"] = accountToTextEdit.Text;

            if (projectAllRadioButton.Checked)
            {
                searchRow["ProjectIDAllorRange"] = 1;
            }
            else if (projectFromRadioButton.Checked)
            {
                searchRow["ProjectIDAllorRange"] = 2;
            }

            searchRow["From_ProjectID"] = projectFromTextEdit.Text;
            searchRow["To_ProjectID"] = projectToTextEdit.Text;

            Stream stream = new MemoryStream();

            // The standard group summaries are removed before the layout is saved, so the saved
            // layout does not carry them, and added back to the view afterwards. SetSearchData
            // adds them back after restoring.
            ClearStandardGroupSummaries();

            detailView.SaveLayoutToStream(stream);
            AddStandardGroupSummaries();
            // The stream is rewound after saving so the reader starts from the first byte of the
            // layout.
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);

            string gridSettings = reader.ReadToEnd();

            searchRow["GridViewSettings"] = gridSettings;

            dtSearch.Rows.Add(searchRow);

            return dtSearch;
        }


        /// <summary>
        /// Reads row 0 of a table shaped like GetSearchData's output. Each flag is parsed from its
        /// ToString text, so a stored short or a numeric string both work. Checking a radio fires
        /// the pairing handlers that enable the editors. The saved grid layout is applied only when
        /// present, and the method ends by rerunning the query, which validates the restored
        /// criteria first.
        /// </summary>
        public void SetSearchData(DataTable dtSearch)
        {
            includeWorkCheckBox.Checked = short.Parse(dtSearch.Rows[0]["WORK"].ToString()) > 0;
            includeOpenCheckBox.Checked = short.Parse(dtSearch.Rows[0]["OPEN1"].ToString()) > 0;
            includeHistoryCheckBox.Checked = short.Parse(dtSearch.Rows[0]["HISTORY"].ToString()) > 0;
            amountTypeRevenueCheckBox.Checked = short.Parse(dtSearch.Rows[0]["RevenueCB"].ToString()) > 0;
            amountTypeExpenseCheckBox.Checked = short.Parse(dtSearch.Rows[0]["ExpenseCB"].ToString()) > 0;
            amountTypeCashCheckBox.Checked = short.Parse(dtSearch.Rows[0]["CashCB"].ToString()) > 0;

            switch (short.Parse(dtSearch.Rows[0]["DateAllorRangeGB"].ToString()))
            {
                case 1:
                    dateAllRadioButton.Checked = true;
                    break;
                case 2:
                    dateFromRadioButton.Checked = true;
                    break;
            }

            // Dates are restored even when All is selected. A 1 January 1900 value written for a
            // null picker comes back as that date.
            dateFromDatePicker.EditValue = Convert.ToDateTime(dtSearch.Rows[0]["From_Date"].ToString());
            dateToDatePicker.EditValue = Convert.ToDateTime(dtSearch.Rows[0]["TODATE"].ToString());

            switch (short.Parse(dtSearch.Rows[0]["AccountAllorRange"].ToString()))
            {
                case 1:
                    accountAllRadioButton.Checked = true;
                    break;
                case 2:
                    accountFromRadioButton.Checked = true;
                    break;
            }

            // Trim drops any padding the stored strings may carry before they go into the editors.
            accountFromTextEdit.Text = dtSearch.Rows[0]["From_Account_Description"].ToString().Trim();
            accountToTextEdit.Text = dtSearch.Rows[0]["To_Account_Description"].ToString().Trim();

            switch (short.Parse(dtSearch.Rows[0]["ProjectIDAllorRange"].ToString()))
            {
                case 1:
                    projectAllRadioButton.Checked = true;
                    break;
                case 2:
                    projectFromRadioButton.Checked = true;
                    break;
            }

            projectFromTextEdit.Text = dtSearch.Rows[0]["From_ProjectID"].ToString().Trim();
            projectToTextEdit.Text = dtSearch.Rows[0]["To_ProjectID"].ToString().Trim();

            if (!dtSearch.Rows[0]["GridViewSettings"].ToString().Trim().Equals(string.Empty))
            {
                Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(dtSearch.Rows[0]["GridViewSettings"].ToString().Trim()));
                // After the restore, the four standard summaries are removed by reference and
                // added again, so those instances are in the collection.
                detailView.RestoreLayoutFromStream(stream);
                ClearStandardGroupSummaries();
                AddStandardGroupSummaries();
            }

            RefreshResults();
        }

        #endregion

        #region Private Helpers

        private string GetMessage(int messageId)
        {
            return ThisApplication.GetMessage(messageId);
        }

        /// <summary>
        /// Grid message ids share the application's message store, so their text matches the
        /// captions shown in grid menus. ShowGridMenu relies on that match.
        /// </summary>
        private string GetMessage(XtraGridMessageId messageId)
        {
            return ThisApplication.GetMessage((int)messageId);
        }

        /// <summary>
        /// Removal is by reference, so only these four field instances are taken out of the group
        /// summary collection.
        /// </summary>
        private void ClearStandardGroupSummaries()
        {
            detailView.GroupSummary.Remove(SumAmount);
            detailView.GroupSummary.Remove(SumNetAmount);
            detailView.GroupSummary.Remove(SumCredit);
            detailView.GroupSummary.Remove(SumDebit);
        }

        /// <summary>
        /// Called during InitializeComponent and after every layout save or restore, so the four
        /// currency group totals stay on the view.
        /// </summary>
        private void AddStandardGroupSummaries()
        {
            detailView.GroupSummary.AddRange(new GridGroupSummaryItem[]
            {
                this.SumAmount,
                this.SumNetAmount,
                this.SumCredit,
                this.SumDebit
            });
        }


        private DialogResult DisplayMessage(string message)
        {
            return DisplayMessage(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Uses the host's message box when the form is hosted, otherwise a standard MessageBox
        /// titled with the product name. This lets validation and prompts work without a host.
        /// </summary>
        private DialogResult DisplayMessage(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (this.HostApplication != null)
            {
                return DexMessageBox.Show(this.HostApplication, message, buttons, icon);
            }
            else
            {
                return MessageBox.Show(this, message, Application.ProductName, buttons, icon);
            }
        }

        /// <summary>
        /// Hit-tests the grid at the current screen cursor position, converted to grid client
        /// coordinates. It returns a row and column only for a data cell in a zoom column.
        /// Everything else gives -1 and null, which both callers treat as no zoom target.
        /// </summary>
        private void GetZoomRowAndColumn(out int rowHandle, out GridColumn column)
        {
            GridHitInfo hinfo = detailView.CalcHitInfo(detailGridControl.PointToClient(Cursor.Position));

            if (hinfo.InRowCell && hinfo.Column != null && ColumnSupportsZoom(hinfo.Column))
            {
                rowHandle = hinfo.RowHandle;
                column = hinfo.Column;
            }
            else
            {
                rowHandle = -1;
                column = null;
            }
        }

        /// <summary>
        /// Exactly the two columns the designer styles as blue underlined links.
        /// </summary>
        private bool ColumnSupportsZoom(GridColumn column)
        {
            return column == projectIdColumn || column == docNumberColumn;
        }

        /// <summary>
        /// A DBNull project id does nothing. Otherwise the handler builds a host script: it
        /// declares locals, assigns the escaped project and user ids as literals, appends the
        /// stored ProjectMaintenanceZoom text and runs it in the product fetched from the host.
        /// Escaping keeps quotes in ids from breaking the literal.
        /// </summary>
        private void ZoomProject(int rowHandle)
        {
            DexApplication hostApp = this.HostApplication;
            DexProduct ptProduct = hostApp.Products[977];

            object projectIdObject = detailView.GetRowCellValue(rowHandle, projectIdColumn);

            if (DBNull.Value.Equals(projectIdObject))
            {
                return;
            }

            string projectIdString = (string)projectIdObject;

            using (DexScript script = hostApp.CreateScript())
            {
                // Locals

                script.Locals.Add("lProjectId", DexPrimitiveDataType.String); // In/Out
                script.Locals.Add("lUserId", DexPrimitiveDataType.String); // In
                script.Locals.Add("lMessage", DexPrimitiveDataType.String); // NOTE: Doesn't have to be declared, but LannoTro.PT.ProjectMaintenanceZoom would reference it.
                
                // Parameters and local initialization

                script.Append("lProjectId = " + DexApplication.EscapeString(projectIdString) + ";\r\n");
                script.Append("lUserId = " + DexApplication.EscapeString(ThisApplication.GPSession.CurrentUser.Id) + ";\r\n");

                // Script code

                script.Append(ThisApplication.GetSanscript("ProjectMaintenanceZoom"));


                // Execute script

                script.Execute(ptProduct);
            }
        }

        /// <summary>
        /// Reads every value the document zoom needs and replaces DBNull with a neutral value: 0
        /// for type and journal entry, 0m for sequence line, and an empty string for ids, with
        /// strings trimmed. A missing document number stops the zoom. A row whose sequence line is
        /// DBNull assigns "lSeqLine = 0;".
        /// </summary>
        private void ZoomDocument(int rowHandle)
        {
            DexApplication hostApp = this.HostApplication;
            DexProduct ptProduct = hostApp.Products[977];

            object docTypeObject = detailView.GetRowCellValue(rowHandle, docTypeColumn);
            docTypeObject = DBNull.Value.Equals(docTypeObject) ? 0 : docTypeObject;

            object docNumberObject = detailView.GetRowCellValue(rowHandle, docNumberColumn);
            
            if (DBNull.Value.Equals(docNumberObject))
            {
                return;
            }

            string docNumberString = (string)docNumberObject;

            object seqLineObject = detailView.GetRowCellValue(rowHandle, sequenceLineColumn);
            seqLineObject = DBNull.Value.Equals(seqLineObject) ? 0m : seqLineObject;

            object origMasterIdObject = detailView.GetRowCellValue(rowHandle, origMasterIdColumn);
            origMasterIdObject = DBNull.Value.Equals(origMasterIdObject) ? string.Empty : ((string)origMasterIdObject).Trim();

            object journalEntryObject = detailView.GetRowCellValue(rowHandle, journalEntryColumn);
            journalEntryObject = DBNull.Value.Equals(journalEntryObject) ? 0 : journalEntryObject;

            object projectIdObject = detailView.GetRowCellValue(rowHandle, projectIdColumn);
            projectIdObject = DBNull.Value.Equals(projectIdObject) ? string.Empty : ((string)projectIdObject).Trim();

            using (DexScript script = hostApp.CreateScript())
            {
                // Locals

                script.Locals.Add("lTrxStatus", DexPrimitiveDataType.Short); // In
                script.Locals.Add("lTrxType", DexPrimitiveDataType.Short); // In
                script.Locals.Add("lDocType", DexPrimitiveDataType.Short); // In
                script.Locals.Add("lDocNumber", DexPrimitiveDataType.String); // In
                script.Locals.Add("lSeqLine", DexPrimitiveDataType.Decimal); // In
                script.Locals.Add("lOrigMasterId", DexPrimitiveDataType.String); // In
                script.Locals.Add("lJournalEntry", DexPrimitiveDataType.Long); // In
                script.Locals.Add("lProjectId", DexPrimitiveDataType.String); // In

                // Parameters and local initialization

                script.Append("lTrxStatus = " + Convert.ToString(detailView.GetRowCellValue(rowHandle, trxOriginColumn)) + ";\r\n");
                script.Append("lTrxType = " + Convert.ToString(detailView.GetRowCellValue(rowHandle, trxTypeColumn)) + ";\r\n");
                script.Append("lDocType = " + Convert.ToString(docTypeObject) + ";\r\n");
                script.Append("lDocNumber = " + DexApplication.EscapeString(docNumberString) + ";\r\n");
                script.Append("lSeqLine = " + seqLineObject.ToString() + ";\r\n");
                script.Append("lOrigMasterId = " + DexApplication.EscapeString((string)origMasterIdObject) + ";\r\n");
                script.Append("lJournalEntry = " + Convert.ToString(journalEntryObject) + ";\r\n");
                script.Append("lProjectId = " + DexApplication.EscapeString((string)projectIdObject) + ";\r\n");

                // Script code

                if (this._ptVersion >= new Version(7, 50, 1, 201))
                {
                    script.Append(ThisApplication.GetSanscript("ProjectDocumentZoom2"));
                }
                else
                {
                    script.Append(ThisApplication.GetSanscript("ProjectDocumentZoom1"));
                }

                // Execute script

                script.Execute(ptProduct);
            }
        }

        /// <summary>
        /// Builds a per-user path under the application-data folder and creates the folder if it is
        /// missing. The file name comes from the type's full name, for example
        /// "LannoTro.AA.DetailInquiryForm.GridSettings.xml".
        /// </summary>
        private string GetSavedGridLayoutFilename()
        {
            string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"LannoTro\AA\");

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(path, this.GetType().FullName + ".GridSettings.xml");
        }

        /// <summary>
        /// Prefixes the form's name to the fragment key, so "GetDetails-010" is looked up as
        /// "DetailInquiryForm.GetDetails-010".
        /// </summary>
        private string GetSql(string scriptName)
        {
            return ThisApplication.GetSql("DetailInquiryForm." + scriptName);
        }

        /// <summary>
        /// Marks this form as the application's active form. DetailInquiryForm_Closed clears the
        /// mark only while it still points here.
        /// </summary>
        private void DetailInquiryForm_Activated(object sender, EventArgs e)
        {
            ThisApplication.ActiveForm = this;
        }

        #endregion

    }
}
