/// <summary>
/// Objects a player can spawn over the network (ArrowHeadsPlayer.SpawnPowerUpPrefab sends the
/// value as an int). None, the default, spawns nothing.
/// </summary>
public enum PowerUpPrefabType
{
    None = 0,
    BearTrap,
    Fire,
    Tesla,
    Explosion
}
