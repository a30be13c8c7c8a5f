/// <summary>
/// Something that starts its effect when the object it sits on is spawned.
/// </summary>
public interface ISpawnEffect
{
    void OnSpawn();
}
