/// <summary>
/// Raised by PlayerFlopController when a player flops.
/// </summary>
public delegate void OnFlopEvent();
