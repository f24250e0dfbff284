/*
 * Declares the callback through which a lookup reports its selected field.
 */
using Tamersoft.DexToNET;

namespace LannoTro.GPFramework
{
    #region Delegates

    public delegate void LookupSelectHandler(DexWindowField selection);

    #endregion
}
