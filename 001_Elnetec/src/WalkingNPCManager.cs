/*
 * Creates, wires and destroys the walking NPCs that belong to house lots. CreateNewWalkingNPCs
 * spawns a random number of NPCs for a lot and gives each one delegates. These use MapManager for
 * walking positions and paths, HouseLotManager for destination lots, WalkingPlayerManager and the
 * WalkingNPCs list for greetings, and RoadTileManager for crossings. RemoveWalkingNPCs and
 * WillUnloadMap destroy NPCs and drop them from WalkingNPCs, which the greeting check reads.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.AI;

namespace Elnetec
{
    public class WalkingNPCManager : DebuggableMonoBehaviour,
        IMapLoadingListener
    {
        public Transform WalkingNPCContainer;
        public GameObject WalkingNPCPrefab;
        public RandomInt NPCsPerHouse = new RandomInt(1, 3);
        [HideInInspector]
        public List<WalkingNPC> WalkingNPCs;
        public float SayHelloDistance = 2f;

        [Header("Managers")]
        public HouseLotManager HouseLotManager;
        public MapManager MapManager;
        public WalkingPlayerManager WalkingPlayerManager;
        public RoadTileManager RoadTileManager;

        public void Awake()
        {
            WalkingNPCs = new List<WalkingNPC>();
        }

        public void DidLoadMap(Map map)
        {
        }
        
        public void WillUnloadMap(Map map)
        {
            foreach (WalkingNPC walkingNPC in WalkingNPCs)
            {
                Destroy(walkingNPC.gameObject);
            }
            // The list is replaced rather than cleared after every NPC object has been destroyed.
            WalkingNPCs = new List<WalkingNPC>();
        }

        public void RemoveWalkingNPCs(Lot lot)
        {
            // The matches are copied to an array first, so removing them does not modify the list
            // being enumerated.
            WalkingNPC[] npcsToRemove = WalkingNPCs.Where(npc => npc.Home == lot).ToArray();
            foreach (WalkingNPC walkingNPC in npcsToRemove)
            {
                WalkingNPCs.Remove(walkingNPC);
                Destroy(walkingNPC.gameObject);
            }
        }

        public void CreateNewWalkingNPCs(Lot lot)
        {
            // The count is drawn from NPCsPerHouse on each call. Repeated calls for the same lot
            // add more NPCs without removing earlier ones.
            int count = NPCsPerHouse.Random();
            for (int i = 0; i < count; i++)
            {
                WalkingNPC npc = WalkingNPCPrefab.InstantiateAsChild(WalkingNPCContainer).GetComponent<WalkingNPC>();
                // Home is set before Initialize because StartBeingHome does nothing without it;
                // the NPC is then left inactive.
                npc.Home = lot;
                npc.Initialize();
                npc.gameObject.SetActive(false);
                npc.GetWalkingPositionNearHouseLot = delegate (Lot houseLot)
                {
                    // Falls back to the lot's own position when no walkable position is found near
                    // it, so this delegate never returns null.
                    return
                        MapManager.GetWalkingPositionNearPosition(houseLot.transform.position, 0f, -3f, 10f) ??
                        houseLot.transform.position;
                };
                npc.CalculatePathToHouseLot = delegate (Lot houseLot)
                {
                    // Snaps both the NPC's current position and the lot to the walking mesh. If
                    // either snap fails, the delegate returns null, which StartWalkingOut treats
                    // as unreachable.
                    Vector3? startPosition = MapManager.GetWalkingPositionNearPosition(npc.transform.position, 0f, -3f, 10f);
                    Vector3? endPosition = MapManager.GetWalkingPositionNearPosition(houseLot.transform.position, 0f, -3f, 10f);
                    if (startPosition != null && endPosition != null)
                    {
                        return MapManager.CalculateWalkingPath(startPosition.Value, endPosition.Value);
                    }
                    return null;
                };
                npc.GetRandomHouseLotExcept = delegate (Lot except)
                {
                    return GetRandomHouseLot(except);
                };
                npc.ShouldSayHello = delegate ()
                {
                    bool shouldSayHello = false;
                    // Uses full 3D distances. The player is checked first, then every other NPC in
                    // WalkingNPCs, inactive ones included, until one is within SayHelloDistance.
                    float distance = Vector3.Distance(WalkingPlayerManager.WalkingPlayerPosition, npc.transform.position);
                    if (distance < SayHelloDistance)
                    {
                        shouldSayHello = true;
                    }

                    // Player is too far away - maybe any other NPC is nearby?
                    if (!shouldSayHello)
                    {
                        foreach (WalkingNPC walkingNPC in WalkingNPCs)
                        {
                            if (walkingNPC == npc)
                            {
                                continue;
                            }

                            distance = Vector3.Distance(walkingNPC.transform.position, npc.transform.position);
                            if (distance < SayHelloDistance)
                            {
                                shouldSayHello = true;
                                break;
                            }
                        }
                    }
                    
                    return shouldSayHello;
                };
                npc.GetCrossings = delegate () { return RoadTileManager.GetUnlockedCrossings(); };
                WalkingNPCs.Add(npc);
            }
        }

        public Lot GetRandomHouseLot(Lot except)
        {
            // Candidates are unlocked lots other than except that have PlacedContent. When none
            // remain it returns null, and the NPC stays home and retries.
            Lot[] lots = HouseLotManager.GetUnlockedLots().Where(lot => lot != except && lot.PlacedContent != null).ToArray();
            if (lots.Length == 0)
            {
                return null;
            }
            return lots.RandomElement();
        }
    }
}
