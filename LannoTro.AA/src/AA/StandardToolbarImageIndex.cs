/*
 * Maps each standard toolbar image name to its zero-based position in the toolbar picture list.
 */
namespace LannoTro.AA
{
    /// <summary>
    /// indexes into the standard toolbar picture list
    /// </summary>
    public enum StandardToolbarImageIndex
    {
        AdvancedSearch = 0,
        Clear = 1,
        Delete = 2,
        Expansion = 3,
        Help = 4,
        Lookup = 5,
        New = 6,
        NoteAbsent = 7,
        NotePresent = 8,
        Ok = 9,
        Open = 10,
        Printer = 11,
        Redisplay = 12,
        /// <summary>
        /// Refresh shares the value 12 with Redisplay, so both select the same image.
        /// </summary>
        Refresh = 12,
        Save = 13,
        WindowNoteAbsent = 14,
        WindowNotePresent = 15,
        Export = 16,
        PrintPreview = 17,
        Favorites= 18,
    }
}
