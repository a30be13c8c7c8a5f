/// <summary>
/// Which of PersistantData's two stores a read or write goes to. Only the name is used (in log
/// text), never the number.
/// </summary>
public enum SaveDataStorageType
{
    GameData,
    SettingsData
}
