// Stand-in of the host bridge (Tamersoft.DexToNET): runs a DexScript's text the plainest way.
// Statements: if/else, while, for, abort script, default form/window to, increment/decrement, assignments,
// the return statements; any other statement is a no-op. Expressions: literals, locals, globals, window fields,
// not/and/or, comparisons, + - * /, and the host functions whose values the add-ins read back (from the host
// stand-in's settings). Unknown names and functions give nothing (the type's empty value on return).
// In the registration product every check answers false.
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    internal class DexScriptRunner
    {
        private class AbortScript : Exception
        {
        }

        private class Expr
        {
            public Func<object> Eval;
            public string LocalName;
            public Action<object> Assign;
        }

        private readonly DexScript _script;
        private readonly DexProduct _product;
        private readonly bool _refuses;
        private readonly Dictionary<string, object> _locals = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private List<string> _tokens;
        private int _pos;
        private int _returnIndex;
        private DexForm _defaultForm;
        private DexWindow _defaultWindow;

        internal DexScriptRunner(DexScript script, DexProduct product, bool refuses)
        {
            _script = script;
            _product = product;
            _refuses = refuses;
            foreach (Tuple<string, DexPrimitiveDataType, int> local in script.Locals.Items)
            {
                _locals[local.Item1] = local.Item3 > 0
                    ? Enumerable.Range(0, local.Item3).Select(i => EmptyValue(local.Item2)).ToArray()
                    : EmptyValue(local.Item2);
            }
        }

        internal void Run()
        {
            _tokens = Tokenize(_script.Body);
            _pos = 0;
            List<Action> statements = ParseStatements();
            try
            {
                foreach (Action statement in statements)
                {
                    statement();
                }
            }
            catch (AbortScript)
            {
            }
        }

        private static object EmptyValue(DexPrimitiveDataType type)
        {
            switch (type)
            {
                case DexPrimitiveDataType.Boolean: return false;
                case DexPrimitiveDataType.Short:
                case DexPrimitiveDataType.Integer: return (short)0;
                case DexPrimitiveDataType.Long: return 0;
                case DexPrimitiveDataType.Currency:
                case DexPrimitiveDataType.Decimal: return 0m;
                case DexPrimitiveDataType.Date:
                case DexPrimitiveDataType.Time: return new DateTime(1900, 1, 1);
                default: return "";
            }
        }

        #region Tokens

        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '{')
                {
                    int end = text.IndexOf('}', i);
                    i = end < 0 ? text.Length : end + 1;
                }
                else if (c == '"')
                {
                    var s = new StringBuilder("\"");
                    i++;
                    while (i < text.Length)
                    {
                        if (text[i] == '"' && i + 1 < text.Length && text[i + 1] == '"')
                        {
                            s.Append('"');
                            i += 2;
                        }
                        else if (text[i] == '"')
                        {
                            i++;
                            break;
                        }
                        else
                        {
                            s.Append(text[i++]);
                        }
                    }

                    tokens.Add(s.ToString());
                }
                else if (c == '\'')
                {
                    int end = text.IndexOf('\'', i + 1);
                    if (end < 0)
                    {
                        end = text.Length;
                    }

                    tokens.Add("'" + text.Substring(i + 1, Math.Max(0, end - i - 1)));
                    i = end + 1;
                }
                else if (char.IsLetterOrDigit(c) || c == '_')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'
                        || (text[i] == '.' && char.IsDigit(text[start]) && i + 1 < text.Length && char.IsDigit(text[i + 1]))))
                    {
                        i++;
                    }

                    tokens.Add(text.Substring(start, i - start));
                }
                else if ((c == '<' || c == '>') && i + 1 < text.Length && (text[i + 1] == '=' || (c == '<' && text[i + 1] == '>')))
                {
                    tokens.Add(text.Substring(i, 2));
                    i += 2;
                }
                else
                {
                    tokens.Add(c.ToString());
                    i++;
                }
            }

            return tokens;
        }

        private string Peek(int ahead = 0)
        {
            return _pos + ahead < _tokens.Count ? _tokens[_pos + ahead] : null;
        }

        private bool Is(string word, int ahead = 0)
        {
            return string.Equals(Peek(ahead), word, StringComparison.OrdinalIgnoreCase);
        }

        private string Next()
        {
            return _pos < _tokens.Count ? _tokens[_pos++] : null;
        }

        private void Expect(string word)
        {
            if (!Is(word))
            {
                throw new FormatException("Expected " + word + " at token " + _pos + ".");
            }

            _pos++;
        }

        private void Accept(string word)
        {
            if (Is(word))
            {
                _pos++;
            }
        }

        private void SkipStatement()
        {
            while (_pos < _tokens.Count && !Is(";"))
            {
                _pos++;
            }

            Accept(";");
        }

        private static bool IsName(string token)
        {
            return token != null && (token[0] == '\'' || char.IsLetter(token[0]) || token[0] == '_');
        }

        private static string NameOf(string token)
        {
            return token[0] == '\'' ? token.Substring(1) : token;
        }

        #endregion

        #region Statements

        private bool AtBlockEnd()
        {
            return Peek() == null || Is("end") || Is("else");
        }

        private List<Action> ParseStatements()
        {
            var statements = new List<Action>();
            while (!AtBlockEnd())
            {
                int start = _pos;
                try
                {
                    Action statement = ParseStatement();
                    if (statement != null)
                    {
                        statements.Add(statement);
                    }
                }
                catch (FormatException)
                {
                    // A statement this parser cannot read is skipped up to its next semicolon, and
                    // parsing goes on, so the rest of the script still runs; sanScript that fails
                    // to compile does not run at all.
                    _pos = start;
                    SkipStatement();
                }
            }

            return statements;
        }

        private Action ParseStatement()
        {
            if (Is(";"))
            {
                _pos++;
                return null;
            }

            if (Is("if"))
            {
                _pos++;
                Expr condition = ParseExpression();
                Expect("then");
                List<Action> then = ParseStatements();
                List<Action> otherwise = new List<Action>();
                if (Is("else"))
                {
                    _pos++;
                    otherwise = ParseStatements();
                }

                Expect("end");
                Expect("if");
                Accept(";");
                return () => RunAll(IsTrue(condition.Eval()) ? then : otherwise);
            }

            if (Is("while"))
            {
                _pos++;
                Expr condition = ParseExpression();
                Expect("do");
                List<Action> body = ParseStatements();
                Expect("end");
                Expect("while");
                Accept(";");
                return () =>
                {
                    while (IsTrue(condition.Eval()))
                    {
                        RunAll(body);
                    }
                };
            }

            if (Is("for"))
            {
                _pos++;
                Expr variable = ParsePrimary();
                Expect("=");
                Expr from = ParseExpression();
                Expect("to");
                Expr to = ParseExpression();
                Expect("do");
                List<Action> body = ParseStatements();
                Expect("end");
                Expect("for");
                Accept(";");
                return () =>
                {
                    long last = ToLong(to.Eval());
                    for (long i = ToLong(from.Eval()); i <= last; i++)
                    {
                        variable.Assign(i);
                        RunAll(body);
                    }
                };
            }

            if (Is("abort") && Is("script", 1))
            {
                SkipStatement();
                return () => { throw new AbortScript(); };
            }

            if (Is("default") && (Is("form", 1) || Is("window", 1)) && Is("to", 2))
            {
                bool isForm = Is("form", 1);
                _pos += 3;
                string name = NameOf(Next());
                Accept(";");
                return () =>
                {
                    if (isForm)
                    {
                        _defaultForm = _product.Forms[name];
                    }
                    else
                    {
                        _defaultWindow = (_defaultForm ?? _product.Forms[name]).Windows[name];
                    }
                };
            }

            if ((Is("increment") || Is("decrement")) && IsName(Peek(1)))
            {
                long step = Is("increment") ? 1 : -1;
                _pos++;
                Expr variable = ParsePrimary();
                // Anything after the variable, such as a "by" amount, is skipped with the rest of
                // the statement, so this stub always steps by 1. sanScript's increment and
                // decrement add or subtract the amount given after by.
                SkipStatement();
                return () => variable.Assign(ToLong(variable.Eval()) + step);
            }

            if (Is("DexToNET_Return"))
            {
                _pos++;
                Expect("(");
                int number = int.Parse(Next(), CultureInfo.InvariantCulture);
                var values = new List<Expr>();
                while (Is(","))
                {
                    _pos++;
                    values.Add(ParseExpression());
                }

                Expect(")");
                Accept(";");
                return () => Return(number, values);
            }

            // An assignment; anything else (call, range, get, run script...) is a no-op.
            Expr target = ParsePrimary();
            Expect("=");
            Expr value = ParseExpression();
            Accept(";");
            if (target.Assign == null)
            {
                return null;
            }

            return () => target.Assign(value.Eval());
        }

        private static void RunAll(List<Action> statements)
        {
            foreach (Action statement in statements)
            {
                statement();
            }
        }

        private void Return(int number, List<Expr> expressions)
        {
            DexReturnStatement statement = _script.ReturnStatements[number];
            object[] values;
            switch (statement.Type)
            {
                case DexReturnType.None:
                    values = new object[0];
                    break;
                case DexReturnType.IntegerAndString:
                    values = new object[]
                    {
                        ToValue(DexReturnType.Integer, expressions[0].Eval()),
                        ToValue(DexReturnType.String, expressions[1].Eval())
                    };
                    break;
                default:
                    values = new[] { ToValue(statement.Type, expressions[0].Eval()) };
                    break;
            }

            if (_refuses)
            {
                values = values.Select(v => v is bool ? (object)false : v).ToArray();
            }

            if (_script.Handler != null)
            {
                _script.Handler.OnReturn(_returnIndex, values);
            }

            _returnIndex++;
        }

        private static object ToValue(DexReturnType type, object value)
        {
            switch (type)
            {
                case DexReturnType.Boolean:
                    return value is bool && (bool)value;
                case DexReturnType.Integer:
                    return (short)ToLong(value);
                case DexReturnType.Currency:
                    return value == null || value is string ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                case DexReturnType.Date:
                case DexReturnType.Time:
                    return value is DateTime ? value : new DateTime(1900, 1, 1);
                default:
                    return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Expressions

        private Expr ParseExpression()
        {
            Expr left = ParseAnd();
            while (Is("or"))
            {
                _pos++;
                Expr l = left, r = ParseAnd();
                left = new Expr { Eval = () => IsTrue(l.Eval()) || IsTrue(r.Eval()) };
            }

            return left;
        }

        private Expr ParseAnd()
        {
            Expr left = ParseNot();
            while (Is("and"))
            {
                _pos++;
                Expr l = left, r = ParseNot();
                left = new Expr { Eval = () => IsTrue(l.Eval()) && IsTrue(r.Eval()) };
            }

            return left;
        }

        private Expr ParseNot()
        {
            if (Is("not"))
            {
                _pos++;
                Expr operand = ParseNot();
                return new Expr { Eval = () => !IsTrue(operand.Eval()) };
            }

            return ParseComparison();
        }

        private Expr ParseComparison()
        {
            Expr left = ParseAdditive();
            string op = Peek();
            if (op == "=" || op == "<>" || op == "<" || op == ">" || op == "<=" || op == ">=")
            {
                _pos++;
                Expr l = left, r = ParseAdditive();
                return new Expr { Eval = () => Compare(op, l.Eval(), r.Eval()) };
            }

            return left;
        }

        private Expr ParseAdditive()
        {
            Expr left = ParseMultiplicative();
            while (Is("+") || Is("-"))
            {
                string op = Next();
                Expr l = left, r = ParseMultiplicative();
                left = new Expr { Eval = () => Arithmetic(op, l.Eval(), r.Eval()) };
            }

            return left;
        }

        private Expr ParseMultiplicative()
        {
            Expr left = ParseUnary();
            while (Is("*") || Is("/"))
            {
                string op = Next();
                Expr l = left, r = ParseUnary();
                left = new Expr { Eval = () => Arithmetic(op, l.Eval(), r.Eval()) };
            }

            return left;
        }

        private Expr ParseUnary()
        {
            if (Is("-"))
            {
                _pos++;
                Expr operand = ParseUnary();
                return new Expr { Eval = () => Arithmetic("-", 0L, operand.Eval()) };
            }

            return ParsePrimary();
        }

        private Expr ParsePrimary()
        {
            string token = Next();
            if (token == null)
            {
                throw new FormatException("Unexpected end of script.");
            }

            if (token == "(")
            {
                Expr inner = ParseExpression();
                Expect(")");
                return inner;
            }

            if (token[0] == '"')
            {
                string text = token.Substring(1);
                return new Expr { Eval = () => text };
            }

            if (char.IsDigit(token[0]))
            {
                object number = token.Contains(".")
                    ? (object)decimal.Parse(token, CultureInfo.InvariantCulture)
                    : long.Parse(token, CultureInfo.InvariantCulture);
                return new Expr { Eval = () => number };
            }

            if (!IsName(token))
            {
                throw new FormatException("Unexpected " + token + ".");
            }

            if (token.Equals("true", StringComparison.OrdinalIgnoreCase) || token.Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                bool value = token.Equals("true", StringComparison.OrdinalIgnoreCase);
                return new Expr { Eval = () => value };
            }

            string name = NameOf(token);

            // "form X" or "window X" as an argument (isopen(form X)).
            if ((name.Equals("form", StringComparison.OrdinalIgnoreCase) || name.Equals("window", StringComparison.OrdinalIgnoreCase))
                && token[0] != '\'' && IsName(Peek()))
            {
                bool isForm = name.Equals("form", StringComparison.OrdinalIgnoreCase);
                string target = NameOf(Next());
                return new Expr
                {
                    Eval = () => isForm ? (object)_product.Forms[target] : (_defaultForm ?? _product.Forms[target]).Windows[target]
                };
            }

            Expr index = null;
            if (Is("["))
            {
                _pos++;
                index = ParseExpression();
                Expect("]");
            }

            List<Expr> args = null;
            if (Is("("))
            {
                _pos++;
                args = new List<Expr>();
                while (!Is(")"))
                {
                    args.Add(ParseExpression());
                    if (!Is(")"))
                    {
                        Expect(",");
                    }
                }

                Expect(")");
            }

            // The "of ..." chain: of globals, of window W, of form F, of table T, of field F.
            var owners = new List<KeyValuePair<string, string>>();
            while (Is("of") && Peek(1) != null)
            {
                string kind = Peek(1).ToLowerInvariant();
                if (kind == "globals")
                {
                    _pos += 2;
                    owners.Add(new KeyValuePair<string, string>(kind, null));
                }
                else if ((kind == "window" || kind == "form" || kind == "table" || kind == "field") && IsName(Peek(2)))
                {
                    owners.Add(new KeyValuePair<string, string>(kind, NameOf(Peek(2))));
                    _pos += 3;
                }
                else
                {
                    break;
                }
            }

            if (args != null)
            {
                string form = owners.Where(o => o.Key == "form").Select(o => o.Value).FirstOrDefault();
                return new Expr { Eval = () => Call(name, form, args) };
            }

            return Reference(name, token[0] == '\'', index, owners);
        }

        private Expr Reference(string name, bool quoted, Expr index, List<KeyValuePair<string, string>> owners)
        {
            Func<int> element = () => (int)ToLong(index.Eval());
            if (owners.Count == 0 && _locals.ContainsKey(name) && index != null)
            {
                // An element of an array local (1-based).
                return new Expr
                {
                    Eval = () => ((object[])_locals[name])[element() - 1],
                    Assign = v => { var array = (object[])_locals[name]; array[element() - 1] = Coerce(array[element() - 1], v); }
                };
            }

            if (owners.Count == 0 && _locals.ContainsKey(name))
            {
                return new Expr
                {
                    LocalName = name,
                    Eval = () => _locals[name],
                    Assign = v => _locals[name] = Coerce(_locals[name], v)
                };
            }

            if (owners.Any(o => o.Key == "globals"))
            {
                Func<DexGlobal> global = () => index == null ? _product.Globals[name] : _product.Globals[name][element()];
                return new Expr { Eval = () => global().Value, Assign = v => global().Value = v };
            }

            if (owners.Any(o => o.Key == "table" || o.Key == "field"))
            {
                // Tables hold no rows in the stand-in.
                return new Expr { Eval = () => null };
            }

            string windowName = owners.Where(o => o.Key == "window").Select(o => o.Value).FirstOrDefault();
            string formName = owners.Where(o => o.Key == "form").Select(o => o.Value).FirstOrDefault();
            Func<DexWindowField> field = () =>
            {
                DexForm form = formName != null ? _product.Forms[formName] : _defaultForm;
                DexWindow window = windowName != null && form != null ? form.Windows[windowName]
                    : windowName != null ? _product.Forms[windowName].Windows[windowName]
                    : _defaultWindow;
                return window == null ? null : window.Fields[name];
            };

            // A constant of the product when no window is in view.
            return new Expr
            {
                Eval = () =>
                {
                    DexWindowField f = field();
                    return f != null ? f.Value : _product.Constants[name].Value;
                },
                Assign = v =>
                {
                    DexWindowField f = field();
                    if (f != null)
                    {
                        f.Value = v;
                    }
                }
            };
        }

        private object Call(string name, string form, List<Expr> args)
        {
            HostSettings settings = _product.Application.Settings;
            switch (name.ToLowerInvariant())
            {
                case "getsystemdatabasename":
                    return settings.SystemDatabase;
                case "getsupportversion":
                    return settings.SupportVersion;
                case "runtime_getmoduleinfo":
                {
                    string key = ToLong(args[0].Eval()) + "," + ToLong(args[1].Eval());
                    short[] info;
                    if (!settings.ModuleInfo.TryGetValue(key, out info))
                    {
                        info = new short[3];
                    }

                    for (int i = 0; i < 2 && i + 2 < args.Count; i++)
                    {
                        if (args[i + 2].LocalName != null)
                        {
                            args[i + 2].Assign(info[i + 1]);
                        }
                    }

                    return info[0];
                }
                case "value":
                {
                    decimal number;
                    decimal.TryParse(Convert.ToString(args[0].Eval(), CultureInfo.InvariantCulture).Trim(),
                        NumberStyles.Number, CultureInfo.InvariantCulture, out number);
                    return number;
                }
                case "substring":
                {
                    string text = Convert.ToString(args[0].Eval(), CultureInfo.InvariantCulture) ?? "";
                    int start = (int)ToLong(args[1].Eval()) - 1;
                    int length = (int)ToLong(args[2].Eval());
                    if (start < 0 || start >= text.Length)
                    {
                        return "";
                    }

                    return text.Substring(start, Math.Min(length, text.Length - start));
                }
                case "str":
                    return Convert.ToString(args[0].Eval(), CultureInfo.InvariantCulture);
                case "isopen":
                {
                    object target = args[0].Eval();
                    return target is DexForm ? ((DexForm)target).IsOpen : target is DexWindow && ((DexWindow)target).IsOpen;
                }
                default:
                    // IsRegistered, IsActivated and the registration product's other checks refuse; any
                    // other host function gives nothing.
                    return form != null && form.StartsWith("EBS", StringComparison.OrdinalIgnoreCase) ? (object)false : null;
            }
        }

        private static bool IsTrue(object value)
        {
            return value is bool && (bool)value;
        }

        private static long ToLong(object value)
        {
            if (value == null || value is string)
            {
                long number;
                long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
                return number;
            }

            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }

            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        private static object Coerce(object current, object value)
        {
            if (current == null || value == null)
            {
                return value;
            }

            try
            {
                if (current is string)
                {
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                }

                return Convert.ChangeType(value, current.GetType(), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        private static bool IsNumber(object value)
        {
            return value is short || value is int || value is long || value is decimal || value is byte;
        }

        private static object Arithmetic(string op, object left, object right)
        {
            if (op == "+" && (left is string || right is string))
            {
                return Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
            }

            decimal l = IsNumber(left) ? Convert.ToDecimal(left) : 0m;
            decimal r = IsNumber(right) ? Convert.ToDecimal(right) : 0m;
            switch (op)
            {
                case "+": return l + r;
                case "-": return l - r;
                case "*": return l * r;
                default: return r == 0 ? 0m : l / r;
            }
        }

        private static bool Compare(string op, object left, object right)
        {
            int order;
            if (left == null || right == null)
            {
                if (op == "=")
                {
                    return left == right;
                }

                return op == "<>" && left != right;
            }

            if (IsNumber(left) && IsNumber(right))
            {
                order = Convert.ToDecimal(left).CompareTo(Convert.ToDecimal(right));
            }
            else if (left is bool && right is bool)
            {
                order = ((bool)left).CompareTo((bool)right);
            }
            else
            {
                order = string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture),
                    Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            }

            switch (op)
            {
                case "=": return order == 0;
                case "<>": return order != 0;
                case "<": return order < 0;
                case ">": return order > 0;
                case "<=": return order <= 0;
                default: return order >= 0;
            }
        }

        #endregion
    }
}
