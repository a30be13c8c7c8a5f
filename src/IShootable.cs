/// <summary>
/// A weapon that fires along a curve.
/// </summary>
public interface IShootable
{
    void Shoot(QuadBezierCurve movementPath, bool doubleSpeed, bool deflectable);
}
