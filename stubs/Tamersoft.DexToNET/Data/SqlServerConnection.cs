// Stand-in of SQL Server (the host's database server), over SQLite through Mono.Data.Sqlite.
// One SQLite file per database in the data folder; the system database is attached under its own name.
// It runs the given T-SQL as written (see the README and shared/DESIGN.md).
namespace Tamersoft.DexToNET.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Mono.Data.Sqlite;

    /// <summary>
    /// A connection to one database of the SQL Server stand-in.
    /// </summary>
    public class SqlServerConnection : DbConnection
    {
        private readonly string _dataFolder;
        private readonly string _systemDatabase;
        private string _database;
        private SqliteConnection _sqlite;

        public SqlServerConnection(string dataFolder, string systemDatabase, string database)
        {
            _dataFolder = dataFolder;
            _systemDatabase = systemDatabase;
            _database = database;
        }

        internal SqliteConnection Sqlite
        {
            get { return _sqlite; }
        }

        internal string SystemDatabase
        {
            get { return _systemDatabase; }
        }

        /// <summary>The SQLite file that holds a database.</summary>
        public static string DatabaseFile(string dataFolder, string database)
        {
            return Path.Combine(dataFolder, database + ".db");
        }

        /// <summary>
        /// This is only stored: Open uses the folder and database names given to the constructor,
        /// so a connection string set here changes nothing, unlike SqlConnection.
        /// </summary>
        public override string ConnectionString { get; set; }

        public override string Database
        {
            get { return _database; }
        }

        public override string DataSource
        {
            get { return _dataFolder; }
        }

        public override string ServerVersion
        {
            get { return "SQLite " + (_sqlite != null ? _sqlite.ServerVersion : ""); }
        }

        public override ConnectionState State
        {
            get { return _sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlServerFactory.Instance; }
        }

        public override void Open()
        {
            // A second Open on an open connection does nothing here, whereas SqlConnection.Open
            // throws InvalidOperationException.
            if (_sqlite != null)
            {
                return;
            }

            string file = DatabaseFile(_dataFolder, _database);
            if (!File.Exists(file))
            {
                throw new InvalidOperationException("Cannot open database \"" + _database + "\": no such database.");
            }

            _sqlite = new SqliteConnection("Data Source=" + file + ";Version=3;");
            _sqlite.Open();

            if (!string.Equals(_database, _systemDatabase, StringComparison.OrdinalIgnoreCase))
            {
                using (var attach = _sqlite.CreateCommand())
                {
                    attach.CommandText = "ATTACH DATABASE @File AS [" + _systemDatabase + "]";
                    attach.Parameters.Add(new SqliteParameter("@File", DatabaseFile(_dataFolder, _systemDatabase)));
                    attach.ExecuteNonQuery();
                }
            }
        }

        public override void Close()
        {
            if (_sqlite != null)
            {
                _sqlite.Dispose();
                _sqlite = null;
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            // A closed connection only takes the new name here, whereas
            // SqlConnection.ChangeDatabase throws InvalidOperationException when the connection is
            // not open.
            bool open = _sqlite != null;
            Close();
            _database = databaseName;
            if (open)
            {
                Open();
            }
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            Close();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The stand-in's provider factory, so that DbProviderFactories.GetFactory(connection) works.
    /// </summary>
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbCommand CreateCommand()
        {
            return new SqlServerCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new SqliteParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new SqlServerDataAdapter();
        }
    }

    public sealed class SqlServerDataAdapter : DbDataAdapter
    {
    }

    /// <summary>
    /// A T-SQL command of the stand-in: the batch is split into statements (a line that starts,
    /// unindented, with SELECT, INSERT, UPDATE, DELETE, CREATE or DROP starts the next one), each run
    /// on SQLite; the result sets come back with SQL Server's types.
    /// </summary>
    public sealed class SqlServerCommand : DbCommand
    {
        private static readonly Regex StatementStart =
            new Regex(@"^(SELECT|INSERT|UPDATE|DELETE|CREATE|DROP)\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        private static readonly Regex DboPrefix = new Regex(@"(\[dbo\]|\bdbo)\s*\.\s*", RegexOptions.IgnoreCase);
        private static readonly Regex SmallintCast =
            new Regex(@"CAST\s*\(.*?\s+AS\s+smallint\s*\)\s*\)?\s*AS\s*\[?(\w+)\]?", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex MaxMin =
            new Regex(@"\b(?:MAX|MIN)\s*\(\s*\[?(\w+)\]?\s*\)\s*AS\s*\[?(\w+)\]?", RegexOptions.IgnoreCase);

        private readonly SqliteCommand _parameterHolder = new SqliteCommand();
        private SqlServerConnection _connection;

        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout and CommandType are only stored, so no command ever times out and a
        /// stored-procedure command type still runs CommandText as written, unlike SqlCommand.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (SqlServerConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameterHolder.Parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqliteParameter();
        }

        public override int ExecuteNonQuery()
        {
            int affected;
            Run(out affected);
            return affected;
        }

        public override object ExecuteScalar()
        {
            int affected;
            List<DataTable> results = Run(out affected);
            if (results.Count == 0 || results[0].Rows.Count == 0)
            {
                return null;
            }

            return results[0].Rows[0][0];
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            int affected;
            List<DataTable> results = Run(out affected);

            // A batch without a result set gives a reader of one empty result (no columns), as SQL Server's does.
            return new DataTableReader(results.Count == 0 ? new[] { new DataTable() } : results.ToArray());
        }

        /// <summary>Splits the batch where a line starts, unindented, with a statement keyword.</summary>
        internal static List<string> SplitBatch(string sql)
        {
            var statements = new List<string>();
            MatchCollection starts = StatementStart.Matches(sql);
            int from = 0;
            foreach (Match start in starts)
            {
                // Splitting goes by line start alone, so an unindented line of a subquery that
                // begins with one of these keywords becomes a statement of its own, whereas SQL
                // Server parses the batch as a whole.
                if (start.Index > from && sql.Substring(from, start.Index - from).Trim().Length > 0)
                {
                    statements.Add(sql.Substring(from, start.Index - from));
                    from = start.Index;
                }
            }

            if (sql.Substring(from).Trim().Length > 0)
            {
                statements.Add(sql.Substring(from));
            }

            return statements;
        }

        /// <summary>T-SQL as SQLite takes it: [dbo]. dropped; [db].[table] of the current database is the main one.</summary>
        private string Translate(string sql)
        {
            sql = DboPrefix.Replace(sql, "");
            if (string.Equals(_connection.Database, _connection.SystemDatabase, StringComparison.OrdinalIgnoreCase))
            {
                sql = Regex.Replace(sql, @"\[" + Regex.Escape(_connection.SystemDatabase) + @"\]\s*\.\s*", "", RegexOptions.IgnoreCase);
            }

            return sql;
        }

        private List<DataTable> Run(out int affected)
        {
            if (_connection == null || _connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is not open.");
            }

            var results = new List<DataTable>();
            affected = 0;
            foreach (string statement in SplitBatch(CommandText ?? ""))
            {
                var smallints = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match m in SmallintCast.Matches(statement))
                {
                    smallints.Add(m.Groups[1].Value);
                }

                foreach (Match m in MaxMin.Matches(statement))
                {
                    if (smallints.Contains(m.Groups[1].Value))
                    {
                        smallints.Add(m.Groups[2].Value);
                    }
                }

                using (SqliteCommand command = _connection.Sqlite.CreateCommand())
                {
                    command.CommandText = Translate(statement);
                    foreach (SqliteParameter p in _parameterHolder.Parameters)
                    {
                        command.Parameters.Add(new SqliteParameter(p.ParameterName, SqliteValue(p.Value)));
                    }

                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                results.Add(Load(reader, smallints));
                            }
                        }
                        while (reader.NextResult());

                        // Only positive counts are summed, so a batch of SELECTs alone gives 0
                        // from ExecuteNonQuery, where SqlCommand gives -1.
                        if (reader.RecordsAffected > 0)
                        {
                            affected += reader.RecordsAffected;
                        }
                    }
                }
            }

            return results;
        }

        private static object SqliteValue(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }

            if (value is decimal)
            {
                // Decimals reach SQLite as double and lose digits beyond its precision, unlike SQL
                // Server's exact decimal and numeric.
                return (double)(decimal)value;
            }

            return value ?? DBNull.Value;
        }

        /// <summary>
        /// Reads one result set into a table: declared columns keep their type; computed integers are
        /// SQL Server's int, computed reals its numeric, a column cast AS smallint (and MAX or MIN over it) smallint.
        /// </summary>
        private static DataTable Load(SqliteDataReader reader, HashSet<string> smallints)
        {
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var values = new object[reader.FieldCount];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                }

                rows.Add(values);
            }

            var table = new DataTable();
            var types = new Type[reader.FieldCount];
            for (int i = 0; i < types.Length; i++)
            {
                string name = reader.GetName(i);
                bool declared = !string.IsNullOrEmpty(reader.GetDataTypeName(i));
                Type type = reader.GetFieldType(i);
                if (smallints.Contains(name))
                {
                    type = typeof(short);
                }
                else if (!declared)
                {
                    object sample = rows.Select(r => r[i]).FirstOrDefault(v => v != DBNull.Value);
                    // A computed column's type comes from its first non-null value, and a column
                    // of only nulls becomes int, while SQL Server derives the type from the
                    // expression.
                    type = sample == null ? typeof(int) : sample.GetType();
                    if (type == typeof(long))
                    {
                        type = typeof(int);
                    }
                    else if (type == typeof(double))
                    {
                        type = typeof(decimal);
                    }
                }

                types[i] = type;
                string columnName = name;
                for (int n = 1; table.Columns.Contains(columnName); n++)
                {
                    // Duplicate names get a number suffix (a second "Total" becomes "Total1"),
                    // because a DataTable needs unique names; a SqlDataReader keeps the names as
                    // given.
                    columnName = name + n.ToString(CultureInfo.InvariantCulture);
                }

                table.Columns.Add(columnName, type);
            }

            foreach (object[] values in rows)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] != DBNull.Value && values[i].GetType() != types[i])
                    {
                        values[i] = Convert.ChangeType(values[i], types[i], CultureInfo.InvariantCulture);
                    }
                }

                table.Rows.Add(values);
            }

            return table;
        }
    }
}
