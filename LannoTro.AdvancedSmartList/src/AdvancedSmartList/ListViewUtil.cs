using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data;

using LannoTro.Windows.Forms;

namespace LannoTro.AdvancedSmartList
{
	internal class ListViewUtil
	{

		private struct LVCOLUMN
		{
			///<summary>
			///Flags
			///</summary>
			public uint mask;
			///<summary>
			///Alignment of the column: LVCFMT_LEFT, LVCFMT_RIGHT, LVCFMT_CENTER
			///</summary>
			public int fmt;
			///<summary>
			///Width of column
			///</summary>
			public int cx;
			///<summary>
			///Text Buffer
			///</summary>
			public string pszText;
			///<summary>
			///Character count in text buffer
			///</summary>
			public int cchTextMax;
			///<summary>
			///Subitem index for this column
			///</summary>
			public int iSubItem;
			///<summary>
			///Only if version is 5.0 and higher. Not using it right now
			///</summary>
			public int iImage;
			///<summary>
			///Only if version is 5.0 and higher. Not using it right now
			///</summary>
			public int iOrder;
		}
		private struct LVITEM
		{
			///<summary>
			///Flags specifying the attributes being set or retrieved
			///</summary>
			public uint mask;
			///<summary>
			///Zero based item index
			///</summary>
			public int iItem;
			///<summary>
			///One based subitem index. Should be 0 to set main item.iSubItem
			///</summary>
			public int iSubItem;
			///<summary>
			///Values specifying new state or being retreived 
			///</summary>
			public uint state;
			///<summary>
			///Mask for state valid bits
			///</summary>
			public uint stateMask;
			///<summary>
			///Pointer to buffer containing item text when reading listview item
			///If listview is to be told of new text this is pointer to new text
			///</summary>
			public string pszText;
			///<summary>
			///Size of text buffer. Value ignored when setting item.
			///</summary>
			public int cchTextMax;
			///<summary>
			///Image index into the control's image list. Set to I_IMAGECALLBACK to force callback. Use I_IMAGENONE for no image.
			///Calback should return -1 for no image.
			///</summary>
			public int iImage;

			///<summary>
			///32bit value associated with item. Only lParam member is valid when querying information about another application.
			///</summary>
			public IntPtr lParam;

		}

		#region Import dll functions
		/// <summary>
		/// Sends a message to a window's procedure. Not for formatting text
		/// </summary>
		/// <param name="hWnd">Handle of the window</param>
		/// <param name="msg">message</param>
		/// <param name="wParam">Pointer to a LVColumn structure used by message</param>
		/// <param name="lParam"></param>
		/// <returns>Depends on message used</returns>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendLVColumnMessage(
			IntPtr hWnd,
			int msg,
			IntPtr wParam,
			ref LVCOLUMN lParam);

