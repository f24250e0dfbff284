// Stand-in of the host bridge (Tamersoft.DexToNET): the menu items that add-ins add to a host form;
// the host window shows them in its menus, and a click raises Click.
namespace Tamersoft.DexToNET.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DexMenuItemCollection : IEnumerable<DexMenuItem>
    {
        private readonly List<DexMenuItem> _items = new List<DexMenuItem>();

        internal DexMenuItemCollection(DexForm form)
        {
            Form = form;
        }

        public DexForm Form { get; private set; }

        public DexMenuItem Add(string text, string shortcut)
        {
            var item = new DexMenuItem(text);
            _items.Add(item);
            Form.Product.Application.OnMenusChanged();
            return item;
        }

        public void Remove(string text)
        {
            if (_items.RemoveAll(i => i.Text == text) > 0)
            {
                Form.Product.Application.OnMenusChanged();
            }
        }

        public IEnumerator<DexMenuItem> GetEnumerator()
        {
            return _items.ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DexMenuItem
    {
        internal DexMenuItem(string text)
        {
            Text = text;
        }

        public event EventHandler Click;

        public string Text { get; private set; }

        /// <summary>The user clicks the item.</summary>
        public void PerformClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }
}
