// Stand-in of DevExpress WinForms (DevExpress.Utils, DevExpress.Utils.Menu, DevExpress.Utils.WXPaint):
// formats, appearances, image collections and the menu items the grid menus are made of.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public enum HorzAlignment { Default, Near, Center, Far }

    /// <summary>
    /// How a value is shown: Format (a format provider, e.g. a custom formatter) and FormatString
    /// as in "{0:FormatString}".
    /// </summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        public IFormatProvider Format { get; set; }

        internal string GetDisplayText(object value)
        {
            if (value == null || value is DBNull) return "";
            string format = FormatString ?? "";
            if (format.Length == 0 && value is DateTime) format = "d";
            IFormatProvider provider = Format ?? CultureInfo.CurrentCulture;
            return string.Format(provider, format.Length == 0 ? "{0}" : "{0:" + format + "}", value);
        }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        public Font Font { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    /// <summary>
    /// Images of the stand-in's image collection, read from a resource. Its resource form is a
    /// byte array (resx mimetype application/x-microsoft.net.object.bytearray.base64, type
    /// "DevExpress.Utils.ImageCollectionStreamer, DevExpress"): a PNG strip of square images side
    /// by side, as high as one image; an empty array holds no image.
    /// </summary>
    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public class ImageCollectionStreamer
    {
        internal readonly List<Image> Images = new List<Image>();

        internal ImageCollectionStreamer(byte[] data)
        {
            if (data == null || data.Length == 0) return;
            using (Bitmap strip = new Bitmap(new MemoryStream(data)))
            {
                int size = strip.Height;
                for (int x = 0; size > 0 && x + size <= strip.Width; x += size)
                {
                    Images.Add(strip.Clone(new Rectangle(x, 0, size, size), strip.PixelFormat));
                }
            }
        }
    }

    internal class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(byte[]) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            byte[] data = value as byte[];
            return data != null ? new ImageCollectionStreamer(data) : base.ConvertFrom(context, culture, value);
        }
    }

    public class ImageCollection : ISupportInitialize
    {
        private ImageCollectionStreamer _stream;
        internal readonly List<Image> Images = new List<Image>();

        public ImageCollectionStreamer ImageStream
        {
            get { return _stream; }
            set
            {
                _stream = value;
                Images.Clear();
                if (value != null) Images.AddRange(value.Images);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>What a saved layout holds; the stand-in always saves the whole layout.</summary>
    public class OptionsLayoutBase
    {
        public static OptionsLayoutBase FullLayout { get; } = new OptionsLayoutBase();
    }

    public class OptionsLayoutGrid : OptionsLayoutBase
    {
        public bool StoreAllOptions { get; set; }
        public bool StoreAppearance { get; set; }
    }
}

namespace DevExpress.Utils.WXPaint
{
    public static class Painter
    {
        public static bool ThemesEnabled
        {
            get { return System.Windows.Forms.Application.RenderWithVisualStyles; }
        }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption) { Caption = caption; }

        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public event EventHandler Click;

        /// <summary>A click on the item, as the user's click on its menu entry.</summary>
        public void PerformClick()
        {
            if (Enabled && Click != null) Click(this, EventArgs.Empty);
        }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        public DXMenuCheckItem(string caption, bool check) : base(caption) { Checked = check; }
        public bool Checked { get; set; }
    }

    public class DXMenuItemCollection : System.Collections.ObjectModel.Collection<DXMenuItem> { }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
    }

    public class DXPopupMenu : DXSubMenuItem { }
}
