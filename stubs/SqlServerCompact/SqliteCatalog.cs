// Stand-in for the catalog of SQL Server and SQL Server Compact 4.0 (shared by both stand-ins): the
// INFORMATION_SCHEMA and sys views and the catalog functions, answered from a SQLite file's real
// tables, columns, keys and indexes.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class SqliteCatalog
    {
        private const string Identifier = @"(""[^""]+""|\[[^\]]+\]|`[^`]+`|[\w$]+)";

        /// <summary>
        /// Each view is a plain table with only the columns listed here. SQL Server's views have
        /// more, such as DATETIME_PRECISION and COLLATION_NAME in INFORMATION_SCHEMA.COLUMNS, so a
        /// query naming one of those fails with no such column.
        /// </summary>
        private static readonly string[] Views =
        {
            "INFORMATION_SCHEMA.TABLES(TABLE_CATALOG TEXT, TABLE_SCHEMA TEXT, TABLE_NAME TEXT, TABLE_TYPE TEXT)",
            "INFORMATION_SCHEMA.COLUMNS(TABLE_CATALOG TEXT, TABLE_SCHEMA TEXT, TABLE_NAME TEXT, COLUMN_NAME TEXT, ORDINAL_POSITION INT, COLUMN_DEFAULT TEXT, IS_NULLABLE TEXT, DATA_TYPE TEXT, CHARACTER_MAXIMUM_LENGTH INT, CHARACTER_OCTET_LENGTH INT, NUMERIC_PRECISION INT, NUMERIC_PRECISION_RADIX INT, NUMERIC_SCALE INT)",
            "INFORMATION_SCHEMA.TABLE_CONSTRAINTS(CONSTRAINT_CATALOG TEXT, CONSTRAINT_SCHEMA TEXT, CONSTRAINT_NAME TEXT, TABLE_CATALOG TEXT, TABLE_SCHEMA TEXT, TABLE_NAME TEXT, CONSTRAINT_TYPE TEXT)",
            "INFORMATION_SCHEMA.KEY_COLUMN_USAGE(CONSTRAINT_CATALOG TEXT, CONSTRAINT_SCHEMA TEXT, CONSTRAINT_NAME TEXT, TABLE_CATALOG TEXT, TABLE_SCHEMA TEXT, TABLE_NAME TEXT, COLUMN_NAME TEXT, ORDINAL_POSITION INT)",
            "INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS(CONSTRAINT_CATALOG TEXT, CONSTRAINT_SCHEMA TEXT, CONSTRAINT_NAME TEXT, UNIQUE_CONSTRAINT_CATALOG TEXT, UNIQUE_CONSTRAINT_SCHEMA TEXT, UNIQUE_CONSTRAINT_NAME TEXT)",
            "INFORMATION_SCHEMA.INDEXES(TABLE_CATALOG TEXT, TABLE_SCHEMA TEXT, TABLE_NAME TEXT, INDEX_NAME TEXT, PRIMARY_KEY BIT, [UNIQUE] BIT, [CLUSTERED] BIT, ORDINAL_POSITION INT, COLUMN_NAME TEXT)",
            "sys.objects(object_id INT, name TEXT, schema_id INT, type TEXT)",
            "sys.all_columns(object_id INT, column_id INT, name TEXT)",
            "sys.indexes(object_id INT, index_id INT, name TEXT, type_desc TEXT, is_unique BIT, is_primary_key BIT, is_unique_constraint BIT)",
            "sys.index_columns(object_id INT, index_id INT, column_id INT, key_ordinal INT, is_descending_key BIT, is_included_column BIT)"
        };

        private static readonly Dictionary<string, int> IntegerPrecision = new Dictionary<string, int>
        {
            { "tinyint", 3 }, { "smallint", 5 }, { "int", 10 }, { "bigint", 19 }, { "smallmoney", 10 }, { "money", 19 }
        };

        public static bool IsCatalogQuery(string sql)
        {
            return Regex.IsMatch(sql, @"\b(INFORMATION_SCHEMA|sys)\]?\s*\.|\b(DB_NAME|SCHEMA_NAME|OBJECT_ID|COLUMNPROPERTY)\s*\(", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Rewrites `+` next to a string literal into SQLite's `||`.
        /// </summary>
        public static string Rewrite(string sql)
        {
            // Only a + that touches a quoted literal becomes ||, so name + surname between two
            // text columns stays SQLite arithmetic, where SQL Server would join the strings.
            return Regex.Replace(sql, @"\s*\+\s*(?=')|(?<=')\s*\+\s*", " || ");
        }

        /// <summary>
        /// Attaches the in-memory INFORMATION_SCHEMA and sys databases once, refills their tables
        /// from the file's tables and registers the catalog functions. Not inside a transaction.
        /// </summary>
        public static void Refresh(SqliteConnection connection, string catalogName, bool compact)
        {
            var schema = compact ? "" : "dbo";
            if (!Query(connection, "PRAGMA database_list").Any(r => "sys".Equals(r[1])))
            {
                Query(connection, "ATTACH ':memory:' AS INFORMATION_SCHEMA");
                Query(connection, "ATTACH ':memory:' AS sys");
                foreach (var view in Views)
                {
                    // Compact reports an identity column by its seed.
                    Query(connection, "CREATE TABLE " + (compact && view == Views[1] ? view.TrimEnd(')') + ", AUTOINC_SEED INT)" : view));
                }
            }
            foreach (var view in Views)
            {
                // The rows are a snapshot refilled by each Refresh, so a table created later is
                // missing until the next call, unlike SQL Server, whose catalog views always show
                // the current database.
                Query(connection, "DELETE FROM " + view.Substring(0, view.IndexOf('(')));
            }

            var tables = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in Query(connection, "SELECT name, type, sql FROM main.sqlite_master WHERE type IN ('table', 'view') AND substr(name, 1, 7) <> 'sqlite_' ORDER BY name"))
            {
                // The object_id is the table's place in name order, counting from 1, so adding a
                // table with an earlier name renumbers the rest. SQL Server keeps an object's id
                // for its lifetime.
                var table = new Table { Id = tables.Count + 1, Name = (string)row[0], View = "view".Equals(row[1]) };
                tables.Add(table.Name, table);
                var named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var identity = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                ParseCreate((string)row[2] ?? "", named, identity);
                foreach (var c in Query(connection, "SELECT name, type, \"notnull\", dflt_value, pk FROM pragma_table_info(@p0) ORDER BY cid", table.Name))
                {
                    table.Columns.Add(new Column { Name = (string)c[0], Type = (string)c[1], NotNull = (long)c[2] != 0 || (long)c[4] != 0, Default = (string)c[3], Pk = (long)c[4], Identity = identity.Contains((string)c[0]) });
                }
                if (table.View)
                {
                    continue;
                }
                var pk = table.Columns.Where(c => c.Pk > 0).OrderBy(c => c.Pk).Select(c => c.Name).ToList();
                if (pk.Count > 0)
                {
                    table.Keys.Add(new Key { Kind = "PRIMARY KEY", Unique = true, Columns = pk, Name = KeyName(named, used, "PRIMARY KEY", pk, "PK_" + table.Name) });
                }
                foreach (var fk in Query(connection, "SELECT id, \"table\", \"from\", \"to\" FROM pragma_foreign_key_list(@p0) ORDER BY id, seq", table.Name).GroupBy(r => r[0]))
                {
                    var columns = fk.Select(r => (string)r[2]).ToList();
                    var first = fk.First();
                    table.Keys.Add(new Key { Kind = "FOREIGN KEY", Columns = columns, RefTable = (string)first[1], RefColumns = fk.Select(r => (string)r[3]).ToList(), Name = KeyName(named, used, "FOREIGN KEY", columns, "FK_" + table.Name + "_" + first[1]) });
                }
                foreach (var index in Query(connection, "SELECT name, \"unique\", origin FROM pragma_index_list(@p0) WHERE origin <> 'pk' ORDER BY name", table.Name))
                {
                    var parts = Query(connection, "SELECT name, \"desc\" FROM pragma_index_xinfo(@p0) WHERE key = 1 AND name IS NOT NULL ORDER BY seqno", index[0]);
                    var columns = parts.Select(r => (string)r[0]).ToList();
                    var constraint = "u".Equals(index[2]);
                    table.Keys.Add(new Key { Kind = constraint ? "UNIQUE" : null, Unique = (long)index[1] != 0, Columns = columns, Descending = parts.Select(r => (long)r[1] != 0).ToList(), Name = constraint ? KeyName(named, used, "UNIQUE", columns, "UQ_" + table.Name + "_" + string.Join("_", columns)) : (string)index[0] });
                }
            }

            foreach (var table in tables.Values)
            {
                Insert(connection, 0, catalogName, schema, table.Name, table.View ? "VIEW" : compact ? "TABLE" : "BASE TABLE");
                Insert(connection, 6, table.Id, table.Name, 1, table.View ? "V" : "U");
                for (var i = 0; i < table.Columns.Count; i++)
                {
                    var c = table.Columns[i];
                    // A default is wrapped once, so DEFAULT 0 reads (0), whereas SQL Server
                    // reports a numeric default as ((0)).
                    Insert(connection, 1, new object[] { catalogName, schema, table.Name, c.Name, i + 1, c.Default == null ? null : "(" + c.Default + ")", c.NotNull ? "NO" : "YES" }.Concat(DataType(c.Type)).Concat(compact ? new object[] { c.Identity ? 1 : (int?)null } : new object[0]).ToArray());
                    Insert(connection, 7, table.Id, i + 1, c.Name);
                }
                var indexId = 1;
                foreach (var key in table.Keys)
                {
                    if (key.Kind != null)
                    {
                        Insert(connection, 2, catalogName, schema, key.Name, catalogName, schema, table.Name, key.Kind);
                        for (var i = 0; i < key.Columns.Count; i++)
                        {
                            Insert(connection, 3, catalogName, schema, key.Name, catalogName, schema, table.Name, key.Columns[i], i + 1);
                        }
                    }
                    if (key.Kind == "FOREIGN KEY")
                    {
                        Table referenced;
                        var unique = tables.TryGetValue(key.RefTable, out referenced) ? referenced.Keys.Where(k => k.Kind == "PRIMARY KEY" || k.Kind == "UNIQUE").OrderBy(k => !key.RefColumns.Contains(null) && !k.Columns.SequenceEqual(key.RefColumns, StringComparer.OrdinalIgnoreCase)).FirstOrDefault() : null;
                        Insert(connection, 4, catalogName, schema, key.Name, catalogName, schema, unique == null ? null : unique.Name);
                        continue;
                    }
                    // The primary key is always index 1 and clustered, and other indexes count
                    // from 2. A table without a primary key gets no index_id 0 HEAP row, which SQL
                    // Server lists for every heap.
                    var id = key.Kind == "PRIMARY KEY" ? 1 : ++indexId;
                    Insert(connection, 8, table.Id, id, key.Name, id == 1 ? "CLUSTERED" : "NONCLUSTERED", key.Unique, id == 1, key.Kind == "UNIQUE");
                    for (var i = 0; i < key.Columns.Count; i++)
                    {
                        var descending = key.Descending != null && key.Descending[i];
                        Insert(connection, 9, table.Id, id, table.Columns.FindIndex(c => c.Name == key.Columns[i]) + 1, i + 1, descending, false);
                        if (compact)
                        {
                            Insert(connection, 5, catalogName, schema, table.Name, key.Name, id == 1, key.Unique, false, i + 1, key.Columns[i]);
                        }
                    }
                }
            }

            // Registered with no argument, so DB_NAME(id) fails here, while SQL Server also takes
            // a database id.
            connection.CreateFunction("DB_NAME", () => catalogName);
            // Only SCHEMA_NAME(1) gives a name. SCHEMA_NAME() with no argument fails, and other
            // ids such as that of sys give null, while SQL Server answers both.
            connection.CreateFunction<object, string>("SCHEMA_NAME", id => Equals(id, 1L) ? schema : null);
            if (compact)
            {
                // Compact has no OBJECT_ID or COLUMNPROPERTY.
                return;
            }
            // Takes one argument only, so SQL Server's two-argument form such as
            // OBJECT_ID(N'dbo.T', N'U') fails, and a three-part name gives null.
            connection.CreateFunction<object, long?>("OBJECT_ID", name =>
            {
                var parts = (name as string ?? "").Split('.').Select(p => p.Trim('[', ']', '"')).ToArray();
                Table table;
                return (parts.Length == 1 || parts.Length == 2 && (parts[0] == "" || parts[0].Equals(schema, StringComparison.OrdinalIgnoreCase))) && tables.TryGetValue(parts.Last(), out table) ? table.Id : (long?)null;
            });
            connection.CreateFunction<object, object, object, long?>("COLUMNPROPERTY", (id, column, property) =>
            {
                var table = tables.Values.FirstOrDefault(t => Equals(t.Id, id));
                var found = table == null ? null : table.Columns.FirstOrDefault(c => c.Name.Equals(column as string, StringComparison.OrdinalIgnoreCase));
                // Only ISIDENTITY is answered, true for a column declared AUTOINCREMENT. Every
                // other property, such as AllowsNull, gives null where SQL Server returns a value.
                return found != null && "ISIDENTITY".Equals(property as string, StringComparison.OrdinalIgnoreCase) ? (found.Identity ? 1 : 0) : (long?)null;
            });
        }

        /// <summary>
        /// Reads the constraint names and AUTOINCREMENT columns from the CREATE TABLE text.
        /// Named constraints are keyed by kind and columns, e.g. "UNIQUE(Email)".
        /// </summary>
        private static void ParseCreate(string sql, Dictionary<string, string> named, HashSet<string> identity)
        {
            var parts = new List<string>();
            int depth = 0, from = sql.IndexOf('(') + 1;
            var quote = '\0';
            for (var i = from; from > 0 && i < sql.Length; i++)
            {
                var ch = sql[i];
                if (quote != '\0')
                {
                    quote = ch == quote ? '\0' : quote;
                }
                else if (ch == '\'' || ch == '"' || ch == '`' || ch == '[')
                {
                    quote = ch == '[' ? ']' : ch;
                }
                else if (ch == '(')
                {
                    depth++;
                }
                else if (ch == ')' && depth-- == 0 || ch == ',' && depth == 0)
                {
                    parts.Add(sql.Substring(from, i - from));
                    from = i + 1;
                    if (ch == ')')
                    {
                        break;
                    }
                }
            }
            foreach (var part in parts)
            {
                var m = Regex.Match(part, @"^\s*(?:CONSTRAINT\s+" + Identifier + @"\s+)?(PRIMARY\s+KEY|UNIQUE|FOREIGN\s+KEY|CHECK)\s*\(([^)]*)\)", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    if (m.Groups[1].Success)
                    {
                        var columns = m.Groups[3].Value.Split(',').Select(c => Unquote(Regex.Match(c, Identifier).Value)).ToList();
                        named[ConstraintKey(m.Groups[2].Value, columns)] = Unquote(m.Groups[1].Value);
                    }
                    continue;
                }
                var column = Unquote(Regex.Match(part, Identifier).Value);
                if (Regex.IsMatch(part, @"\bAUTOINCREMENT\b", RegexOptions.IgnoreCase))
                {
                    identity.Add(column);
                }
                foreach (Match c in Regex.Matches(part, @"\bCONSTRAINT\s+" + Identifier + @"\s+(PRIMARY\s+KEY|UNIQUE|REFERENCES)", RegexOptions.IgnoreCase))
                {
                    var kind = c.Groups[2].Value.ToUpperInvariant() == "REFERENCES" ? "FOREIGN KEY" : c.Groups[2].Value;
                    named[ConstraintKey(kind, new List<string> { column })] = Unquote(c.Groups[1].Value);
                }
            }
        }

        private static string ConstraintKey(string kind, List<string> columns)
        {
            return Regex.Replace(kind.ToUpperInvariant(), @"\s+", " ") + "(" + string.Join(",", columns) + ")";
        }

        private static string KeyName(Dictionary<string, string> named, HashSet<string> used, string kind, List<string> columns, string fallback)
        {
            string name;
            name = named.TryGetValue(ConstraintKey(kind, columns), out name) ? name : fallback;
            var result = name;
            for (var i = 2; !used.Add(result); i++)
            {
                result = name + i;
            }
            return result;
        }

        private static string Unquote(string name)
        {
            return name.Length > 1 && "\"[`".IndexOf(name[0]) >= 0 ? name.Substring(1, name.Length - 2) : name;
        }

        /// <summary>
        /// DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, CHARACTER_OCTET_LENGTH, NUMERIC_PRECISION,
        /// NUMERIC_PRECISION_RADIX and NUMERIC_SCALE from a declared type such as NVARCHAR(50).
        /// </summary>
        private static object[] DataType(string declared)
        {
            var m = Regex.Match(declared ?? "", @"^\s*([a-z]+(?:\s+precision)?)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+))?\s*\))?", RegexOptions.IgnoreCase);
            var name = m.Groups[1].Value.ToLowerInvariant();
            var size = name == "blob" ? "max" : m.Groups[2].Value.ToLowerInvariant();
            name = name == "integer" ? "int" : name == "boolean" ? "bit" : name.StartsWith("double") ? "float" : name == "blob" ? "varbinary" : name == "" ? "sql_variant" : name;
            int precision;
            if (IntegerPrecision.TryGetValue(name, out precision))
            {
                return new object[] { name, null, null, precision, 10, name.EndsWith("money") ? 4 : 0 };
            }
            if (name == "decimal" || name == "numeric")
            {
                return new object[] { name, null, null, size == "" ? 18 : int.Parse(size), 10, m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0 };
            }
            if (name == "float" || name == "real")
            {
                return new object[] { name, null, null, name == "real" || size != "" && int.Parse(size) <= 24 ? 24 : 53, 2, null };
            }
            if (Regex.IsMatch(name, "^n?(var)?char$|^(var)?binary$"))
            {
                var length = size == "max" ? -1 : size == "" ? 1 : int.Parse(size);
                return new object[] { name, length, length > 0 && name[0] == 'n' ? length * 2 : length, null, null, null };
            }
            var large = name == "text" || name == "image" ? int.MaxValue : name == "ntext" ? 1073741823 : name == "xml" ? -1 : (int?)null;
            return new object[] { name, large, name == "ntext" ? 2147483646 : large, null, null, null };
        }

        private static void Insert(SqliteConnection connection, int view, params object[] values)
        {
            Query(connection, "INSERT INTO " + Views[view].Substring(0, Views[view].IndexOf('(')) + " VALUES (" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);
        }

        private static List<object[]> Query(SqliteConnection connection, string sql, params object[] values)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (var i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                using (var reader = command.ExecuteReader())
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
                    }
                    return rows;
                }
            }
        }

        private sealed class Table
        {
            public long Id;
            public string Name;
            public bool View;
            public readonly List<Column> Columns = new List<Column>();
            public readonly List<Key> Keys = new List<Key>();
        }

        private sealed class Column
        {
            public string Name, Type, Default;
            public bool NotNull, Identity;
            public long Pk;
        }

        /// <summary>
        /// A constraint (Kind is PRIMARY KEY, FOREIGN KEY or UNIQUE) or a plain index (Kind null).
        /// </summary>
        private sealed class Key
        {
            public string Name, Kind, RefTable;
            public bool Unique;
            public List<string> Columns, RefColumns;
            public List<bool> Descending;
        }
    }
}
