namespace Elnetec
{
    /// <summary>
    /// Which colour of the picked palette entry a part takes; None parts are not painted.
    /// </summary>
    public enum PaintingType
    {
        None,
        PrimaryColor,
        SecondaryColor
    }
}
