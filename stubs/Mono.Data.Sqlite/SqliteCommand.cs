// Stand-in for Mono.Data.Sqlite's SqliteCommand: an IDbCommand that hands each call on to a
// Microsoft.Data.Sqlite command; its readers are Mono-style SqliteDataReaders.
using System.Data;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteCommand : IDbCommand
    {
        private readonly Ms.SqliteCommand inner;

        /// <summary>
        /// Made only by SqliteConnection.CreateCommand here; Mono's class also has public
        /// constructors.
        /// </summary>
        internal SqliteCommand(Ms.SqliteCommand inner)
        {
            this.inner = inner;
        }

        public string CommandText { get { return inner.CommandText; } set { inner.CommandText = value; } }
        public int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        /// <summary>
        /// Gets and takes the Microsoft.Data.Sqlite connection, not this stub's SqliteConnection as
        /// Mono's property does.
        /// </summary>
        public IDbConnection Connection { get { return inner.Connection; } set { inner.Connection = (Ms.SqliteConnection)value; } }
        public IDataParameterCollection Parameters { get { return inner.Parameters; } }
        public IDbTransaction Transaction { get { return inner.Transaction; } set { inner.Transaction = (Ms.SqliteTransaction)value; } }
        public UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }

        public void Cancel() { inner.Cancel(); }
        public IDbDataParameter CreateParameter() { return inner.CreateParameter(); }
        public int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
        public object ExecuteScalar() { return inner.ExecuteScalar(); }
        public void Prepare() { inner.Prepare(); }
        public void Dispose() { inner.Dispose(); }

        public SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(inner.ExecuteReader());
        }

        public SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new SqliteDataReader(inner.ExecuteReader(behavior));
        }

        IDataReader IDbCommand.ExecuteReader() { return ExecuteReader(); }
        IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior) { return ExecuteReader(behavior); }
    }
}
