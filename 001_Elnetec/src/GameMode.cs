namespace Elnetec
{
    /// <summary>
    /// Transition comes first: GameModeManager only tells its listeners about the start mode when
    /// it differs from the default, so Walking must not be the default.
    /// </summary>
    public enum GameMode
    {
        Transition,
        Walking,
        Driving,
    }
}
