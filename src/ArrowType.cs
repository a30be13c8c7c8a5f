/// <summary>
/// The arrow a ShootArrow fires. The value is the index into ShootArrow.arrowTypePrefabs and its
/// pools (0 the normal arrow), and PlayerInput, ShootArrow and EnemyBoss cast it to and from
/// PowerUpType and int, so each power-up arrow has the number of its PowerUpType.
/// </summary>
public enum ArrowType
{
    Normal = (int)PowerUpType.None,
    BearTrap = (int)PowerUpType.BearTrap,
    Fire = (int)PowerUpType.Fire,
    Rocket = (int)PowerUpType.Rocket,
    Scatter = (int)PowerUpType.Scatter,
    Tesla = (int)PowerUpType.Tesla
}
