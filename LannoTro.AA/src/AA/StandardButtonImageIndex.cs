namespace LannoTro.AA
{
    /// <summary>
    /// indexes to images in the standard toolbar
    /// style form.
    /// </summary>
    public enum StandardButtonImageIndex
    {
        /// <summary>
        /// Values are positions in the image list, so the list order must match.
        /// </summary>
        Lookup = 0,
        Help = 1,
    }
}
