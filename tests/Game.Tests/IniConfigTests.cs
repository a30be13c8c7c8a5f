/*
 * Checks that IniConfig reads and writes INI files in the test's data directory. Written values of
 * several types read back, comment text after ';' survives the writes, a value containing '='
 * keeps it, and absent keys or absent files give the supplied default.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The cabinet framework's INI settings, read and written through IniConfig.</summary>
public class IniConfigTests : EngineTest
{
    [Fact]
    public void WrittenValuesReadBackAndCommentsStay()
    {
        string file = Path.Combine(dataDir, "Config.ini");
        // The file starts with a comment line and a trailing ";loud" after Volume, and both must
        // still be in the file after the writes.
        File.WriteAllText(file, "; cabinet\n[Game]\nVolume=3 ;loud\n");

        IniConfig.Write("Game", "Volume", 7, file);
        IniConfig.Write("Game", "Spawn", "(1.5,2,3)", file);
        IniConfig.Write("Coins", "Rate", "2.5", file);
        // This value contains '=', which must not be taken as the split between key and value when
        // it is read back.
        IniConfig.Write("Coins", "Label", "1 coin=2 credits", file);

        Assert.Equal(7, IniConfig.ReadInt("Game", "Volume", 0, file));
        Assert.Equal(new Vector3(1.5f, 2f, 3f), IniConfig.ReadVector3("Game", "Spawn", file));
        Assert.Equal(2.5f, IniConfig.ReadFloat("Coins", "Rate", 0f, file));
        Assert.Equal("none", IniConfig.ReadString("Coins", "Missing", "none", file));
        Assert.Equal("1 coin=2 credits", IniConfig.ReadString("Coins", "Label", "", file));
        string text = File.ReadAllText(file);
        Assert.Contains("; cabinet", text);
        Assert.Contains(";loud", text);
    }

    [Fact]
    public void MissingFileGivesDefaults()
    {
        // absent.ini is never created, so both reads fall back to their defaults.
        string file = Path.Combine(dataDir, "absent.ini");
        Assert.Equal(5, IniConfig.ReadInt("A", "B", 5, file));
        Assert.Equal(1.25f, IniConfig.ReadFloat("A", "B", 1.25f, file));
    }
}
