namespace Elnetec
{
    /// <summary>
    /// Told by SegmentManager, always with the full set of unlocked segment names.
    /// </summary>
    public interface IUnlockedSegmentsChangedListener
    {
        void OnUnlockedSegmentsChanged(string[] unlockedSegmentNames);
    }
}
