/*
 * LoadMap is the only place CurrentMap changes. It tells the listeners the old map will go,
 * switches CurrentMap, then tells them the new one has loaded. The store prefixes every key with
 * the current map's name before going to GameState, so each map keeps its own values. The NavMesh
 * queries turn area names into bit masks and pass them to NavMesh sampling and path finding,
 * returning null when nothing is found.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace Elnetec
{
    /// <summary>
    /// Loads the map, tells the map loading listeners, keeps a store of values per map and answers
    /// NavMesh questions by area (sidewalks and crossings for walking, roads and crossings for
    /// driving).
    /// </summary>
    public class MapManager : DebuggableMonoBehaviour
    {
        public Map StartingMap;
        [Header("Map Loading Listeners")]
        public MonoBehaviour[] Listeners;
        [Header("NavMesh Areas")]
        public string RoadArea = "Road";
        public string SidewalkArea = "Sidewalk";
        public string CrossingArea = "Crossing";

        public Map CurrentMap { get; private set; }

        void Start()
        {
            LoadMap(StartingMap);
        }

        public void LoadMap(Map map)
        {
            // The first load has no current map, so no unload is sent. Loading the current map
            // again unloads and then reloads it.
            if (CurrentMap)
            {
                foreach (var listener in Listeners.OfType<IMapLoadingListener>())
                {
                    listener.WillUnloadMap(CurrentMap);
                }
            }
            // Set before DidLoadMap, so listeners that read the store get the new map's keys.
            CurrentMap = map;
            DebugLog("Loaded map: " + map.name);
            foreach (var listener in Listeners.OfType<IMapLoadingListener>())
            {
                listener.DidLoadMap(map);
            }
        }

        #region Store

        /// <summary>
        /// Map "Town" with key "Score" gives "Map-Town-Score". A current map is needed.
        /// </summary>
        string KeyForCurrentMap(string key)
        {
            return "Map-" + CurrentMap.name + "-" + key;
        }

        public void SetString(string key, string value) { GameState.SetString(KeyForCurrentMap(key), value); }
        public string GetString(string key, string defaultValue) { return GameState.GetString(KeyForCurrentMap(key), defaultValue); }
        public void SetBool(string key, bool value) { GameState.SetBool(KeyForCurrentMap(key), value); }
        public bool GetBool(string key, bool defaultValue) { return GameState.GetBool(KeyForCurrentMap(key), defaultValue); }
        public void SetFloat(string key, float value) { GameState.SetFloat(KeyForCurrentMap(key), value); }
        public float GetFloat(string key, float defaultValue) { return GameState.GetFloat(KeyForCurrentMap(key), defaultValue); }
        public void SetTexture(string key, Texture2D texture) { GameState.SetTexture(KeyForCurrentMap(key), texture); }
        public Texture2D GetTexture(string key) { return GameState.GetTexture(KeyForCurrentMap(key)); }

        #endregion

        #region NavMesh

        int AreaMask(params string[] areas)
        {
            // GetAreaFromName gives -1 for unknown names, and those are dropped; every other index
            // sets its bit. With Sidewalk as area 3 and Crossing as area 4, the mask is 8 | 16 =
            // 24. With no known name the mask is 0, which matches no area.
            return areas.Select(NavMesh.GetAreaFromName).Where(a => a >= 0).Aggregate(0, (mask, a) => mask | 1 << a);
        }

        /// <summary>
        /// Both masks are recomputed on every use.
        /// </summary>
        int WalkingMask { get { return AreaMask(SidewalkArea, CrossingArea); } }
        int DrivingMask { get { return AreaMask(RoadArea, CrossingArea); } }

        bool IsPositionOnArea(Vector3 position, float maxDistance, string area)
        {
            NavMeshHit hit;
            // True when any point of that area lies within maxDistance of the position.
            return NavMesh.SamplePosition(position, out hit, maxDistance, AreaMask(area));
        }

        public bool IsPositionOnCrossing(Vector3 position, float maxDistance) { return IsPositionOnArea(position, maxDistance, CrossingArea); }
        public bool IsPositionOnRoad(Vector3 position, float maxDistance) { return IsPositionOnArea(position, maxDistance, RoadArea); }
        public bool IsPositionOnSidewalk(Vector3 position, float maxDistance) { return IsPositionOnArea(position, maxDistance, SidewalkArea); }

        /// <summary>
        /// The nearest point of the areas within maxDistance of the position moved by the x and z
        /// offsets, or null.
        /// </summary>
        Vector3? GetPositionNearPosition(Vector3 position, float xOffset, float zOffset, float maxDistance, int areaMask)
        {
            NavMeshHit hit;
            // Only x and z move; y is kept. Position (1, 0, 2) with offsets 3 and -1 samples at
            // (4, 0, 1).
            if (NavMesh.SamplePosition(position + new Vector3(xOffset, 0, zOffset), out hit, maxDistance, areaMask))
            {
                return hit.position;
            }
            return null;
        }

        public Vector3? GetWalkingPositionNearPosition(Vector3 position, float xOffset, float zOffset, float maxDistance)
        {
            return GetPositionNearPosition(position, xOffset, zOffset, maxDistance, WalkingMask);
        }

        public Vector3? GetDrivingPositionNearPosition(Vector3 position, float xOffset, float zOffset, float maxDistance)
        {
            return GetPositionNearPosition(position, xOffset, zOffset, maxDistance, DrivingMask);
        }

        /// <summary>
        /// A complete path over the areas, or null when there is none.
        /// </summary>
        NavMeshPath CalculatePath(Vector3 from, Vector3 to, int areaMask)
        {
            var path = new NavMeshPath();
            // A partial or invalid path also gives null.
            if (NavMesh.CalculatePath(from, to, areaMask, path) && path.status == NavMeshPathStatus.PathComplete)
            {
                return path;
            }
            return null;
        }

        public NavMeshPath CalculateWalkingPath(Vector3 from, Vector3 to) { return CalculatePath(from, to, WalkingMask); }
        public NavMeshPath CalculateDrivingPath(Vector3 from, Vector3 to) { return CalculatePath(from, to, DrivingMask); }

        #endregion
    }
}
