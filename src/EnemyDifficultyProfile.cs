/// <summary>
/// An enemy's stats at one end of the difficulty range; EnemyDifficultyManager lerps between the
/// easiest and the hardest profile.
/// </summary>
[System.Serializable]
public struct EnemyDifficultyProfile
{
    public float accuracyToTakeShot;
    public float reticleAvoidance;
    public float minimumTimeBetweenShots;
    public float movementCompensationAmount;
    public float movementSpeed;
    public float turningSpeed;
    public float aimingSpeedMultiplier;
}
