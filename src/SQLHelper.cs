/*
 * Thin wrapper over one Mono.Data.Sqlite connection that builds SQL text by string concatenation
 * and runs it. OpenDB must come first, because every other call uses the connection it stores.
 * Values given to Insert and Update, and Update's where value, pass through CheckValue. Table
 * names, column names and the Delete and FindRow conditions are inserted as given. Readers
 * returned by Query and the ReadFullTable methods are left for the caller to use.
 */
using Mono.Data.Sqlite;
using System;
using System.Data;

using UnityEngine;

/// <summary>
/// Unity中对SQlite数据库访问的辅助类，可以对数据表进行增删改查。
/// </summary>
/// 
public class SQLHelper
{
    private SqliteConnection dbConnection = null;

    /// <summary>
    /// Turns a value into SQL literal text. null becomes null, and a string is wrapped in single
    /// quotes with each inner quote doubled, so O'Neil becomes 'O''Neil'. Anything else uses its
    /// ToString text.
    /// </summary>
    private string CheckValue(object v)
    {
        if (v == null)
            return "null";
        else if (v.GetType() == typeof(string))
        {
            return "'" + v.ToString().Replace("'", "''") + "'";
        }
        else
        {
            return v.ToString();
        }
    }
    public void OpenDB(string dbPath)           //Open    
    {
        dbConnection = new SqliteConnection("Data Source=" + dbPath + ";Version=3;New=True;Compress=True;");
        dbConnection.Open();

        string query;

        // Turns off SQLite's rollback journal for this connection.
        query = "PRAGMA journal_mode = OFF";
        ExecuteNonQuery(query);
    }

    public void CloseDB()                  //Close
    {
        if (dbConnection != null)
            dbConnection.Close();
    }

    public IDataReader Query(string query)  //Query
    {
        IDbCommand dbCmd = dbConnection.CreateCommand();
        dbCmd.CommandText = query;
        return dbCmd.ExecuteReader();
    }

    public int ExecuteNonQuery(string query)
    {
        IDbCommand dbCmd = dbConnection.CreateCommand();
        dbCmd.CommandText = query;
        return dbCmd.ExecuteNonQuery();
    }

    //建表，这里传入了一个表名、字段名、字段类型的数组
    public void CreateTable(string tableName, string[] fieldsName, string[] fieldsType)
    {
        // Mismatched or empty arrays make it return without creating anything. For example, names
        // {Col0, ID} and types {TEXT, TEXT} give "create table if not exists T(Col0 TEXT,ID
        // TEXT)".
        if (fieldsName.Length != fieldsType.Length || fieldsName.Length <= 0 || fieldsType.Length <= 0)
            return;

        string query;

        query = "create table if not exists " + tableName + "(";
        query += fieldsName[0] + " " + fieldsType[0];
        for (int i = 1; i < fieldsName.Length; i++)
            query += "," + fieldsName[i] + " " + fieldsType[i];
        query += ")";

        Query(query);
    }

    //删除表
    public void DropTable(string tableName)
    {
        string query;

        query = "drop table if exists " + tableName;
        Query(query);
    }

    //插入一条记录
    public int Insert(string tableName, params object[] values)
    {
        string query;

        // Values are positional, so they must follow the table's column order and count.
        query = "insert into " + tableName + " values(";
        if (values.Length >= 1)
            query += CheckValue(values[0]);
        for (int i = 1; i < values.Length; i++)
            query += ", " + CheckValue(values[i]);
        query += ")";

        return ExecuteNonQuery(query);
    }

    //更改表
    public int Update(string tableName, string[] fieldsName, string[] fieldsValue, string whereKey, string whereValue)
    {
        string query;

        // One assignment is made per entry in fieldsName, so fieldsValue needs at least as many
        // entries. The where value is always quoted as a string.
        query = "UPDATE " + tableName + " SET " + fieldsName[0] + " = " + CheckValue(fieldsValue[0]);
        for (int i = 1; i < fieldsName.Length; i++)
            query += ", " + fieldsName[i] + " =" + CheckValue(fieldsValue[i]);
        query += " WHERE " + whereKey + " = " + CheckValue(whereValue) + " ";
        return ExecuteNonQuery(query);
    }

