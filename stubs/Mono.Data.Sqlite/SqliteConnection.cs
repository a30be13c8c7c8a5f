// Stand-in for Mono.Data.Sqlite's SqliteConnection: opens the database through the Microsoft.Data.Sqlite
// package, translating the Mono-style connection string.
using System;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : IDisposable
    {
        private readonly Ms.SqliteConnection inner;

        public SqliteConnection(string connectionString)
        {
            inner = new Ms.SqliteConnection(Translate(connectionString));
        }

        public void Open()
        {
            inner.Open();
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(inner.CreateCommand());
        }

        /// <summary>
        /// Keeps only the database file ("Data Source=..." or "URI=file:..."), as given. Keys such as
        /// Version, New and Compress have no meaning for Microsoft.Data.Sqlite, which creates a missing
        /// file by itself. Pooling is off so that Close really closes the file.
        /// </summary>
        private static string Translate(string connectionString)
        {
            Ms.SqliteConnectionStringBuilder builder = new Ms.SqliteConnectionStringBuilder();
            builder.Pooling = false;
            foreach (string part in connectionString.Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }
                string key = part.Substring(0, equals).Trim().Replace(" ", string.Empty).ToLowerInvariant();
                string value = part.Substring(equals + 1).Trim();
                if (key == "datasource")
                {
                    builder.DataSource = value;
                }
                else if (key == "uri")
                {
                    if (value.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        value = value.Substring(7);
                    }
                    else if (value.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                    {
                        value = value.Substring(5);
                    }
                    builder.DataSource = value;
                }
            }
            return builder.ToString();
        }
    }
}
