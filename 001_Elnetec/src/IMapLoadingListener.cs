namespace Elnetec
{
    /// <summary>
    /// Told by MapManager: WillUnloadMap for the old map, then DidLoadMap for the new one.
    /// </summary>
    public interface IMapLoadingListener
    {
        void WillUnloadMap(Map map);
        void DidLoadMap(Map map);
    }
}
