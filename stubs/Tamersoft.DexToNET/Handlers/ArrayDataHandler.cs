// Stand-in of the host bridge (Tamersoft.DexToNET): the data handlers that receive a script's return values.
// ArrayDataHandler is the base: the host hands it each executed return statement's values in turn (OnReturn);
// it keeps the first value of each in a slot, by statement order. Handlers of their own derive from it and
// override OnReturn.
namespace Tamersoft.DexToNET.Handlers
{
    using System;
    using System.Globalization;
    using System.Linq;

    public class ArrayDataHandler
    {
        private readonly object[] _values;

        public ArrayDataHandler(int size)
        {
            _values = new object[size];
        }

        protected ArrayDataHandler()
            : this(0)
        {
        }

        public int Count
        {
            get { return _values.Length; }
        }

        /// <summary>
        /// Called by the host for each executed return statement, in order (index from 0): the statement's values
        /// (none for an empty return statement, two for an integer-and-string one).
        /// </summary>
        public virtual void OnReturn(int index, object[] values)
        {
            if (index < _values.Length && values.Length > 0)
            {
                _values[index] = values[0];
            }
        }

        public string GetString(int index)
        {
            return Convert.ToString(_values[index], CultureInfo.InvariantCulture) ?? "";
        }

        public short GetInt16(int index)
        {
            return Convert.ToInt16(_values[index] ?? 0, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int index)
        {
            return _values[index] is bool && (bool)_values[index];
        }
    }

    public class StringArrayDataHandler : ArrayDataHandler
    {
        public StringArrayDataHandler(int size)
            : base(size)
        {
        }

        public string[] Array
        {
            get { return Enumerable.Range(0, Count).Select(GetString).ToArray(); }
        }
    }

    public class Int16ArrayDataHandler : ArrayDataHandler
    {
        public Int16ArrayDataHandler(int size)
            : base(size)
        {
        }

        public short[] Array
        {
            get { return Enumerable.Range(0, Count).Select(GetInt16).ToArray(); }
        }
    }

    public class BoolArrayDataHandler : ArrayDataHandler
    {
        public BoolArrayDataHandler(int size)
            : base(size)
        {
        }

        public bool[] Array
        {
            get { return Enumerable.Range(0, Count).Select(GetBoolean).ToArray(); }
        }
    }
}
