namespace LannoTro.AA
{
    /// <summary>
    /// constants for AA standard toolbar
    /// </summary>
    public enum StandardToolbarButton
    {
        /// <summary>
        /// no button
        /// </summary>
        Separator = 0,
        /// <summary>
        /// ok button
        /// </summary>
        Ok = 1,
        /// <summary>
        /// clear button
        /// </summary>
        Clear = 2,
        /// <summary>
        /// save button
        /// </summary>
        Save = 3,
        /// <summary>
        /// print
        /// </summary>
        Print = 4,
        /// <summary>
        /// preview
        /// </summary>
        PrintPreview = 5,
        /// <summary>
        /// export
        /// </summary>
        Export = 6,
        /// <summary>
        /// Redisplay
        /// </summary>
        Redisplay = 7,
        /// <summary>
        /// refresh
        /// </summary>
        Refresh = 8,
        /// <summary>
        /// help
        /// </summary>
        Help = 9,
        /// <summary>
        /// favorites button
        /// </summary>
        Favorites = 10,
    }
}
