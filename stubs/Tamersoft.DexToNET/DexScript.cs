// Stand-in of the host bridge (Tamersoft.DexToNET): a sanScript script sent to the host.
// The script keeps its text. Execute runs it the plainest way (DexScriptRunner): locals, assignments, if, while,
// for, the return statements, and the few host functions whose values the add-ins read back, from the host
// stand-in's settings (GetSystemDatabaseName, Runtime_GetModuleInfo, GetSupportVersion of form EBS, globals,
// window fields). Anything else runs as a no-op. The registration product (3259) always refuses.
// Test hooks: ExecutedScripts (every script executed) and HostAnswers (answer return statements in the host's place).
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Tamersoft.DexToNET.Handlers;

    public enum DexPrimitiveDataType
    {
        Boolean,
        BOOL = Boolean,
        Bool = Boolean,
        Char,
        String,
        Short,
        Integer,
        Long,
        Currency,
        Decimal,
        Date,
        Time
    }

    public enum DexReturnType
    {
        None,
        Boolean,
        Integer,
        String,
        Currency,
        Date,
        Time,
        IntegerAndString
    }

    public class DexScriptLocals
    {
        private readonly List<Tuple<string, DexPrimitiveDataType, int>> _locals = new List<Tuple<string, DexPrimitiveDataType, int>>();

        public void Add(string name, DexPrimitiveDataType type)
        {
            Add(name, type, 0);
        }

        /// <summary>Declares an array local of <paramref name="size"/> elements (0: not an array).</summary>
        public void Add(string name, DexPrimitiveDataType type, int size)
        {
            _locals.Add(Tuple.Create(name, type, size));
        }

        public void Clear()
        {
            _locals.Clear();
        }

        /// <summary>Name, type and array size (0: not an array) of each local.</summary>
        public List<Tuple<string, DexPrimitiveDataType, int>> Items
        {
            get { return _locals; }
        }
    }

    /// <summary>One return statement: its type and the expressions it returns.</summary>
    public class DexReturnStatement
    {
        internal DexReturnStatement(DexReturnType type, string[] expressions)
        {
            Type = type;
            Expressions = expressions;
        }

        public DexReturnType Type { get; private set; }
        public string[] Expressions { get; private set; }
    }

    public class DexScript : IDisposable
    {
        /// <summary>The registration product: a licence server that always refuses.</summary>
        public const short RegistrationProductId = 3259;

        /// <summary>
        /// Every script executed since the host started, as it was executed (test hook; the host stand-in
        /// clears it on start). Each entry's Text and Product tell what was sent to which product.
        /// </summary>
        public static readonly List<DexScript> ExecutedScripts = new List<DexScript>();

        /// <summary>
        /// Test hook: when set and it gives values for a script, the host's part is played by them: each array
        /// is one executed return statement's values, handed to the script's handler in turn. Not asked for
        /// scripts of the registration product.
        /// </summary>
        public static Func<DexScript, IList<object[]>> HostAnswers;

        private readonly StringBuilder _body = new StringBuilder();
        private readonly List<DexReturnStatement> _returns = new List<DexReturnStatement>();

        internal DexScript(DexApplication application, ArrayDataHandler handler)
        {
            Application = application;
            Handler = handler;
            Locals = new DexScriptLocals();
        }

        public DexApplication Application { get; private set; }
        public ArrayDataHandler Handler { get; private set; }
        public DexScriptLocals Locals { get; private set; }

        /// <summary>The product the script was executed in; null before Execute.</summary>
        public DexProduct Product { get; private set; }

        public IList<DexReturnStatement> ReturnStatements
        {
            get { return _returns; }
        }

        /// <summary>The script as sent to the host: its locals' declarations, then its body.</summary>
        public string Text
        {
            get
            {
                var text = new StringBuilder();
                foreach (Tuple<string, DexPrimitiveDataType, int> local in Locals.Items)
                {
                    text.Append("local " + SanscriptType(local.Item2) + " " + local.Item1
                        + (local.Item3 > 0 ? "[" + local.Item3.ToString(CultureInfo.InvariantCulture) + "]" : "") + ";\r\n");
                }

                return text.Append(_body).ToString();
            }
        }

        internal string Body
        {
            get { return _body.ToString(); }
        }

        public void Append(object value)
        {
            _body.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>Empties the body (the locals stay), so the script can be filled and executed again.</summary>
        public void ClearBody()
        {
            _body.Length = 0;
        }

        public void AppendEscapedString(string value)
        {
            _body.Append(DexApplication.EscapeString(value));
        }

        /// <summary>Appends the assignment of a value to a window field.</summary>
        public void AppendFieldAssignment(DexWindowField field, object value)
        {
            string target = "'" + field.Name + "'";
            if (field.Window != null)
            {
                target += " of window " + field.Window.Name + " of form " + field.Window.Form.Name;
            }

            string literal = value is string ? DexApplication.EscapeString((string)value)
                : value is bool ? ((bool)value ? "true" : "false")
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            _body.Append(target + " = " + literal + ";\r\n");
        }

        public void AddReturnStatement()
        {
            AddReturn(DexReturnType.None);
        }

        public void AddBooleanReturnStatement(string expression)
        {
            AddReturn(DexReturnType.Boolean, expression);
        }

        public void AddIntegerReturnStatement(string expression)
        {
            AddReturn(DexReturnType.Integer, expression);
        }

        public void AddStringReturnStatement(string expression)
        {
            AddReturn(DexReturnType.String, expression);
        }

        public void AddCurrencyReturnStatement(string expression)
        {
            AddReturn(DexReturnType.Currency, expression);
        }

        public void AddDateReturnStatement(string expression)
        {
            AddReturn(DexReturnType.Date, expression);
        }

        public void AddTimeReturnStatement(string expression)
        {
            AddReturn(DexReturnType.Time, expression);
        }

        public void AddIntegerAndStringReturnStatement(string integerExpression, string stringExpression)
        {
            AddReturn(DexReturnType.IntegerAndString, integerExpression, stringExpression);
        }

        private void AddReturn(DexReturnType type, params string[] expressions)
        {
            // The body marks the statement's place: DexToNET_Return(number, expressions...).
            _body.Append("DexToNET_Return(" + _returns.Count.ToString(CultureInfo.InvariantCulture)
                + string.Concat(expressions.Select(e => ", " + e)) + ");\r\n");
            _returns.Add(new DexReturnStatement(type, expressions));
        }

        /// <summary>Runs the script in the product; the return statements' values go to the handler.</summary>
        public void Execute(DexProduct product)
        {
            Product = product;
            var executed = new DexScript(Application, null) { Product = product };
            executed._body.Append(_body);
            executed.Locals.Items.AddRange(Locals.Items);
            executed._returns.AddRange(_returns);
            ExecutedScripts.Add(executed);

            bool refuses = product.Id == RegistrationProductId;
            IList<object[]> answers = !refuses && HostAnswers != null ? HostAnswers(this) : null;
            if (answers != null)
            {
                for (int i = 0; i < answers.Count; i++)
                {
                    if (Handler != null)
                    {
                        Handler.OnReturn(i, answers[i]);
                    }
                }

                return;
            }

            new DexScriptRunner(this, product, refuses).Run();
        }

        public override string ToString()
        {
            return Text;
        }

        public void Dispose()
        {
        }

        internal static string SanscriptType(DexPrimitiveDataType type)
        {
            switch (type)
            {
                case DexPrimitiveDataType.Boolean: return "boolean";
                case DexPrimitiveDataType.Short:
                case DexPrimitiveDataType.Integer: return "integer";
                case DexPrimitiveDataType.Long: return "long";
                case DexPrimitiveDataType.Currency:
                case DexPrimitiveDataType.Decimal: return "currency";
                case DexPrimitiveDataType.Date: return "date";
                case DexPrimitiveDataType.Time: return "time";
                default: return "string";
            }
        }
    }
}
