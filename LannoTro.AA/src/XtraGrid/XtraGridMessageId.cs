namespace LannoTro.XtraGrid
{
    /// <summary>
    /// message ids of the strings shown in the grid's column footer summary menu
    /// </summary>
    public enum XtraGridMessageId
    {
        /// <summary>
        /// Numbers are message ids for looking up the menu text, not indexes, so they must stay as
        /// they are.
        /// </summary>
        SumMenuText = 60010,
        MinMenuText = 60011,
        MaxMenuText = 60012,
        AvgMenuText = 60013,
        CountMenuText = 60014,
    }
}
