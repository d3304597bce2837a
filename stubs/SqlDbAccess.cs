// Stand-in for Cyvivia.Common's SqlDbAccess and Information (the maker's data-access library for SQL Server).
// SQL Server can't be had here: the statements run on SQLite through Mono's provider, after the T-SQL forms
// that the service's SQL uses and SQLite lacks are rewritten. Text inside string literals is left alone.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Cyvivia.Common
{
    public class SqlDbAccess : IDisposable
    {
        private readonly DbConnection connection;

        public SqlDbAccess(string connectionString)
        {
            connection = CreateConnection(connectionString);
        }

        internal static DbConnection CreateConnection(string connectionString)
        {
            DbConnection conn = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection();
            conn.ConnectionString = connectionString;
            return conn;
        }

        public DataTable GetDataTable(string sql)
        {
            DataTable table = new DataTable();
            using (DbDataReader reader = GetDataReader(sql))
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i), typeof(object));
                }
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
            return table;
        }

        /// <summary>
        /// The connection stays open for the reader until this object is disposed.
        /// </summary>
        public DbDataReader GetDataReader(string sql)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            DbCommand command = connection.CreateCommand();
            command.CommandText = ToSqlite(sql);
            return command.ExecuteReader();
        }

        /// <summary>
        /// "select top 1 ..." becomes "select ... limit 1", isnull( becomes ifnull(, [dbo]. is dropped and +
        /// joins strings as ||. Splitting on quotes leaves the literals at the odd indexes.
        /// </summary>
        internal static string ToSqlite(string sql)
        {
            string[] parts = sql.Split('\'');
            string limit = "";
            for (int i = 0; i < parts.Length; i += 2)
            {
                string part = Regex.Replace(parts[i], @"\btop\s+(\d+)\s", m => { limit = " limit " + m.Groups[1].Value; return ""; }, RegexOptions.IgnoreCase);
                part = Regex.Replace(part, @"\bisnull\(", "ifnull(", RegexOptions.IgnoreCase);
                parts[i] = part.Replace("[dbo].", "").Replace("+", "||");
            }
            return string.Join("'", parts) + limit;
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }

    public static class Information
    {
        /// <summary>
        /// Doubles single quotes, so that the text can stand inside a SQL string literal.
        /// </summary>
        public static string EncodingSqlString(string text)
        {
            return text.Replace("'", "''");
        }
    }
}
