/*
 * Checks a round trip through a SQLite table. It opens a database file in the test data directory,
 * creates a two-column table and inserts two rows. It then reads back the row count, the column
 * names and one row found by a condition string.
 */
using System.IO;
using Xunit;

/// <summary>The SQLite coin table written and read back through SQLHelper.</summary>
public class SQLHelperTests : EngineTest
{
    [Fact]
    public void TableWrittenAndReadBack()
    {
        SQLHelper db = new SQLHelper();
        db.OpenDB(Path.Combine(dataDir, "coins.db"));
        db.CreateTable("Coins", new[] { "Player", "Count" }, new[] { "text", "int" });
        Assert.True(db.IsTableEmpty("Coins"));

        db.Insert("Coins", "P1", 3);
        db.Insert("Coins", "P2", 5);

        Assert.Equal(2, db.RowsOfTable("Coins"));
        Assert.Equal(new[] { "Player", "Count" }, db.FieldsName("Coins"));
        // FindRow returns every column as a string, so the int count 5 comes back as "5".
        Assert.Equal(new[] { "P2", "5" }, db.FindRow("Coins", "Player = 'P2'"));
        Assert.Null(db.FindRow("Coins", "Player = 'P9'"));
        db.CloseDB();
    }
}