    //带参传入两个数组，一个键名数组，一个存放键值对应的数组，条件之间用OR连接
    public int Delete(string tableName, string[] whereKeys, string[] whereValues)
    {
        string query;

        // Conditions are joined with OR and the values go in raw, so string values must already
        // carry their quotes.
        query = "delete from " + tableName + " where " + whereKeys[0] + " = " + whereValues[0];

        for (int i = 1; i < whereKeys.Length; i++)
            query += " or " + whereKeys[i] + " = " + whereValues[i];

        return ExecuteNonQuery(query);
    }

    public int ClearTable(string tableName)
    {
        string query;

        query = "delete from " + tableName;
        return ExecuteNonQuery(query);
    }

    //表是否有记录
    public bool IsTableEmpty(string tableName)
    {
        if (RowsOfTable(tableName) > 0)
            return false;
        else
            return true;
    }

    //表的记录数
    public int RowsOfTable(string tableName)
    {
        string query;

        query = "select count(*) from " + tableName;
        IDataReader reader = Query(query);

        // count(*) yields one value, which is parsed as an int.
        return int.Parse(reader.GetValue(0).ToString());
    }

    //表的字段数
    public int ColsOfTable(string tableName)
    {
        string query;

        query = "select * from " + tableName;
        IDataReader reader = Query(query);

        return reader.FieldCount;
    }

    //查找表的某条件下的行值，返回值为字符串数组
    public string[] FindRow(string tableName, string selectWhere)
    {
        string query;

        // selectWhere is raw SQL, and zero matching rows returns null. Otherwise each column of
        // the result comes back as its ToString text.
        query = "select count(*) from " + tableName + " where " + selectWhere;
        IDataReader reader = Query(query);
        if (int.Parse(reader.GetValue(0).ToString()) <= 0)
            return null;

        query = "select * from " + tableName + " where " + selectWhere;
        reader = Query(query);

        string[] values = new string[reader.FieldCount];
        for (int i = 0; i < reader.FieldCount; i++)
            values[i] = reader.GetValue(i).ToString();

        return values;
    }

    //返回一个数据表的字段数组 
    public string[] FieldsName(string tableName)
    {
        string query;

        query = "select * from " + tableName;
        IDataReader reader = Query(query);

        string[] values = new string[reader.FieldCount];
        for (int i = 0; i < reader.FieldCount; i++)
            values[i] = reader.GetName(i);

        return values;
    }

    //读取数据 读取整张数据表 默认降序
    public IDataReader ReadFullTableByDes(string tableName)
    {
        string query;

        // Sorting needs a column named exactly "id"; SQLite matches the ID column created by
        // DRAVALIX_CoinsSave because names ignore case.
        query = "select * from " + tableName + " order by id desc";

        return Query(query);
    }

    //读取数据 读取整张数据表 按升序排列
    public IDataReader ReadFullTableByAsc(string tableName)
    {
        string query;

        query = "select * from " + tableName + " order by id asc";

        return Query(query);
    }

    //返回二维数组（按id降序）
    public object[,] ReadFullToArray(string tableName)
    {
        // The array is sized from separate count and column queries, then filled row by row in
        // descending id order.
        int rows = RowsOfTable(tableName);
        int cols = ColsOfTable(tableName);

        object[,] tableArray = new object[rows, cols];

        IDataReader reader = ReadFullTableByDes(tableName);

        int rowsIndex = 0;
        while (reader.Read())
        {
            for (int colsIndex = 0; colsIndex < cols; colsIndex++)
            {
                tableArray[rowsIndex, colsIndex] = reader.GetValue(colsIndex);
            }
            rowsIndex++;
        }

        return tableArray;
    }
}
