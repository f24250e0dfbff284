namespace LannoTro.XtraGrid
{
    using System;
    using DevExpress.XtraGrid;

    /// <summary>
    /// class to hold the event handlers of the grid control's context menu for exporting
    /// </summary>
    internal class XtraGridExportMenuHandler
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, so the click handlers need no
        /// null check.
        /// </summary>
        GridControl _gridControl;

        /// <summary>
        /// constructor 
        /// </summary>
        /// <param name="gridControl">grid</param>
        internal XtraGridExportMenuHandler(GridControl gridControl)
        {
            // Fail at construction rather than on the first menu click, when the cause would be
            // harder to trace.
            if(gridControl == null)
            {
                throw new ArgumentNullException("gridControl");
            }
            _gridControl = gridControl;
        }

        /// <summary>
        /// send the contents of the grid to 
        /// an xls file
        /// </summary>
        internal void ExportToExcel_Click(object sender, System.EventArgs e)
        {
            // All four handlers differ only in the file type passed to the shared export helper.
            XtraGridHelpers.ExportGrid(this._gridControl, ExportFileType.Xls);
        }

        /// <summary>
        /// send the contents of the grid 
        /// to an xml file
        /// </summary>
        internal void ExportToXML_Click(object sender, System.EventArgs e)
        {
            XtraGridHelpers.ExportGrid(this._gridControl, ExportFileType.Xml);
        }

        /// <summary>
        /// send the contents of the grid 
        /// to an html file
        /// </summary>
        internal void ExportToHTML_Click(object sender, System.EventArgs e)
        {
            XtraGridHelpers.ExportGrid(this._gridControl, ExportFileType.Html);
        }

        /// <summary>
        /// send the contents of the grid to 
        /// a txt file
        /// </summary>
        internal void ExportToText_Click(object sender, System.EventArgs e)
        {
            XtraGridHelpers.ExportGrid(this._gridControl, ExportFileType.Text);
        }
    }
}