		/// <summary>
		/// Sends a message to a window's procedure. Not for formatting text
		/// </summary>
		/// <param name="hWnd">Handle of the window</param>
		/// <param name="msg">message</param>
		/// <param name="wParam">Pointer to a LVItem structure used by message</param>
		/// <param name="lParam"></param>
		/// <returns>Depends on message used</returns>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendLVItemMessage(
			IntPtr hWnd,
			int msg,
			IntPtr wParam,
			ref LVITEM lParam);
		#endregion

		#region Constants
		/// <summary>
		/// Gets a column from a list view
		/// </summary>
		private const int LVM_GETCOLUMN = 0x1019;
		/// <summary>
		/// Retrieves some or all of a list view item's attributes
		/// </summary>
		private const int LVM_GETITEM = 0x1005;
		/// <summary>
		/// Uses VB to set a state for a list view item
		/// </summary>
		private const int LVM_SETITEMSTATE = 0x102B;

		private const int LVCF_TEXT = 0x0004;
		/// <summary>
		/// Get number of items in the list view
		/// </summary>
		private const int LVM_GETITEMCOUNT = 0x1004;
		/// <summary>
		/// pszText value being passed
		/// </summary>
		private const int LVIF_TEXT = 0x0001;
		/// <summary>
		/// lParam value is being passed
		/// </summary>
		private const int LVIF_PARAM = 0x0004;
		/// <summary>
		/// Item is selected
		/// </summary>
		private const int LVIS_SELECTED = 0x0002;
		#endregion

		/// <summary>
		/// Start from here to get a datatable of the columns and rows of the listview
		/// </summary>
		/// <param name="listViewHandle">Handle of the listview</param>
		/// <returns>DataTable of the listview or null</returns>
		internal static DataTable GetDataTableFromListView(IntPtr listViewHandle)
		{
			DataTable table = new DataTable();
			LVCOLUMN col = new LVCOLUMN();
			LVITEM item = new LVITEM();

			// Using 'BeginLoadData' and 'EndLoadData' tells the
			// the underlying DataView to halt index maintenance 
			// and event generation until all the data is loaded.
			// It should result in a significant performance gain
			// when creating new tables by code.
			table.BeginLoadData();

			// The first column holds the list's row index, so every list column is shifted by one
			// in the table.
			DataColumn identity = table.Columns.Add("rowIndex");
			identity.DataType = typeof(int);

			// Get the columns from the listview.
			// I'm doing this dynamically instead of using 'ViewDetailCol1' - 'ViewDetailCol4'
			// because this makes the code support '1' to 'n' column customizations.
			col.mask = LVCF_TEXT;
			int column = 0;
			while (true)
			{
				// The buffer is refilled on each pass, because the call writes the caption into
				// it. Captions are limited to 256 characters, and the padding is trimmed
				// afterwards.
				col.pszText = new string(' ', 256);
				col.cchTextMax = 256;

				// A zero result means there is no column at this index, which ends the loop. A
				// list with no columns gives a table holding only rowIndex.
				if ((IntPtr)0 == SendLVColumnMessage(listViewHandle, LVM_GETCOLUMN, (IntPtr)column, ref col))
				{
					// No more columns to read
					break;
				}

				DataColumn dc = table.Columns.Add();
				dc.Caption = col.pszText.Trim();

				column++;
			}
			int columnCount = column;
			int row;

			// Get the total # of items
			int itemCount = (int)Win32API.SendMessage(listViewHandle, LVM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
			
			item.mask = LVIF_TEXT | LVIF_PARAM;
			for (row = 0; row < itemCount; row++)
			{
				DataRow dr = table.NewRow();
				// Row n of the table is item n of the list, which is what SelectRow expects to
				// receive back.
				dr[0] = row;

				item.iItem = row;
				for (column = 0; column < columnCount; column++)
				{
					item.iSubItem = column;
					// Cell text is limited to 1024 characters. lParam is cleared so no value is
					// left from the previous cell.
					item.pszText = new string(' ', 1024);
					item.cchTextMax = 1024;
					item.lParam = IntPtr.Zero;

					// On failure the rest of this row's cells stay empty, but the row is still
					// added.
					if (IntPtr.Zero == SendLVItemMessage(listViewHandle, LVM_GETITEM, IntPtr.Zero, ref item))
					{
						// No more columns to read
						break;
					}
					dr[column + 1] = item.pszText.Trim();
				}
				table.Rows.Add(dr);
			}
			
			table.EndLoadData();

			return table;
		}

		/// <summary>
		/// Used to select a row in the listview with an item parameter
		/// </summary>
		/// <param name="listHandle">Handle of the listview</param>
		/// <param name="rowIndex">Index of the row to select</param>
		internal static void SelectRow(IntPtr listHandle, IntPtr rowIndex)
		{
			// actually select the row in the list using the designated
			// array (which must be unmanaged over the course of the call)
			LVITEM lvi = new LVITEM();
			lvi.stateMask = LVIS_SELECTED;
			lvi.state = LVIS_SELECTED;//this flag value will actually tell VB what we want it to do
			// wParam carries the item index. Only the selected bit is changed, because stateMask
			// covers only that bit.
			SendLVItemMessage(listHandle, LVM_SETITEMSTATE, rowIndex, ref lvi);
		}

		#region Public functions

		/// <summary>
		/// Find the Handle to the Listview
		/// </summary>
		/// <param name="parentWindow">Handle to the parent window of the listview (eg. Explorer)</param>
		/// <returns>The Listview's handle or Zero if none found</returns>
		internal static IntPtr GetListViewHandle(IntPtr parentWindow)
		{
			// The result comes back through a static field, so concurrent calls would overwrite
			// each other's results.
			_listHandle = IntPtr.Zero;
			Win32API.EnumChildWindows(parentWindow, new Win32API.EnumWindowsProc(ChildWindowEnum), IntPtr.Zero);
			return _listHandle;
		}
		#endregion

		private static bool ChildWindowEnum(IntPtr hwnd, IntPtr lParam)
		{
			NativeWindowController nwc = new NativeWindowController(hwnd);
			if (nwc.ClassName.Equals("SysListView32"))
			{
				// Found the listview of explorer window
				_listHandle = nwc.Handle;
				// Returning false stops enumeration at the first SysListView32 found. Zero is
				// returned if none is found.
				return false;
			}
			return true;
		}
		private static IntPtr _listHandle = IntPtr.Zero;
	}
}
