namespace Elnetec
{
    /// <summary>
    /// A park that can be placed on a park lot.
    /// </summary>
    public class ParkConfig : LotContentConfig
    {
    }
}
