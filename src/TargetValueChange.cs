/// <summary>
/// One movement setting, by name (such as "Movement Speed"), and the value a zone sets it to.
/// </summary>
[System.Serializable]
public struct TargetValueChange
{
    public string targetValue;
    public float newValue;
}
