/// <summary>
/// What the power pebble slot spinner can land on.
/// </summary>
public enum PowerPebblePowerUp
{
    BearTrap,
    CurrencyBonus,
    ExtraLife,
    Rocket,
    Scatter,
    Tesla
}
