/*
 * Connects a host product's explorer form to .NET code. The constructor hooks the explorer
 * window's load and close, several form and global procedures, and the favorites window's buttons
 * and closing, and re-raises each as a plain .NET event. Each hooked DexMethod is kept so that
 * Dispose can unmap it. CompleteInitialization, called after construction, adds the tree view hook
 * that rebuilds CurrentFavorite on each selection. GetData runs generated Dex scripts to read the
 * column definitions and then every list view cell into a DataTable, returned inside a
 * SmartListDataSet. The list view's window handle is cached, and the cache is dropped when the
 * explorer closes.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Handlers;
using LannoTro.Windows.Forms;

namespace LannoTro.AdvancedSmartList
{
	internal class SmartListIntegrator : IDisposable
	{
		#region Declarations

		/// <summary>
		/// Appended to the name of each integer, long integer or currency column to name the
		/// companion string column that GetData adds beside it; FIELDCAPTIONSUFFIX does the same
		/// for its caption.
		/// </summary>
		internal const string FIELDNAMESUFFIX = "F2CF3CC-53C4-4806-B78F-76D55DC283";
		internal const string FIELDCAPTIONSUFFIX = " - Formatted";

		private DexApplication _dexApp;
		private GPSession _session;
		/// <summary>
		/// Set once by CompleteInitialization; Dispose checks it to know whether the tree view
		/// handler was mapped.
		/// </summary>
		private bool _initialized;

		/// <summary>
		/// Cached list view window handle; reset to IntPtr.Zero when the explorer closes and
		/// refreshed lazily by ListViewHandle.
		/// </summary>
		private IntPtr _listViewHandle = IntPtr.Zero;
		/// <summary>
		/// Every DexMethod hooked in the constructor, kept so Dispose can unmap this instance's
		/// handlers from each one.
		/// </summary>
		private ArrayList _dexMethods = new ArrayList();
		/// <summary>
		/// Rebuilt on each tree view selection change and cleared when the explorer closes; null
		/// until the first selection.
		/// </summary>
		private SmartListFavorite _currentFavorite;

		public event EventHandler Loaded;
		public event EventHandler Closed;
		public event EventHandler CurrentFavoriteChanged;
		public event EventHandler ProcessingStarted;
		public event EventHandler ProcessingCompleted;
		public event EventHandler ListViewCleared;
		/// <summary>
		/// UpdateFavoriteFromListView fires before the sort and column width update procedure runs,
		/// and RestartASL fires before UpdateTreeWidth.
		/// </summary>
		public event EventHandler UpdateFavoriteFromListView;
		public event EventHandler FavoritesWindowButtonPressed;
		public event EventHandler RestartASL;
		/// <summary>
		/// FavoritesWindowClosing and FavoritesWindowButtonPressed pass on the original sender and
		/// CancelEventArgs, so a subscriber can cancel the window's action.
		/// </summary>
		public event CancelEventHandler FavoritesWindowClosing;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes an instance of the SmartListIntegrator class.
		/// </summary>
		public SmartListIntegrator(DexApplication dexApp, GPSession gpSession)
		{
			if (dexApp == null)
			{
				throw new ArgumentNullException();
			}

			if (gpSession == null)
			{
				throw new ArgumentNullException("gpSession");
			}

			// Both fields must be set before the lines below, because every product, form and
			// window property reads _dexApp.
			this._dexApp = dexApp;
			this._session = gpSession;

			//Map events.
			this.ExplorerWindow.Loaded += new EventHandler(smartListExplorer_Loaded);
			this.ExplorerWindow.Closed += new EventHandler(smartListExplorer_Closed);

			// Before-triggers on two list-clearing form procedures both raise ListViewCleared.
			DexMethod dexMethod = new DexMethod(this.Product, this.ExplorerForm, DexMethodType.Before, "ASI_Explorer_Clear_List_View");
			dexMethod.Executed += new EventHandler(smartListClearListView_Executed);
			this._dexMethods.Add(dexMethod);

			dexMethod = new DexMethod(this.Product, this.ExplorerForm, DexMethodType.Before, "ASI_Explorer_Clear_List_View_Ex");
			dexMethod.Executed += new EventHandler(smartListClearListView_Executed);
			this._dexMethods.Add(dexMethod);

			// Global procedures are taken from the product's Procedures collection instead of
			// being built as form methods.
			dexMethod = this.Product.Procedures["ASI_Update_Processing_Message"];
			dexMethod.Executed += new EventHandler(smartListUpdateProcessingMessage_Executed);
			this._dexMethods.Add(dexMethod);

			dexMethod = this.Product.Procedures["ASI_Update_Stop_Message"];
			dexMethod.Executed += new EventHandler(smartListUpdateStopMessage_Executed);
			this._dexMethods.Add(dexMethod);

			dexMethod = new DexMethod(this.Product, this.ExplorerForm, DexMethodType.Before, "ASI_Update_Sort_and_Column_Width");
			dexMethod.Executed += new EventHandler(smartListUpdateSortAndColumnWidth_Executed);
			this._dexMethods.Add(dexMethod);

			dexMethod = new DexMethod(this.Product, this.ExplorerForm, DexMethodType.Before, "UpdateTreeWidth");
			dexMethod.Executed += new EventHandler(smartListUpdateTreeWidth_Executed);
			this._dexMethods.Add(dexMethod);

			this.FavoritesWindow.Closing += new CancelEventHandler(smartListFavoritesWindow_Closing);

			this.FavoritesWindow.Fields["Add Button"].ValueChanging += new CancelEventHandler(smartListFavoritesWindowButton_ValueChanging);
			// The extra add button field is hooked only when the host's main product major version
			// is 9 or later.
			if (this._dexApp.HostApplication.MainProductVersionInfo.Version.Major >= 9)
			{
				this.FavoritesWindow.Fields["(L) bdlAddButton"].ValueChanging += new CancelEventHandler(smartListFavoritesWindowButton_ValueChanging);
			}
			this.FavoritesWindow.Fields["Modify Button"].ValueChanging += new CancelEventHandler(smartListFavoritesWindowButton_ValueChanging);
			this.FavoritesWindow.Fields["Remove Button"].ValueChanging += new CancelEventHandler(smartListFavoritesWindowButton_ValueChanging);
			this.FavoritesWindow.Fields["Cancel Button"].ValueChanging += new CancelEventHandler(smartListFavoritesWindowButton_ValueChanging);

			// Any exception in this block is swallowed, so construction completes with whatever
			// hooks were already added to _dexMethods.
			try
			{
				dexMethod = new DexMethod(this.Product, this.ExplorerForm, DexMethodType.Before, "ASI_Explorer_Clear_List_View_Ex");
				dexMethod.Executed += new EventHandler(smartListUpdateProcessingMessage_Executed);
				this._dexMethods.Add(dexMethod);

				dexMethod = this.Product.Procedures["ADH_GetRecords_UserSmartList"];
				dexMethod.Executed += new EventHandler(smartListUpdateStopMessage_Executed);
				this._dexMethods.Add(dexMethod);
			}
			catch 
			{
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Looked up on each access rather than cached; the form and window properties all chain
		/// from it.
		/// </summary>
		public DexProduct Product
		{
			get
			{
				return this._dexApp.Products[1493];
			}
		}

		public DexForm ExplorerForm
		{
			get
			{
				return this.Product.Forms["ASI_Explorer"];
			}
		}

		public DexWindow ExplorerWindow
		{
			get
			{
				return this.ExplorerForm.Windows["ASI_Explorer"];
			}
		}

		public DexWindow FavoritesWindow
		{
			get
			{
				return this.ExplorerForm.Windows["ASI_Explorer_Favorites"];
			}
		}

		public SmartListFavorite CurrentFavorite
		{
			get
			{
				return this._currentFavorite;
			}
		}

		public IntPtr ListViewHandle
		{
			get
			{
				// Reuses the cached handle only while it is non-zero and still names a live
				// window; otherwise it searches the explorer window again and caches the result.
				if (this._listViewHandle != IntPtr.Zero && Win32API.IsWindow(this._listViewHandle))
				{
					return this._listViewHandle;
				}

				this._listViewHandle = ListViewUtil.GetListViewHandle(this.ExplorerWindow.WindowHandle);
				return this._listViewHandle;
			}
		}

		/// <summary>
		/// Gets a value indicating whether an ASL Search is in progress.
		/// </summary>
		public bool SmartListSearch
		{
			get
			{
				// Make a call into Dynamics to see if ASL_Search is true...
				BoolArrayDataHandler handler = new BoolArrayDataHandler(1);
				using (DexScript script = this.Product.Application.CreateScript(handler))
				{
					// The global read here is ASI_Stop_Processing_Search; its boolean lands in
					// element 0 of the one-element handler array.
					script.AddBooleanReturnStatement("ASI_Stop_Processing_Search of globals");
					script.Execute(this.Product);
				}

				// Return the result flag
				return handler.Array[0];
			}
		}
		#endregion

		internal void CompleteInitialization()
		{
			// Makes repeated calls harmless, so the tree view handler is mapped only once.
			if (this._initialized)
			{
				return;
			}
			this._initialized = true;


            this.ExplorerWindow.Fields["ASI_ExplorerTreeView"].ValueChanged += new EventHandler(smartListExplorerTreeView_ValueChanged);
		}

		#region Methods

		/// <summary>
		/// Returns null if any displayed column has a blank label. Otherwise the table has a
		/// leading Row Index column, then one column per list view column, or two for numeric ones.
		/// </summary>
		internal SmartListDataSet GetData()
		{
			SmartListColumn[] columns;
			SmartListColumn primarySortColumn;
			SortOrder primarySortOrder;
			DataTable data;

			//Get general information about the data set
			SmartListColumnHandler columnHandler = new SmartListColumnHandler();
			using (DexScript script = this._dexApp.CreateScript(columnHandler))
			{
				script.Locals.Add("lColumn", DexPrimitiveDataType.Short);
				script.Locals.Add("lSortColumn", DexPrimitiveDataType.Short);
				script.Locals.Add("lSortOrder", DexPrimitiveDataType.Short);

				// The sort column is shifted down by one to index the returned column array, so a
				// result of 0 becomes -1, which the code below treats as no primary sort column.
				script.Append("lSortColumn = ListView_GetSortColumn(ASI_ExplorerListView of window ASI_Explorer of form ASI_Explorer, lSortOrder) - 1;\r\n");
				script.Append("range clear table ASI_Explorer_Favorites_Columns;\r\n");
				script.Append("clear table ASI_Explorer_Favorites_Columns;\r\n");
				// The range start and end both use the current favorite's sequence minus one,
				// dictionary ID, type and name, so only that favorite's column rows are read.
				script.Append("ASI_Favorite_Sequence of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Sequence of window ASI_Explorer of form ASI_Explorer - 1;\r\n");
				script.Append("ASI_Favorite_Dict_ID of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Dict_ID of window ASI_Explorer of form ASI_Explorer;\r\n");
				script.Append("ASI_Favorite_Type of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Type of window ASI_Explorer of form ASI_Explorer;\r\n");
				script.Append("ASI_Favorite_Name of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Name of window ASI_Explorer of form ASI_Explorer;\r\n");
				script.Append("range start table ASI_Explorer_Favorites_Columns by ASI_Explorer_Favorites_Columns_Key1;\r\n");
				script.Append("fill table ASI_Explorer_Favorites_Columns;\r\n");
				script.Append("ASI_Favorite_Sequence of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Sequence of window ASI_Explorer of form ASI_Explorer - 1;\r\n");
				script.Append("ASI_Favorite_Dict_ID of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Dict_ID of window ASI_Explorer of form ASI_Explorer;\r\n");
				script.Append("ASI_Favorite_Type of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Type of window ASI_Explorer of form ASI_Explorer;\r\n");
				script.Append("ASI_Favorite_Name of table ASI_Explorer_Favorites_Columns = ASI_Favorite_Name of window ASI_Explorer of form ASI_Explorer;\r\n");
				script.Append("range end table ASI_Explorer_Favorites_Columns by ASI_Explorer_Favorites_Columns_Key1;\r\n");

				script.Append("get first table ASI_Explorer_Favorites_Columns;\r\n");
				script.Append("while err() = OKAY do\r\n");
				// Only displayed columns advance lColumn, which selects the list view label; each
				// emits three returns: datatype and field name, field sequence, then width and
				// label.
				script.Append("if ASI_Display_Column of table ASI_Explorer_Favorites_Columns then\r\n");
				script.Append("increment lColumn;\r\n");
				script.AddIntegerAndStringReturnStatement("ASI_Field_Datatype of table ASI_Explorer_Favorites_Columns", "ASI_Field_Name of table ASI_Explorer_Favorites_Columns");
				script.AddIntegerReturnStatement("ASI_Field_Sequence of table ASI_Explorer_Favorites_Columns");
				script.AddIntegerAndStringReturnStatement("ASI_Display_Column_Width of table ASI_Explorer_Favorites_Columns", "ListView_ColumnGetLabel(ASI_ExplorerListView of window ASI_Explorer of form ASI_Explorer, lColumn)");
				script.Append("end if;\r\n");
				script.Append("get next table ASI_Explorer_Favorites_Columns;\r\n");
				script.Append("end while;\r\n");
				script.Append("range clear table ASI_Explorer_Favorites_Columns;\r\n");

				// After a bare return statement, the script returns the sort column index and a
				// flag that is true only for LV_SORT_ASCENDING.
				script.AddReturnStatement();
				script.AddIntegerReturnStatement("lSortColumn");

				script.Append("if lSortOrder = LV_SORT_ASCENDING then\r\n");
				script.AddBooleanReturnStatement("true");
				script.Append("else\r\n");
				script.AddBooleanReturnStatement("false");
				script.Append("end if;\r\n");

				script.Execute(this.Product);
			}
			columns = columnHandler.Columns;
			// Example: a list view sort column of 3 gives index 2, the third displayed column.
			if (columnHandler.SortColumnIndex > -1)
			{
				primarySortColumn = columns[columnHandler.SortColumnIndex];
			}
			else
			{
				primarySortColumn = null;
			}
			primarySortOrder = columnHandler.SortOrder;

			// Clean up the columns data. That is to try to address the exception that could happen when there are duplicate columns in
			// the LV.
			Hashtable hashName = new Hashtable();

			foreach (SmartListColumn col in columns)
			{
				if (!hashName.ContainsKey(col.Name))
					hashName.Add(col.Name, col.Name);
				else
				{
					for (int i = 2; true; i++)
					{
						// Example: a second Amount becomes Amount002, and a third, finding
						// Amount002 taken, becomes Amount003; numbers above 999 are not padded.
						string newName = col.Name + Convert.ToString(i).PadLeft(3, '0');
						if (!hashName.ContainsKey(newName))
						{
							col.Name = newName;
							hashName.Add(newName, newName);
							break;
						}
					}
				}
			}


			//Create the DataTable
			data = new DataTable();
			data.Columns.Add("Row Index", typeof(int));

			foreach (SmartListColumn column in columns)
			{
				// A column with no label aborts the whole read: the partly built table is disposed
				// and null is returned.
				if (column.DisplayName == null || column.DisplayName.Trim().Length == 0)
				{
					data.Dispose();
					return null;
				}

				switch (column.DataType)
				{
					case SmartListDatatype.Integer:
					case SmartListDatatype.LongInteger:
					case SmartListDatatype.Currency:
						// Integers, long integers and currency are stored as decimal with a string
						// companion column, matching the currency value and text that the data
						// script returns for these types.
						DataColumn dCol = data.Columns.Add(column.Name, typeof(decimal));
						dCol.Caption = column.DisplayName;
						
						// Add extra columns obo ColumnFormatting
						dCol = data.Columns.Add(column.Name + FIELDNAMESUFFIX , typeof(string));
						dCol.Caption = column.DisplayName + FIELDCAPTIONSUFFIX;
						
						break;
					case SmartListDatatype.Date:
					case SmartListDatatype.Time:
						dCol = data.Columns.Add(column.Name, typeof(DateTime));
						dCol.Caption = column.DisplayName;
						break;
					default:
						dCol = data.Columns.Add(column.Name, typeof(string));
						dCol.Caption = column.DisplayName;
						break;
				}
			}

			//Get the data
			SmartListDataHandler dataHandler = new SmartListDataHandler(data, this._session.FunctionalCurrency);
			using (DexScript script = this._dexApp.CreateScript(dataHandler))
			{
				script.Locals.Add("lCount", DexPrimitiveDataType.Long);
				script.Locals.Add("lItem", DexPrimitiveDataType.Long);
				script.Locals.Add("lString", DexPrimitiveDataType.String);
				script.Locals.Add("lCurrency", DexPrimitiveDataType.Currency);

				// colIndex is the 1-based list view subitem; returnIndex counts the values emitted
				// so far, two for a numeric column and one for any other.
				int colIndex = 1;
				int returnIndex = 0;

				foreach (SmartListColumn column in columns)
				{
					// Columns are read in batches, each wrapped in its own loop over all rows. A
					// batch opens at column 1 or at a multiple of 100, and closes at the last
					// column or just before the next multiple, giving batches 1–99, 100–199 and so
					// on.
					if (colIndex == 1 || colIndex % 100 == 0)
					{
                        script.Append("default form to ASI_Explorer;\r\n");
						script.Append("default window to ASI_Explorer;\r\n");
						script.Append("lCount = ListView_ItemCount(ASI_ExplorerListView);\r\n");
						script.Append("for lItem = 1 to lCount do\r\n");
						
						if (colIndex != 1)
						{
							// Later batches tell the handler where their values start, one past
							// the values already returned; for example, 100 after 99 string
							// columns.
							dataHandler.StartColumnIndex = returnIndex + 1;
						}
					}

					switch (column.DataType)
					{
						case SmartListDatatype.Currency:
							script.Append("lString = ListView_ItemGetSubitem(ASI_ExplorerListView, lItem, " + Convert.ToString(colIndex) + ");\r\n");
							script.Append("lCurrency = ListView_ItemGetCurrencySubitem(ASI_ExplorerListView, lItem, " + Convert.ToString(colIndex) + ");\r\n");
							script.AddCurrencyReturnStatement("lCurrency");
							script.AddStringReturnStatement("lString");
							returnIndex += 2;
							break;
						case SmartListDatatype.Integer:
						case SmartListDatatype.LongInteger:
							script.Append("lString = ListView_ItemGetSubitem(ASI_ExplorerListView, lItem, " + Convert.ToString(colIndex) + ");\r\n");
							script.Append("lCurrency = ListView_ItemGetCurrencySubitem(ASI_ExplorerListView, lItem, " + Convert.ToString(colIndex) + ");\r\n");
							script.AddCurrencyReturnStatement("lCurrency");
							script.AddStringReturnStatement("lString");
							returnIndex += 2;
							break;
						case SmartListDatatype.Date:
							script.AddDateReturnStatement("ListView_ItemGetDateSubitem(ASI_ExplorerListView, lItem, " + Convert.ToString(colIndex) + ")");
							returnIndex++;
							break;
						case SmartListDatatype.Time:
							script.AddTimeReturnStatement("ListView_ItemGetTimeSubitem(ASI_ExplorerListView, lItem, " + Convert.ToString(colIndex) + ")");
							returnIndex++;
							break;
						default:
							script.AddStringReturnStatement("ListView_ItemGetSubitem(ASI_ExplorerListView, lItem, " + Convert.ToString(colIndex) + ")");
							returnIndex++;
							break;
					}

					// Each batch is executed on its own and the body is then cleared; with no
					// columns nothing executes, and the table keeps only Row Index.
					if (colIndex == columns.Length || (colIndex + 1) % 100 == 0)
					{
						script.Append("end for;\r\n");
						dataHandler.EndColumnIndex = returnIndex;
						script.Execute(this.Product);
						script.ClearBody();
					 }
					colIndex++;
				}
			}

			//Return the data set
			return new SmartListDataSet(columns, primarySortColumn, primarySortOrder, data);

}

		internal void Refresh()
		{
			// Does nothing when the explorer is closed; otherwise it fires the refresh button's
			// change script.
			if(this.ExplorerWindow.IsOpen)
			{
				//Click refresh to get the data.
				this.ExplorerWindow.Fields["ASI_NAV_Refresh_Button"].OnChange();
			}
		}

		internal void SelectRow(int rowIndex)
		{
			// The row index is converted to a pointer-sized value for the list view utility.
			ListViewUtil.SelectRow(this.ListViewHandle, (IntPtr)rowIndex);
		}
		#endregion

		#region IDispose Methods
		/// <summary>
		/// Cleans up obejcts used by the class before it is destroyed.
		/// </summary>
		public void Dispose()
		{
			// The tree view handler is unmapped only when CompleteInitialization has run; the
			// favorites window handlers, mapped in the constructor, always are.
			if (this._initialized)
			{
				this.ExplorerWindow.Fields["ASI_ExplorerTreeView"].ValueChanged -= new EventHandler(smartListExplorerTreeView_ValueChanged);
			}
			this.FavoritesWindow.UnMapEvents(this);

			// Failures while unmapping procedure hooks are swallowed, so the explorer window
			// handlers below are still removed.
			try
			{
				foreach (DexMethod dexMethod in this._dexMethods)
				{
					dexMethod.UnMapEvents(this);
				}
				this._dexMethods.Clear();
			}
			catch
			{
			}

			//UnMap evenets
			this.ExplorerWindow.Loaded -= new EventHandler(smartListExplorer_Loaded);
			this.ExplorerWindow.Closed -= new EventHandler(smartListExplorer_Closed);
		}
		#endregion

		#region Events
		private void smartListExplorer_Loaded(object sender, EventArgs e)
		{
			if (this.Loaded != null)
			{
                this.Loaded(this, EventArgs.Empty);
			}
		}
		
		private void smartListExplorer_Closed(object sender, EventArgs e)
		{
			// Clearing the cache makes ListViewHandle search again when a new explorer window is
			// opened.
			this._listViewHandle = IntPtr.Zero;
			this._currentFavorite = null;

			if (this.Closed != null)
			{
                this.Closed(this, EventArgs.Empty);
			}
		}

		private void smartListExplorerTreeView_ValueChanged(object sender, EventArgs e)
		{
			short favoriteID;
			short favoriteType;
			string categoryName;
			SmartListSaveLevel saveLevel;
			string viewName;

			// Five values come back in order: dictionary ID, type, category label, save level and
			// view name.
			ArrayDataHandler dataHandler = new ArrayDataHandler(5);
			using (DexScript script = this._dexApp.CreateScript(dataHandler))
			{
				script.Locals.Add("lCategoryName", DexPrimitiveDataType.String);
				script.Locals.Add("lNode", DexPrimitiveDataType.Long);
				script.Locals.Add("lSaveLevel", DexPrimitiveDataType.Short);

				script.Append("default form to ASI_Explorer;\r\n");
				script.Append("default window to ASI_Explorer;\r\n");
				
				script.Append("lCategoryName = TreeView_GetNodeLabel(ASI_ExplorerTreeView, ASI_Category_Node_ID);\r\n");
				script.Append("lNode = TreeView_GetSelectedNode(ASI_ExplorerTreeView);\r\n");
				// The save level is the selected node's image index minus two; for example, image
				// 3 gives level 1, which is later cast to SmartListSaveLevel.
				script.Append("lSaveLevel = TreeView_GetNodeImage(ASI_ExplorerTreeView, lNode, TV_SELECTEDIMAGE) - 2;\r\n");

				script.AddIntegerReturnStatement("ASI_Favorite_Dict_ID");
				script.AddIntegerReturnStatement("ASI_Favorite_Type");
				script.AddStringReturnStatement("lCategoryName");
				script.AddIntegerReturnStatement("lSaveLevel");

				// The view name is returned blank when the favorite name equals the text of its
				// sequence minus one.
				script.Append("if ASI_Favorite_Name <> str(ASI_Favorite_Sequence - 1) then\r\n");
				script.AddStringReturnStatement("ASI_Favorite_Name");
				script.Append("else\r\n");
				script.AddStringReturnStatement("\"\"");
				script.Append("end if;\r\n");

				script.Execute(this.Product);
			}

			favoriteID = dataHandler.GetInt16(0);
			favoriteType = dataHandler.GetInt16(1);
			categoryName = dataHandler.GetString(2);
			saveLevel = (SmartListSaveLevel)dataHandler.GetInt16(3);
			viewName = dataHandler.GetString(4);

			this._currentFavorite = new SmartListFavorite(this, favoriteID, favoriteType, categoryName, saveLevel, viewName);
			
			if (this.CurrentFavoriteChanged != null)
			{
                // Unlike the other events, this one passes the new favorite as sender.
                this.CurrentFavoriteChanged(this._currentFavorite, EventArgs.Empty);
			}
		}

		private void smartListUpdateProcessingMessage_Executed(object sender, EventArgs e)
		{
			if (this.ProcessingStarted != null)
			{
                this.ProcessingStarted(this, EventArgs.Empty);
			}
		}

		private void smartListUpdateStopMessage_Executed(object sender, EventArgs e)
		{
			if (this.ProcessingCompleted != null)
			{
                this.ProcessingCompleted(this, EventArgs.Empty);
			}
		}

		private void smartListClearListView_Executed(object sender, EventArgs e)
		{
			if (this.ListViewCleared != null)
			{
                this.ListViewCleared(this, EventArgs.Empty);
			}
		}

		private void smartListUpdateSortAndColumnWidth_Executed(object sender, EventArgs e)
		{
			if (this.UpdateFavoriteFromListView != null)
			{
                this.UpdateFavoriteFromListView(this, EventArgs.Empty);
			}
		}

		private void smartListUpdateTreeWidth_Executed(object sender, EventArgs e)
		{
			if (this.RestartASL != null)
			{
                this.RestartASL(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Shared by every hooked favorites window button; the button field is passed on as sender.
		/// </summary>
		private void smartListFavoritesWindowButton_ValueChanging(object sender, CancelEventArgs e)
		{
			if (this.FavoritesWindowButtonPressed != null)
			{
                this.FavoritesWindowButtonPressed(sender, e);
			}
		}

		private void smartListFavoritesWindow_Closing(object sender, CancelEventArgs e)
		{
			if (this.FavoritesWindowClosing != null)
			{
                this.FavoritesWindowClosing(sender, e);
			}
		}
		#endregion
	}

	/// <summary>
	/// Holds GetData's result; the sort column and order can be replaced afterwards, while the
	/// column array and table references are fixed.
	/// </summary>
	internal class SmartListDataSet
	{
		private SmartListColumn[] _columns;
		private SmartListColumn _primarySortColumn;
		private SortOrder _primarySortOrder;
		private DataTable _data;

		internal SmartListDataSet(SmartListColumn[] columns, SmartListColumn primarySortColumn, SortOrder primarySortOrder, DataTable data)
		{
			this._columns = columns;
			this._primarySortColumn = primarySortColumn;
			this._primarySortOrder = primarySortOrder;
			this._data = data;
		}

		internal SmartListColumn[] Columns
		{
			get
			{
				return this._columns;
			}
		}

		internal SmartListColumn PrimarySortColumn
		{
			get
			{
				return this._primarySortColumn;
			}
			set
			{
				this._primarySortColumn = value;
			}
		}

		internal SortOrder PrimarySortOrder
		{
			get
			{
				return this._primarySortOrder;
			}
			set
			{
				this._primarySortOrder = value;
			}
		}

		internal DataTable Data
		{
			get
			{
				return this._data;
			}
		}
	}

	/// <summary>
	/// Describes one list view column; GetData also uses Name as its DataTable column name.
	/// </summary>
	internal class SmartListColumn
	{
		private string _name;
		private SmartListDatatype _dataType;
		private string _displayName;
		private short _displayIndex;
		private short _physicalIndex;
		private short _displayWidth;

		internal SmartListColumn(string name, SmartListDatatype dataType)
		{
			this._name = name;
			this._dataType = dataType;
		}

		internal string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				// Only the setter rejects null or empty names; the constructor stores whatever it
				// is given.
				if (value == null || value.Length == 0)
				{
					throw new ArgumentNullException();
				}
				this._name = value;
			}
		}

		internal SmartListDatatype DataType
		{
			get
			{
				return this._dataType;
			}
		}

		internal string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				// Null becomes empty, which GetData still treats as a missing label.
				if (value == null)
				{
					value = "";
				}
				this._displayName = value;
			}
		}

		internal short DisplayIndex
		{
			get
			{
				return this._displayIndex;
			}
			set
			{
				this._displayIndex = value;
			}
		}

		internal short PhysicalIndex
		{
			get
			{
				return this._physicalIndex;
			}
			set
			{
				this._physicalIndex = value;
			}
		}

		internal short DisplayWidth
		{
			get
			{
				return this._displayWidth;
			}
			set
			{
				// Negative widths are rejected; zero is allowed.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				this._displayWidth = value;
			}
		}
	}
}
