namespace LannoTro.XtraGrid
{
    /// <summary>
    /// Selects the output format for a grid export. The xls format is chosen by the Excel menu
    /// item.
    /// </summary>
    public enum ExportFileType
    {
        /// <summary>
        /// text
        /// </summary>
        Text = 0,
        /// <summary>
        /// hypertext
        /// </summary>
        Html = 1,
        /// <summary>
        /// extensible markup language
        /// </summary>
        Xml = 2,
        /// <summary>
        /// excel spreadsheet
        /// </summary>
        Xls = 3,
    }
}
