/// <summary>
/// Arena power-ups. The numbers are fixed by the code that uses them:
/// None is 0 and the six power-ups are 1 to 6 (PowerUpBox picks Random.Range(1, 7));
/// hats and the giver's conditional objects are indexed by the value minus one;
/// PlayerInput and ShootArrow cast to and from ArrowType, so the five arrow power-ups keep the
/// same numbers as there, with slot 0 the normal arrow; Armor is no arrow and comes last.
/// </summary>
public enum PowerUpType
{
    None = 0,
    BearTrap = 1,
    Fire = 2,
    Rocket = 3,
    Scatter = 4,
    Tesla = 5,
    Armor = 6
}
