// Stand-in of the host bridge (Tamersoft.DexToNET): a host product (dictionary) with its forms, procedures,
// globals and constants, each looked up by name and made on first use.
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Resources of a product by name (case-insensitive), made on first use.</summary>
    public class DexNamedCollection<T> : IEnumerable<T>
    {
        private readonly Dictionary<string, T> _items = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
        private readonly Func<string, T> _create;

        internal DexNamedCollection(Func<string, T> create)
        {
            _create = create;
        }

        public T this[string name]
        {
            get
            {
                T item;
                if (!_items.TryGetValue(name, out item))
                {
                    item = _create(name);
                    _items.Add(name, item);
                }

                return item;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.Values.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DexProduct
    {
        private readonly List<DexMethod> _methods = new List<DexMethod>();

        internal DexProduct(DexApplication application, short id, string name)
        {
            Application = application;
            Id = id;
            Name = name;
            Forms = new DexNamedCollection<DexForm>(n => new DexForm(this, n));
            Procedures = new DexNamedCollection<DexMethod>(n => new DexMethod(this, null, DexMethodType.Procedure, n));
            Globals = new DexNamedCollection<DexGlobal>(n => new DexGlobal(n));
            Constants = new DexNamedCollection<DexConstant>(n => new DexConstant(n));
        }

        public DexApplication Application { get; private set; }
        public short Id { get; private set; }
        public string Name { get; private set; }
        public DexNamedCollection<DexForm> Forms { get; private set; }
        public DexNamedCollection<DexMethod> Procedures { get; private set; }
        public DexNamedCollection<DexGlobal> Globals { get; private set; }
        public DexNamedCollection<DexConstant> Constants { get; private set; }

        internal List<DexMethod> Methods
        {
            get { return _methods; }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A global variable; an array global's elements are reached with the indexer.</summary>
    public class DexGlobal
    {
        private Dictionary<int, DexGlobal> _elements;

        internal DexGlobal(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public object Value { get; set; }

        public DexGlobal this[int index]
        {
            get
            {
                if (_elements == null)
                {
                    _elements = new Dictionary<int, DexGlobal>();
                }

                DexGlobal element;
                if (!_elements.TryGetValue(index, out element))
                {
                    element = new DexGlobal(Name + "[" + index + "]");
                    _elements.Add(index, element);
                }

                return element;
            }
        }
    }

    /// <summary>A constant of the product; its value is 0 unless the host set it.</summary>
    public class DexConstant
    {
        internal DexConstant(string name)
        {
            Name = name;
            Value = 0;
        }

        public string Name { get; private set; }
        public object Value { get; set; }
    }

    public enum DexMethodType
    {
        Procedure,
        Before,
        After,
        ExecuteCallback,
        Bitmap
    }

    /// <summary>
    /// A procedure or form procedure of the host; Executed is raised when the host runs it. Run plays the
    /// host running it: every DexMethod on the same product, form and name raises Executed.
    /// </summary>
    public class DexMethod
    {
        public DexMethod(DexProduct product, DexForm form, DexMethodType type, string name)
        {
            Product = product;
            Form = form;
            Type = type;
            Name = name;
            product.Methods.Add(this);
        }

        public event EventHandler Executed;

        public DexProduct Product { get; private set; }
        public DexForm Form { get; private set; }
        public DexMethodType Type { get; private set; }
        public string Name { get; private set; }

        public void Run()
        {
            foreach (DexMethod method in Product.Methods.ToList())
            {
                if (method.Form == Form && string.Equals(method.Name, Name, StringComparison.OrdinalIgnoreCase)
                    && method.Executed != null)
                {
                    method.Executed(method, EventArgs.Empty);
                }
            }
        }

        public void UnMapEvents(object target)
        {
            Executed = DexEvents.Without(Executed, target);
        }
    }

    internal static class DexEvents
    {
        /// <summary>The handler list without the handlers whose target is <paramref name="target"/>.</summary>
        internal static T Without<T>(T handlers, object target) where T : class
        {
            var list = handlers as Delegate;
            if (list == null)
            {
                return handlers;
            }

            Delegate kept = null;
            foreach (Delegate handler in list.GetInvocationList())
            {
                if (!ReferenceEquals(handler.Target, target))
                {
                    kept = Delegate.Combine(kept, handler);
                }
            }

            return kept as T;
        }
    }
}
