namespace Elnetec
{
    /// <summary>
    /// The kind of ground a map has; the walking player picks its footstep sounds by it.
    /// </summary>
    public enum Biome
    {
        Town,
    }
}
