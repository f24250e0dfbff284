// Stand-in of DevExpress WinForms (DevExpress.LookAndFeel, DevExpress.Skins): the look-and-feel
// settings are kept and change nothing in the plain WinForms controls.
using System.ComponentModel;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; }
        public bool UseWindowsXPTheme { get; set; }
    }

    public class DefaultLookAndFeel : Component
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }
}

namespace DevExpress.Skins
{
    // The code imports this namespace and uses none of its types.
    internal static class SkinsNamespace { }
}
