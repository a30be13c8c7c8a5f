// Stand-in for Mono.Data.Sqlite's SqliteDataReader: hands on to a Microsoft.Data.Sqlite reader, except that,
// as Mono's reader does, a fresh reader already stands on its first row: reading a value before Read()
// gives the first row, and the first Read() then stays on that row.
using System;
using System.Data;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    /// <summary>
    /// Implements only IDataReader; Mono's reader derives from DbDataReader, so members such as
    /// HasRows and enumeration are absent here.
    /// </summary>
    public class SqliteDataReader : IDataReader
    {
        private readonly Ms.SqliteDataReader inner;
        private bool moved;       // the inner reader has been stepped in this result
        private bool holdingFirst; // stepped onto the first row before Read(); the next Read() stays there
        private bool firstFound;

        internal SqliteDataReader(Ms.SqliteDataReader inner)
        {
            this.inner = inner;
        }

        private Ms.SqliteDataReader Row
        {
            get
            {
                if (!moved)
                {
                    moved = true;
                    holdingFirst = true;
                    firstFound = inner.Read();
                }
                return inner;
            }
        }

        public bool Read()
        {
            if (holdingFirst)
            {
                holdingFirst = false;
                return firstFound;
            }
            moved = true;
            return inner.Read();
        }

        public bool NextResult()
        {
            // Clearing both flags lets the next result again stand on its first row when a value
            // is read before Read().
            moved = holdingFirst = false;
            return inner.NextResult();
        }

        public int Depth { get { return inner.Depth; } }
        public bool IsClosed { get { return inner.IsClosed; } }
        public int RecordsAffected { get { return inner.RecordsAffected; } }
        public int FieldCount { get { return inner.FieldCount; } }
        public object this[int i] { get { return Row[i]; } }
        public object this[string name] { get { return Row[name]; } }

        public void Close() { inner.Close(); }
        public void Dispose() { inner.Dispose(); }
        public DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public string GetName(int i) { return inner.GetName(i); }
        public int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public string GetDataTypeName(int i) { return inner.GetDataTypeName(i); }
        public Type GetFieldType(int i) { return inner.GetFieldType(i); }

        public object GetValue(int i) { return Row.GetValue(i); }
        public int GetValues(object[] values) { return Row.GetValues(values); }
        public bool IsDBNull(int i) { return Row.IsDBNull(i); }
        public bool GetBoolean(int i) { return Row.GetBoolean(i); }
        public byte GetByte(int i) { return Row.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return Row.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return Row.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return Row.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return Row.GetData(i); }
        public DateTime GetDateTime(int i) { return Row.GetDateTime(i); }
        public decimal GetDecimal(int i) { return Row.GetDecimal(i); }
        public double GetDouble(int i) { return Row.GetDouble(i); }
        public float GetFloat(int i) { return Row.GetFloat(i); }
        public Guid GetGuid(int i) { return Row.GetGuid(i); }
        public short GetInt16(int i) { return Row.GetInt16(i); }
        public int GetInt32(int i) { return Row.GetInt32(i); }
        public long GetInt64(int i) { return Row.GetInt64(i); }
        public string GetString(int i) { return Row.GetString(i); }
    }
}
